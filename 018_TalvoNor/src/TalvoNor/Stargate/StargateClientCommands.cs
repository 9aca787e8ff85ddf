/*
 * Defines a command bound to the DUMMY_ACK_REPLY_EXAMPLE topic string, which hands sending and
 * reply handling to its generic base class.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;

namespace ElviDex.SDK.Stargate.Commands
{
	public class DummyAckReplyCommand : AckReplyBaseCommand<DummyAckReplyExampleCommandDto>, IDummyAckReplyCommand
	{
		/// <summary>
		/// The handler is optional and defaults to null, and the payload validator is passed to the
		/// base class together with a null final argument.
		/// </summary>
		public DummyAckReplyCommand(IStargateClient client, ICommandHandler<DummyAckReplyExampleCommandDto, object> handler = null) :
			base(client, "DUMMY_ACK_REPLY_EXAMPLE", Validators.DummyCommandPayloadValidator.IsAckReplyExampleCommandDto, handler, null)
		{ }
	}
}
