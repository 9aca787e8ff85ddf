using System;
using ElviDex.SDK.Stargate.DTO;

namespace ElviDex.SDK.Stargate.Client
{
    /// <summary>
    /// Keep-alive settings of a websocket client: after <see cref="Interval"/> without sending, the message built by
    /// <see cref="ReqCreator"/> is sent.
    /// </summary>
    public class ClientOptionsKeepAlive
    {
        public ClientOptionsKeepAlive(TimeSpan interval, Func<StargateMessage> reqCreator)
        {
            Interval = interval;
            ReqCreator = reqCreator;
        }

        public TimeSpan Interval { get; }

        public Func<StargateMessage> ReqCreator { get; }
    }
}
