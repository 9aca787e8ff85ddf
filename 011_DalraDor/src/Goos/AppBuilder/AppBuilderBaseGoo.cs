using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Base goo class that can be reused for specific container/widget goo classes.
  /// </summary>
  /// <typeparam name="T">The type of the <see cref="AppBuilder"/> goo class.</typeparam>
  /// <typeparam name="Tself">The type of this class itself.</typeparam>
  public class AppBuilderBaseGoo<T, Tself> : GH_Goo<T> where T : IAppBuilderObject<T>, new() where Tself : GH_Goo<T>, new()
  {
    /// <summary>
    /// Indicates if this goo wrapper contains a <see cref="AppBuilder"/> class instance.
    /// </summary>
    public override bool IsValid
    {
      get { return Value != null; }
    }

    /// <summary>
    /// Returns the type name of the wrapped goo instance.
    /// </summary>
    public override string TypeName
    {
      get { return StaticInstance.AppBuilderTypeName; }
    }

    /// <summary>
    /// Returns the type description of the wrapped goo instance.
    /// </summary>
    public override string TypeDescription
    {
      get { return StaticInstance.AppBuilderTypeDescription; }
    }

    /// <summary>
    /// Helper function to access type information.
    /// </summary>
    protected static T StaticInstance = new T();

    /// <summary>
    /// Returns a goo of this type wrapping a copy of the value (made through its JSON, as it is stored).
    /// </summary>
    public override IGH_Goo Duplicate()
    {
      return new Tself() { Value = Value != null ? StaticInstance.Create(Value.ToJsonString(), out _) : default(T) };
    }

    /// <summary>
    /// Formats the given object as a multi-line string.
    /// </summary>
    public override string ToString()
    {
      if (Value == null)
        return "null";
      return Value.ToFormattedJsonString();
    }

    #region Serialization
    /// <summary>
    /// Read this object from the input reader.
    /// </summary>
    public override bool Read(GH_IReader reader)
    {
      var data = reader.GetString("J");
      this.Value = StaticInstance.Create(data, out _);
      return true;
    }

    /// <summary>
    /// Write this object to the given writer.
    /// </summary>
    public override bool Write(GH_IWriter writer)
    {
      writer.SetString("J", Value != null ? Value.ToJsonString() : "{}");
      return true;
    }
    #endregion
  }
}
