/*
 * Binds the "DUMMY_NO_REPLY_EXAMPLE" identifier and its request validator to the no-reply base
 * command; unlike the batch commands, no reply validator or timeout is given.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate.Commands
{
  public class DummyNoReplyCommand : NoReplyBaseCommand<DummyNoReplyExampleCommandDto>, IDummyNoReplyCommand
  {
    /// <summary>
    /// Handler is optional; a null value is passed on to the base unchanged.
    /// </summary>
    public DummyNoReplyCommand(
      IStargateClient client,
      IDummyNoReplyCommandHandler handler = null) :
      base(
        client,
        "DUMMY_NO_REPLY_EXAMPLE",
        DummyCommandPayloadValidator.IsNoReplyExampleCommandDto,
        handler)
    { }
  }
}
