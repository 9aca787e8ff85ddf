using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Represents a parameter value source
  /// </summary>
  public interface IAppBuilderParameterValueSource
  {
    /// <summary>
    /// A unique string that identifies the parameter value source
    /// </summary>
    string Type { get; }
  }
}
