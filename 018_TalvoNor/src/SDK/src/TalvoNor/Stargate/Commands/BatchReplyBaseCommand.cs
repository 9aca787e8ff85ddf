/*
 * Implements a command whose replies are gathered per client, driven by an identifier, two payload
 * validators and an optional handler. Incoming requests are checked for identifier and payload,
 * then passed to the handler. Incoming OK replies are checked the same way and recorded in the
 * register under the response topic and the sender. Send passes through to the base SendCommand
 * with the Batch response type. CommandHandler adapts a plain delegate to the handler interface.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commands
{
  public class BatchReplyBaseCommand<Tdata, Treply> : BaseCommand, IBatchReplyCommand<Tdata, Treply>
  {
    private readonly string Identifier;
    private readonly int? DefaultTimeout;
    private readonly Func<object, bool> ReplyValidator;
    private readonly Func<object, bool> RequestValidator;
    public ICommandHandler<Tdata, Treply> Handler { get; private set; }

    public BatchReplyBaseCommand(
      IStargateClient client,
      string identifier,
      Func<object, bool> requestValidator,
      Func<object, bool> replyValidator,
      ICommandHandler<Tdata, Treply> handler,
      int? defaultTimeout) : base(client)
    {
      Identifier = identifier;
      RequestValidator = requestValidator;
      ReplyValidator = replyValidator;
      Handler = handler;
      DefaultTimeout = defaultTimeout;
    }

    /// <summary>
    /// The match is an exact, case-sensitive string comparison of the command name.
    /// </summary>
    public override bool IsSupported(CommandCommonPayload payload) => payload.Command == Identifier;

    public override Task ProcessCommandMessage(CommandRequestPayload payload)
    {
      // The identifier is checked before the payload, so a foreign command never reaches this
      // command's validator.
      if (!IsSupported(payload))
        throw new StargateException($"Can not handle command {payload.Command}");
      if (!RequestValidator(payload.Data))
        throw new StargateException($"Invalid request payload for command {payload.Command}");

      return InvokeHandler(payload, payload.Data, Handler);
    }

    public override void ProcessOkReplyMessage(CommandOkReplyPayload payload)
    {
      // Response is checked first because its Topic is read when the reply is recorded.
      if (payload.Response == null)
        throw new StargateException("Cannot process reply-message without response-payload");
      if (!IsSupported(payload))
        throw new StargateException($"Can not handle command {payload.Command}");
      if (!ReplyValidator(payload.Data))
        throw new StargateException($"Invalid reply payload for command {payload.Command}");

      // The error message is null, so the sender's entry is updated with data only.
      Register.UpdateCommand(payload.Response.Topic, payload.Sender, payload.Data, null);
    }

    /// <summary>
    /// Null timeout falls back to the command's default; for example GetDataCommand.Send(data) uses
    /// 60, while Send(data, 5) uses 5.
    /// </summary>
    public Task<List<Treply>> Send(Tdata data, int? timeout = null, params string[] clientIds) =>
      SendCommand<Treply>(
        data,
        clientIds,
        Identifier,
        CommandResponseType.Batch,
        timeout ?? DefaultTimeout);

    /// <summary>
    /// This single-client overload resolves to one reply instead of a list.
    /// </summary>
    public Task<Treply> Send(Tdata data, string clientId, int? timeout = null) =>
      SendCommand<Treply>(
        data,
        clientId,
        Identifier,
        CommandResponseType.Batch,
        timeout ?? DefaultTimeout);

    public void SetHandler(ICommandHandler<Tdata, Treply> handler) => Handler = handler;

    /// <summary>
    /// Wraps the delegate so it can stand in for a full handler implementation.
    /// </summary>
    public void SetHandler(Func<Tdata, Task<Treply>> handler) => Handler = new CommandHandler<Tdata, Treply>(handler);
  }

  internal class CommandHandler<Tdata, Treply> : ICommandHandler<Tdata, Treply>
  {
    private readonly Func<Tdata, Task<Treply>> Handler;

    public CommandHandler(Func<Tdata, Task<Treply>> handler)
    {
      Handler = handler;
    }

    public Task<Treply> Handle(Tdata data) => Handler(data);
  }
}
