/*
 * Binds the "STATUS" identifier to its request and reply DTOs and validators, using the shorter
 * default timeout of 10.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate.Commands
{
  public class StatusCommand : BatchReplyBaseCommand<StatusCommandDto, StatusReplyDto>, IStatusCommand
  {
    /// <summary>
    /// Handler is optional; a null value leaves it unset until SetHandler is called.
    /// </summary>
    public StatusCommand(IStargateClient client, IStatusCommandHandler handler = null) : 
      base(
        client,
        "STATUS",
        StatusCommandPayloadValidator.IsCommandDto,
        StatusCommandPayloadValidator.IsReplyDto,
        handler,
        10)
    { }
  }
}
