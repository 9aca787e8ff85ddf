/*
 * Binds the "BAKE_DATA" identifier to its request and reply DTOs and validators, with a default
 * timeout of 60 for batch sends.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate.Commands
{
  public class BakeDataCommand : BatchReplyBaseCommand<BakeDataCommandDto, BakeDataReplyDto>,
    IBakeDataCommand
  {
    /// <summary>
    /// Handler is optional; a null value leaves it unset until SetHandler is called.
    /// </summary>
    public BakeDataCommand(
      IStargateClient client,
      IBakeDataCommandHandler handler = null) :
      base(
        client,
        "BAKE_DATA",
        BakeDataCommandPayloadValidator.IsCommandDto,
        BakeDataCommandPayloadValidator.IsReplyDto,
        handler,
        60)
    { }
  }
}
