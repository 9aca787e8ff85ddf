using System.Collections.Generic;

namespace ElviDex.Public.Model
{
    /// <summary>
    /// An export sent by email: its recipients, reply address, subject, body and what is attached.
    /// </summary>
    public interface ISdEmailExport
    {
        List<string> To { get; }
        List<string> Cc { get; }
        List<string> Bcc { get; }
        string ReplyTo { get; }
        string Subject { get; }
        string Body { get; }
        bool AttachExport { get; }
        bool AttachParams { get; }
    }
}
