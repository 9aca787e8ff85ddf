using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// A widget to configure controls
  /// </summary>
  public interface IAppBuilderWidget
  {
    /// <summary>
    /// A unique string that identifies the widget
    /// </summary>
    string Type { get; }
  }
}
