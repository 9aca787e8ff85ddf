using System;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Parameters
{
  public class HyperRadialDimension : GH_RadialDimension, IHyperGoo
  {

    /// <summary>
    ///   Constructs a hyper radial dimension defined by the values given as arguments
    /// </summary>
    /// <param name="goo">Contains the rhino object</param>
    /// <param name="attributes">Contains the attributes of the object (HyperGoo fields etc.)</param>
    public HyperRadialDimension(GH_RadialDimension goo, SdObjectAttributesGoo attributes)
    {
      Value = goo.Value;
      Attributes = attributes;
    }

    /// <summary>
    /// Wrapped attributes contain the more detailed information about the underlying data
    /// </summary>
    public SdObjectAttributesGoo Attributes { get; set; }

    /// <summary>
    /// Return a string that describes the contents of this Goo type.
    /// The Attributes are included, if not null.
    /// </summary>
    public override string ToString()
    {
      var str = base.ToString();
      if (Attributes != null && Attributes.Value != null)
        str = Attributes.Value.AppendDescription(str);
      return str;
    }

    /// <summary>
    /// Wrapped data might support a CastTo, and might not.
    /// 1. First it is tried to use the internal CastTo method.
    /// 2. Then the default duplicate is casted to the target.
    /// 3. Finally, the target object is constructed and casted from the default duplicate.
    /// </summary>
    public override bool CastTo<T>(out T target)
    {
      target = default(T);
      if(base.CastTo(out target))
        return true;
      var tmp = Duplicate();
      if (tmp.CastTo<T>(out target))
        return true;
      if (typeof(IGH_Goo).IsAssignableFrom(typeof(IGH_Goo)))
      {
        try
        {
          // might be an IGH_Goo type
          var goo = (IGH_Goo)Activator.CreateInstance(typeof(T));
          if (goo.CastFrom(tmp))
          {
            target = (T)goo;
            return true;
          };
        }
        catch
        {
          return false;
        }
      }
      return false;
    }    
  }
}
