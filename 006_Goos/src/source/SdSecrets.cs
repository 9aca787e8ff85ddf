/*
 * Wraps Grasshopper point, mesh, box and arc goo together with an attributes object so that
 * geometry can carry named attribute data alongside its value. Each wrapper copies the geometry
 * value out of an existing goo in its constructor and keeps the attributes in a settable property,
 * and its ToString appends the attributes' description to the geometry's own text. The mesh, box
 * and arc wrappers also widen casting: a base cast first, then a cast from a base-class duplicate,
 * then an attempt to build the target type and fill it through its CastFrom. IHyperGooUtils
 * declares the factories that turn plain goo and attribute dictionaries into these wrappers, and
 * SdGhObjectAttributes is the attributes class whose values are Grasshopper goo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Grasshopper.Attributes
{
  /// <summary>
  /// Interface for accessing attributes from Grasshopper.
  /// </summary>
  public interface ISdGhObjectAttributes : ISdObjectAttributesGeneric<IGH_Goo>
  {
    /// <summary>
    /// Returns the copy typed as the Grasshopper attributes interface, so callers keep access to
    /// this interface and do not fall back to the generic base type.
    /// </summary>
    ISdGhObjectAttributes ShallowClone();
  }

  /// <summary>
  /// Implementation of <see cref="ISdObjectAttributesGeneric{TData}"/>
  /// </summary>
  public class SdGhObjectAttributes : SdObjectAttributesGeneric<IGH_Goo>, ISdGhObjectAttributes
  {
    public SdGhObjectAttributes() : base(){}
    /// <summary>
    /// Passes the dictionary straight to the base constructor; whether it is copied or kept by
    /// reference is decided there.
    /// </summary>
    public SdGhObjectAttributes(IDictionary<string, IGH_Goo> userDictionary) : base(userDictionary) {}

    /// <summary>
    /// Declared with new, so it hides the base ShallowClone and is the method that satisfies
    /// ISdGhObjectAttributes.ShallowClone; a call through a base-typed reference still reaches the
    /// base version.
    /// </summary>
    public new ISdGhObjectAttributes ShallowClone()
    {
      // The base clone supplies the dictionary, and a new SdGhObjectAttributes is built around it
      // so the result has the more specific type.
      return new SdGhObjectAttributes(base.ShallowClone().UserDictionary);
    }
  }
  
}

namespace ElviDex.Public.Grasshopper.Parameters
{
  using global::Grasshopper.Kernel.Types;
  using System;
  using GH_IO;
  using GH_IO.Serialization;
  using System.Collections.Generic;
  using ElviDex.Public.Grasshopper.Attributes;

  #region Interfaces
  /// <summary>
  /// This interface identifies all geometry data that can be exported to
  /// a slot in order to render in the client application.
  /// </summary>
  public interface IHyperGoo : IGH_Goo, GH_ISerializable
  {
    /// <summary>
    /// Settable, so attributes can be replaced after a wrapper is created; every wrapper in this
    /// namespace allows null here.
    /// </summary>
    SdObjectAttributesGoo Attributes { get; set; }
  }

  public interface IHyperGooUtils
  {
    /// <summary>
    /// The three overloads take the attributes as goo, as an attributes object or as a raw
    /// name-to-goo dictionary, and report success through the return value with the wrapper in
    /// objectOut.
    /// </summary>
    bool TryCreateHyperGoo(IGH_Goo objectIn, SdObjectAttributesGoo attributes, out IHyperGoo objectOut);
    bool TryCreateHyperGoo(IGH_Goo objectIn, ISdGhObjectAttributes attributes, out IHyperGoo objectOut);
    bool TryCreateHyperGoo(IGH_Goo objectIn, IDictionary<string, IGH_Goo> attributes, out IHyperGoo objectOut);

    /// <summary>
    /// Create an empty attributes obj
    /// </summary>
    ISdGhObjectAttributes CreateSdGhObjectAttributes();

    /// <summary>
    /// Create an attributes obj from an input dict on attributes
    /// </summary>
    ISdGhObjectAttributes CreateSdGhObjectAttributes(IDictionary<string, IGH_Goo> attributes);

    /// <summary>
    /// Lets you Create an attributes goo from an input dict on attributes
    /// </summary>
    /// <param name="attributes">A dictionary of attributes; keys are names, values are the attributes</param>
    SdObjectAttributesGoo CreateSdObjectAttributesGoo(IDictionary<string, IGH_Goo> attributes);
  }
  #endregion

  #region HyperGoo Types
  /// <summary>
  /// A hyper-valued goo container for points.
  /// </summary>
  public class HyperPoint : GH_Point, IHyperGoo
  {
    #region Constructors
    /// <summary>
    /// Throws NullReferenceException if goo is null, because Value is read without a check;
    /// attributes may be null.
    /// </summary>
    public HyperPoint(GH_Point goo, SdObjectAttributesGoo attributes)
    {
      this.Value = goo.Value;
      this.Attributes = attributes;
    }
    #endregion

    #region Properties

    public SdObjectAttributesGoo Attributes { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// If Attributes or its Value is null, the plain base text is returned; otherwise that text
    /// goes to AppendDescription and its result is returned instead.
    /// </summary>
    public override string ToString()
    {
      var baseDescription = base.ToString();
      if (Attributes != null && Attributes.Value != null)
      {
        baseDescription = Attributes.Value.AppendDescription(baseDescription);
      }
      return baseDescription;
    }

    #endregion
  }

  /// <summary>
  /// A hyper-valued goo container for a mesh type.
  /// </summary>
  public class HyperMesh : GH_Mesh, IHyperGoo
  {
    #region Constructors

    public HyperMesh(GH_Mesh mesh, SdObjectAttributesGoo attributes)
    {
      this.Value = mesh.Value;
      this.Attributes = attributes;
    }
    #endregion

    #region Properties

    public SdObjectAttributesGoo Attributes { get; set; }
    #endregion

    #region Methods

    public override string ToString()
    {
      var baseDescription = base.ToString();
      if (Attributes != null && Attributes.Value != null)
      {
        baseDescription = Attributes.Value.AppendDescription(baseDescription);
      }
      return baseDescription;
    }

    /// <summary>
    /// Tries three routes in turn and returns true at the first success; target is reset to default
    /// before each attempt.
    /// </summary>
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (base.CastTo(out target))
      {
        return true;
      }

      // Duplicating through the base type gives a plain geometry goo whose own CastTo is tried
      // next, and which is also the source for the CastFrom attempt below.
      var duplicate = base.Duplicate();

      if (duplicate.CastTo(out target))
      {
        return true;
      }

      if(typeof(IGH_Goo).IsAssignableFrom(typeof(IGH_Goo)))
      {
        try
        {
          // Needs Q to have a public parameterless constructor and to implement IGH_Goo; otherwise
          // the constructor call or the cast throws and the catch returns false.
          var tgt = (IGH_Goo)Activator.CreateInstance(typeof(Q));
          if(tgt.CastFrom(duplicate))
          {
            target = (Q) tgt;
            return true;
          }
        }
        catch
        {
          // Every exception from creating or filling the target ends as a failed cast rather than
          // propagating, and target stays at default.
          return false;
        }

      }

      return false;
    }
  #endregion
}

  /// <summary>
  /// A hyper-valued goo container for a box.
  /// </summary>
  public class HyperBox : GH_Box, IHyperGoo
  {
    #region Constructors

    /// <summary>
    /// Reads goo.Value without a null check, so a null box goo throws here.
    /// </summary>
    public HyperBox(GH_Box goo, SdObjectAttributesGoo attributes)
    {
      this.Value = goo.Value;
      this.Attributes = attributes;
    }
    #endregion

    #region Properties

    public SdObjectAttributesGoo Attributes { get; set; }
    #endregion

    #region Methods
    public override string ToString()
    {
      var baseDescription = base.ToString();
      if (Attributes != null && Attributes.Value != null)
      {
        baseDescription = Attributes.Value.AppendDescription(baseDescription);
      }
      return baseDescription;
    }

    /// <summary>
    /// Follows the same three steps as the mesh wrapper: base cast, cast of a base duplicate, then
    /// construct Q and call its CastFrom.
    /// </summary>
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (base.CastTo(out target))
      {
        return true;
      }

      var duplicate = base.Duplicate();

      if (duplicate.CastTo(out target))
      {
        return true;
      }

      if (typeof(IGH_Goo).IsAssignableFrom(typeof(IGH_Goo)))
      {
        try
        {
          var tgt = (IGH_Goo) Activator.CreateInstance(typeof(Q));
          if (tgt.CastFrom(duplicate))
          {
            target = (Q)tgt;
            return true;
          }
        }
        catch
        {
          return false;
        }

      }

      return false;
    }
    #endregion
  }

  /// <summary>
  /// A hyper-valued goo container for arcs.
  /// </summary>
  public class HyperArc : GH_Arc, IHyperGoo
  {
    #region Constructors
    /// <summary>
    /// Copies only the arc value; attributes are stored as given, including null.
    /// </summary>
    public HyperArc(GH_Arc goo, SdObjectAttributesGoo attributes)
    {
      this.Value = goo.Value;
      this.Attributes = attributes;
    }
    #endregion

    #region Properties
    public SdObjectAttributesGoo Attributes { get; set; }

    /// <summary>
    /// Explicit IGH_Goo implementation that returns the base validity, so code holding the wrapper
    /// as IGH_Goo gets the same answer as GH_Arc.
    /// </summary>
    bool IGH_Goo.IsValid
    {
      get { return base.IsValid; }
    }
    #endregion

    #region Methods
    public override string ToString()
    {
      var baseDescription = base.ToString();
      if (Attributes != null && Attributes.Value != null)
      {
        baseDescription = Attributes.Value.AppendDescription(baseDescription);
      }
      return baseDescription;
    }

    /// <summary>
    /// Same fallback chain as the mesh and box wrappers, applied to a base duplicate of the arc
    /// goo.
    /// </summary>
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (base.CastTo(out target))
      {
        return true;
      }

      var duplicate = base.Duplicate();

      if (duplicate.CastTo(out target))
      {
        return true;
      }

      if (typeof(IGH_Goo).IsAssignableFrom(typeof(IGH_Goo)))
      {
        try
        {
          var tgt = (IGH_Goo) Activator.CreateInstance(typeof(Q));
          if (tgt.CastFrom(duplicate))
          {
            target = (Q)tgt;
            return true;
          }
        }
        catch
        {
          return false;
        }

      }

      return false;
    }
    #endregion
  }

  #endregion

}
