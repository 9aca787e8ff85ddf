using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;

namespace ElviDex.SDK.Stargate.Commands
{
	public class DummyAckReplyCommand : AckReplyBaseCommand<DummyAckReplyExampleCommandDto>, IDummyAckReplyCommand
	{
	}
}
