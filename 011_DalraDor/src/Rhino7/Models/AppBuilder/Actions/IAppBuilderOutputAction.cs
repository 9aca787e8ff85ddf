using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// An action that can be used on an output
  /// </summary>
  public interface IAppBuilderOutputAction
  {
    /// <summary>
    /// A unique string that identifies the output action
    /// </summary>
    string Type { get; }
  }
}
