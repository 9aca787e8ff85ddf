/*
 * Binds the "GET_DATA" identifier to its request and reply DTOs and their validators, with a
 * default timeout of 60 for batch sends.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate.Commands
{
  public class GetDataCommand : BatchReplyBaseCommand<GetDataCommandDto, GetDataReplyDto>,
    IGetDataCommand
  {
    /// <summary>
    /// Handler is optional; a null value leaves it unset until SetHandler is called.
    /// </summary>
    public GetDataCommand(IStargateClient client, IGetDataCommandHandler handler = null) :
      base(
        client,
        "GET_DATA",
        GetDataCommandPayloadValidator.IsCommandDto,
        GetDataCommandPayloadValidator.IsReplyDto,
        handler,
        60)
    { }
  }
}
