using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// A control to send actions to another component 
  /// </summary>
  public interface IAppBuilderControl
  {
    /// <summary>
    /// A unique string that identifies the control
    /// </summary>
    string Type { get; }
  }
}
