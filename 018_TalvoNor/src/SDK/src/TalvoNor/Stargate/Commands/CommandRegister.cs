/*
 * Tracks replies that are still expected for sent commands, keyed by topic, with one completion
 * source per target client. RegisterCommand creates those sources and waits until every client has
 * answered or the timeout passes. Meanwhile, UpdateCommand is called as replies arrive and
 * completes one client's source with data or an error. The topic entry is removed once waiting
 * ends, either way, so a later update for that topic fails.
 */
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commands
{
  public class CommandRegister : ICommandRegister
  {
    /// <summary>
    /// Pairs a target client id with the source its reply will complete.
    /// </summary>
    private class OpenClientCommand
    {
      public string ClientId { get; set; }
      public TaskCompletionSource<object> TaskCompletionSource { get; set; }
    }
    private Dictionary<string, ICollection<OpenClientCommand>> OpenCommands { get; }

    public CommandRegister() => OpenCommands = new Dictionary<string, ICollection<OpenClientCommand>>();

    /// <inheritdoc/>
    public async Task<List<Treply>> RegisterCommand<Treply>(string topic, string[] client_ids, TimeSpan timeout)
    {
      // A topic may be pending only once; it becomes free again once the wait finishes or times
      // out.
      if (OpenCommands.ContainsKey(topic))
        throw new StargateException($"Cannot register command: Topic {topic} already exists.");

      var tasks = new List<Task<object>>();
      var openClientCommands = new List<OpenClientCommand>();
      // With an empty client list, WhenAll completes at once and an empty list is returned.
      foreach (var client_id in client_ids)
      {
        var source = new TaskCompletionSource<object>();
        openClientCommands.Add(new OpenClientCommand { ClientId = client_id, TaskCompletionSource = source });
        tasks.Add(source.Task);
      }
      OpenCommands[topic] = openClientCommands;

      var all_task = Task.WhenAll(tasks);

      using (var timeout_cancellation_token_source = new CancellationTokenSource())
      {
        // Races all replies against the timeout; when the replies win, the delay is cancelled so
        // its timer is not left running.
        if (await Task.WhenAny(all_task, Task.Delay(timeout, timeout_cancellation_token_source.Token)) == all_task)
        {
          timeout_cancellation_token_source.Cancel();

          OpenCommands.Remove(topic);

          // A faulted wait is unwrapped: one client error is thrown as is, several are joined line
          // by line into one exception, and anything else is rethrown as the AggregateException.
          if (all_task.Status != TaskStatus.RanToCompletion)
          {
            if (all_task.Exception == null) throw new StargateException("Unknown error");
            var relevant_exceptions = all_task.Exception.InnerExceptions.Where(ex => ex is StargateCommandClientException).ToList();
            if (relevant_exceptions.Count == 1) throw relevant_exceptions[0];
            if (relevant_exceptions.Count > 1)
              throw new StargateCommandClientException(string.Join(Environment.NewLine, relevant_exceptions.Select(ex => ex.Message)));
            throw all_task.Exception;
          }
          // Each reply is deserialized if it is a JObject, cast if already assignable to Treply,
          // and otherwise rejected.
          return (await all_task).ToList().Select(data =>
          {
            if (data is JObject jObject) return jObject.ToObject<Treply>();
            if (typeof(Treply).IsAssignableFrom(data.GetType())) return (Treply)data;
            throw new StargateException($"Data is a {data.GetType()}, expected it to be a JObject or assignable to {typeof(Treply)}.");
          }).ToList();
        }
        else
        {
          // The topic is removed on timeout as well, so replies that arrive late hit the
          // topic-not-found error in UpdateCommand.
          OpenCommands.Remove(topic);
          throw new StargateCommandTimeoutException($"Command with topic '{topic}' timed out.");
        }
      }
    }

    public void UpdateCommand(string topic, string client_id, object data, string error_message)
    {
      if (!OpenCommands.ContainsKey(topic))
        throw new StargateException($"Cannot update registered command: Topic '{topic}' was not found.");

      // Only the first entry with a matching client id is looked up.
      var openClientCommand = OpenCommands[topic].FirstOrDefault(x => x.ClientId == client_id);
      if (openClientCommand == null)
        throw new StargateException($"Cannot update registered command with topic '{topic}': Client '{client_id} was not found.'");

      if (data is null && error_message is null)
        throw new ArgumentException($"Either data or error_message must be provided.");

      // TrySetResult returns false when the source is already completed, for example on a second
      // reply from the same client.
      if (data is not null && !openClientCommand.TaskCompletionSource.TrySetResult(data))
        throw new StargateException($"Failed to update registered command with resulting data for topic '{topic}' and client '{client_id}.'");

      // If both data and an error are given, the result is set first, so setting the exception
      // then fails and this throws.
      if (error_message is not null)
      {
        var exception = new StargateCommandClientException(error_message);
        if (!openClientCommand.TaskCompletionSource.TrySetException(exception))
          throw new StargateException($"Failed to update registered command with resulting error for topic '{topic}' and client '{client_id}.'");
      }
    }

    /// <inheritdoc/>
    public int PendingClientsCount(string topic)
    {
      // Counts the same ids that PendingClients yields.
      return PendingClients(topic).Count();
    }

    /// <inheritdoc/>
    public IEnumerable<string> PendingClients(string topic)
    {
      // Yields every client id registered under the topic, answered or not, until the topic is
      // removed; an unknown topic yields nothing.
      return OpenCommands.Where(kvp => kvp.Key == topic)
                         .SelectMany(kvp => kvp.Value.Select(c => c.ClientId));
    }
  }
}
