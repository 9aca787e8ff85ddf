/*
 * Binds the "PREPARE_MODEL" identifier to its request and reply DTOs and their validators, with a
 * default timeout of 60 for batch sends.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate.Commands
{
  public class PrepareModelCommand : BatchReplyBaseCommand<PrepareModelCommandDto, PrepareModelReplyDto>,
    IPrepareModelCommand
  {
    /// <summary>
    /// Handler is optional; a null value leaves it unset until SetHandler is called.
    /// </summary>
    public PrepareModelCommand(
      IStargateClient client,
      IPrepareModelCommandHandler handler = null) :
      base(
        client,
        "PREPARE_MODEL",
        PrepareModelCommandPayloadValidator.IsCommandDto,
        PrepareModelCommandPayloadValidator.IsReplyDto,
        handler,
        60)
    { }
  }
}
