/*
 * Wraps a Rhino DisplayMaterial in the generic material model, so that when one is attached its
 * colors, shine, transparency and two-sidedness take priority over the values held by the base
 * class. Color, most Phong properties, Equals, GetHashCode and the JSON export check
 * RhinoDisplayMaterial first and fall back to the base implementation when it is null. Reset
 * clears it, after which the object behaves like a plain base material. Cloning goes through the
 * copy constructor, which builds a new DisplayMaterial instead of sharing the source's instance.
 */
using Rhino.Display;
using System;
using System.Drawing;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Material;

namespace ElviDex.Public.Rhino.Material
{
  public class RhMaterial : Public.Material.Material, IRhMaterial
  {
    /// <summary>
    /// The base class is seeded with the display material's diffuse color, so base.Color starts
    /// equal to the value the Color override returns.
    /// </summary>
    public RhMaterial(DisplayMaterial displayMaterial, bool flatShading = false) : base(displayMaterial.Diffuse, flatShading)
    {
      Version = MaterialVersion.V1;
      RhinoDisplayMaterial = displayMaterial;
    }

    public RhMaterial(RhMaterial other) : base(other)
    {
      // A fresh DisplayMaterial is built from the source, so setting Color on the copy changes
      // only the copy's diffuse.
      if (other.RhinoDisplayMaterial != null)
      {
        RhinoDisplayMaterial = new DisplayMaterial(other.RhinoDisplayMaterial);
      }
    }

    /// <summary>
    /// RhinoDisplayMaterial stays null here, so every override falls back to the base values.
    /// </summary>
    public RhMaterial(Public.Material.Material material) : base(material)
    {
    }

    public RhMaterial() : base()
    { }

    public DisplayMaterial RhinoDisplayMaterial { get; protected set; } = null;

    public override Color Color
    {
      get
      {
        if (RhinoDisplayMaterial == null) return base.Color;
        return RhinoDisplayMaterial.Diffuse;
      }
      // While a display material is attached, only its diffuse is written and base.Color keeps its
      // old value; that stale value reappears after Reset.
      set
      {
        if (RhinoDisplayMaterial != null)
        {
          RhinoDisplayMaterial.Diffuse = value;
          return;
        }

        base.Color = value;
      }
    }

    protected override void Reset()
    {
      // With the display material gone, all overrides, IsPhongMaterial included, revert to base
      // behaviour.
      RhinoDisplayMaterial = null;
      base.Reset();
    }

    // 
    // Implementation of the Equals interface and the GetHashCode method
    //
    public override bool Equals(IMaterial other)
    {
      // A plain base Material never equals an RhMaterial, even with identical values.
      if (!(other is RhMaterial p))
        return false;

      // This is a reference test: the same instance, or null on both sides, skips the field checks
      // and falls through to the base comparison.
      if (RhinoDisplayMaterial != p.RhinoDisplayMaterial)
      {
        // The eleven properties compared here are the same eleven mixed into GetHashCode, so
        // objects that compare equal also hash alike.
        if (RhinoDisplayMaterial == null || p.RhinoDisplayMaterial == null) return false;
        if (RhinoDisplayMaterial.BackDiffuse != p.RhinoDisplayMaterial.BackDiffuse) return false;
        if (RhinoDisplayMaterial.BackEmission != p.RhinoDisplayMaterial.BackEmission) return false;
        if (RhinoDisplayMaterial.BackShine != p.RhinoDisplayMaterial.BackShine) return false;
        if (RhinoDisplayMaterial.BackSpecular != p.RhinoDisplayMaterial.BackSpecular) return false;
        if (RhinoDisplayMaterial.BackTransparency != p.RhinoDisplayMaterial.BackTransparency) return false;
        if (RhinoDisplayMaterial.Diffuse != p.RhinoDisplayMaterial.Diffuse) return false;
        if (RhinoDisplayMaterial.Emission != p.RhinoDisplayMaterial.Emission) return false;
        if (RhinoDisplayMaterial.IsTwoSided != p.RhinoDisplayMaterial.IsTwoSided) return false;
        if (RhinoDisplayMaterial.Shine != p.RhinoDisplayMaterial.Shine) return false;
        if (RhinoDisplayMaterial.Specular != p.RhinoDisplayMaterial.Specular) return false;
        if (RhinoDisplayMaterial.Transparency != p.RhinoDisplayMaterial.Transparency) return false;
      }

      return base.Equals(other);
    }

    public override int GetHashCode()
    {
      unchecked // Overflow is fine, just wrap
      {
        int hash = base.GetHashCode();
        if (RhinoDisplayMaterial != null)
        {
          // Each step multiplies by 23 and adds the next hash; for example, a base hash of 1 and a
          // BackDiffuse hash of 5 give 28.
          hash = hash * 23 + RhinoDisplayMaterial.BackDiffuse.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.BackEmission.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.BackShine.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.BackSpecular.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.BackTransparency.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.Diffuse.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.Emission.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.IsTwoSided.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.Shine.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.Specular.GetHashCode();
          hash = hash * 23 + RhinoDisplayMaterial.Transparency.GetHashCode();
        }
        return hash;
      }
    }

    public override JObject ToElviDexJObject(bool viewer2compat)
    {
      if (RhinoDisplayMaterial != null)
      {
        // The viewer2compat flag is used only in the base branch; this shape always carries
        // version "1.0".
        var material = new
        {
          version = "1.0",
          name = Name,
          color = new int[] { RhinoDisplayMaterial.Diffuse.R, RhinoDisplayMaterial.Diffuse.G, RhinoDisplayMaterial.Diffuse.B, RhinoDisplayMaterial.Diffuse.A },
          emission = new int[] { RhinoDisplayMaterial.Emission.R, RhinoDisplayMaterial.Emission.G, RhinoDisplayMaterial.Emission.B, RhinoDisplayMaterial.Emission.A },
          specular = new int[] { RhinoDisplayMaterial.Specular.R, RhinoDisplayMaterial.Specular.G, RhinoDisplayMaterial.Specular.B, RhinoDisplayMaterial.Specular.A },
          shininess = RhinoDisplayMaterial.Shine,
          transparency = RhinoDisplayMaterial.Transparency,
          colorMapId = TextureUrlOrImageId(TextureType.BASECOLOR),
          bumpMapId = TextureUrlOrImageId(TextureType.BUMP),
          transparencyMapId = TextureUrlOrImageId(TextureType.TRANSPARENCY)
        };
        // Texture ids that come back null are dropped from the object instead of being written as
        // null.
        return JObject.FromObject(material, new JsonSerializer {NullValueHandling = NullValueHandling.Ignore});
      }
      else
        return base.ToElviDexJObject(viewer2compat);
    }

    /// <summary>
    /// Ambient is never taken from the display material.
    /// </summary>
    public override Color PhongAmbient { get => base.PhongAmbient; }
    /// <summary>
    /// Returns an independent copy, because the copy constructor duplicates the display material.
    /// </summary>
    public override IMaterial DeepClone()
    {
      return new RhMaterial(this);
    }
    public override Color PhongDiffuse { get => (RhinoDisplayMaterial == null ? base.PhongDiffuse : RhinoDisplayMaterial.Diffuse); }
    public override Color PhongEmission { get => (RhinoDisplayMaterial == null ? base.PhongEmission : RhinoDisplayMaterial.Emission); }
    public override Color PhongSpecular { get => (RhinoDisplayMaterial == null ? base.PhongSpecular : RhinoDisplayMaterial.Specular); }
    public override double PhongShininess
    {
      // The display material's shine is scaled by 100, so a Shine of 0.5 gives 50.
      get => (RhinoDisplayMaterial == null ? base.PhongShininess : RhinoDisplayMaterial.Shine * 100);
    }
    public override bool IsPhongMaterial
    {
      // True only while a display material is attached, which is also when the Phong overrides
      // read from it.
      get => (RhinoDisplayMaterial != null);
    }
    public override double Transparency
    {
      get => (RhinoDisplayMaterial == null ? base.Transparency : RhinoDisplayMaterial.Transparency);
    }
    public override bool DoubleSided
    {
      get => RhinoDisplayMaterial == null ? base.DoubleSided : RhinoDisplayMaterial.IsTwoSided;
    }
  }
}
