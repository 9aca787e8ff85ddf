/*
 * Binds the "GET_SUPPORTED_DATA" identifier to its DTOs and validators; its default timeout of 10
 * is shorter than the 60 used by the data-moving commands.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate.Commands
{
  public class GetSupportedDataCommand : BatchReplyBaseCommand<GetSupportedDataCommandDto, GetSupportedDataReplyDto>,
    IGetSupportedDataCommand
  {
    /// <summary>
    /// Handler is optional; a null value leaves it unset until SetHandler is called.
    /// </summary>
    public GetSupportedDataCommand(IStargateClient client, IGetSupportedDataCommandHandler handler = null) : 
      base(
        client,
        "GET_SUPPORTED_DATA",
        GetSupportedDataCommandPayloadValidator.IsCommandDto,
        GetSupportedDataCommandPayloadValidator.IsReplyDto,
        handler,
        10)
    { }
  }
}
