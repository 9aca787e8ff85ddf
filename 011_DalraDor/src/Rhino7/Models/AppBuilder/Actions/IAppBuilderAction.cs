using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// An action that can be triggered by a control
  /// </summary>
  public interface IAppBuilderAction
  {
    /// <summary>
    /// A unique string that identifies the action
    /// </summary>
    string Type { get; }
  }
}
