/*
 * Wraps an attribute collection so it can travel as Grasshopper data. The wrapper counts as valid
 * only when it holds a value. Duplicate goes through the copy constructor, which calls
 * ShallowClone on the wrapped attributes, so the copy does not hold the same attribute object.
 * ToString labels the wrapper using the value's description.
 */
using ElviDex.Common.Attributes;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Parameters
{
  using Attributes;
  using ElviDex.Common;

  #region Custom Goos

  /// <summary>
  /// A <see cref="IGH_Goo"/> wrapper around generic attributes.
  /// </summary>
  public class SdObjectAttributesGoo : GH_Goo<ISdGhObjectAttributes>
  {
    public SdObjectAttributesGoo(ISdGhObjectAttributes att)
    {
      Value = att;
    }

    public SdObjectAttributesGoo()
    {
    }

    public SdObjectAttributesGoo(SdObjectAttributesGoo other)
    {
      // If the source holds no value, the copy stays unset and is invalid as well.
      if (other.Value != null)
        Value = other.Value.ShallowClone();
    }

    public override bool IsValid
    {
      get { return Value != null; }
    }

    public override string TypeName
    {
      get { return "ElviDex Attributes"; }
    }

    public override string TypeDescription
    {
      get { return "A collection of ElviDex attributes"; }
    }

    public override IGH_Goo Duplicate()
    {
      return new SdObjectAttributesGoo(this);
    }

    public override string ToString()
    {
      // Both a missing value and an empty description produce an empty string, so both print as
      // "SD Attributes, empty".
      string val = Value != null ? Value.GetDescription(10, 75) : string.Empty;
      if(val.Length > 0)
      {
        return "SD Attributes, " + val;
      }
      else
      {
        return "SD Attributes, empty";
      }
    }
  }
  #endregion

}
