/*
 * Wraps a Rhino DisplayMaterial in the library's Material type, so that colour, Phong values,
 * transparency, two-sidedness and JSON output are read live from the wrapped object. Every
 * override checks RhinoDisplayMaterial first and falls back to the base Material when it is null.
 * It is null after the parameterless constructor and after Reset. Equals and GetHashCode each add
 * the same thirteen DisplayMaterial fields on top of the base behaviour, so the two stay
 * consistent with each other.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Rhino.Display;
using System.Drawing;

namespace ElviDex.Public.Rhino.Material
{
    /// <summary>
    /// This classes wraps the data of a Rhino.Display.DisplayMaterial
    /// into a ElviDex.Material.Material object. The getters always
    /// access the native data object instead of storing data privately 
    /// </summary>
    class RhMaterial : Public.Material.Material, IRhMaterial
    {
        // constructors

        public RhMaterial(DisplayMaterial displayMaterial, bool flatShading = false) : base(displayMaterial.Diffuse, flatShading)
        {
            // displayMaterial must not be null, because its Diffuse is read for the base
            // constructor before this body runs.
            Version = "1.0";
            // Stores the caller's reference rather than a copy. Later changes to that
            // DisplayMaterial show through every getter, and the Color setter writes back into it.
            RhinoDisplayMaterial = displayMaterial;
        }

        /// <summary>
        /// Leaves RhinoDisplayMaterial null, so every override below answers from the base
        /// Material.
        /// </summary>
        public RhMaterial()
        {
        }

        // properties

        public DisplayMaterial RhinoDisplayMaterial { get; protected set; }

        /// <summary>
        /// Reads and writes the wrapped material's Diffuse when one is present, so setting this
        /// property changes the DisplayMaterial itself and not the base colour.
        /// </summary>
        public override System.Drawing.Color Color 
        { 
            get 
            {
                if (RhinoDisplayMaterial == null)
                    return base.Color;

                return RhinoDisplayMaterial.Diffuse;
            }
            protected set
            {
                if (RhinoDisplayMaterial != null)
                {
                    RhinoDisplayMaterial.Diffuse = value;
                    return;
                }

                base.Color = value;
            }
        }

        // methods

        protected override void Reset()
        {
            // Cleared before base.Reset, so that anything the base reset reaches through these
            // overrides reads from and writes to the base storage instead of the outgoing
            // DisplayMaterial.
            RhinoDisplayMaterial = null;
            base.Reset();
        }

        public override bool Equals(Public.Material.IMaterial other)
        {
            // Any IMaterial that is not an RhMaterial, including a plain Material, is never equal
            // here.
            var objother = other as RhMaterial;
            if (objother == null)
                return false;

            // The field checks run only when the two wrapped materials compare unequal with !=.
            // When they compare equal, for example when both are null, the base comparison alone
            // decides.
            if (RhinoDisplayMaterial != objother.RhinoDisplayMaterial)
            {
                // A wrapped material and an unwrapped one are never equal.
                if (RhinoDisplayMaterial == null || objother.RhinoDisplayMaterial == null)
                    return false;

                if (RhinoDisplayMaterial.Ambient != objother.RhinoDisplayMaterial.Ambient)
                    return false;

                if (RhinoDisplayMaterial.BackAmbient != objother.RhinoDisplayMaterial.BackAmbient)
                    return false;

                if (RhinoDisplayMaterial.BackDiffuse != objother.RhinoDisplayMaterial.BackDiffuse)
                    return false;

                if (RhinoDisplayMaterial.BackEmission != objother.RhinoDisplayMaterial.BackEmission)
                    return false;

                if (RhinoDisplayMaterial.BackShine != objother.RhinoDisplayMaterial.BackShine)
                    return false;

                if (RhinoDisplayMaterial.BackSpecular != objother.RhinoDisplayMaterial.BackSpecular)
                    return false;

                if (RhinoDisplayMaterial.BackTransparency != objother.RhinoDisplayMaterial.BackTransparency)
                    return false;

                if (RhinoDisplayMaterial.Diffuse != objother.RhinoDisplayMaterial.Diffuse)
                    return false;

                if (RhinoDisplayMaterial.Emission != objother.RhinoDisplayMaterial.Emission)
                    return false;

                if (RhinoDisplayMaterial.IsTwoSided != objother.RhinoDisplayMaterial.IsTwoSided)
                    return false;

                // Shine and Transparency are compared exactly as doubles, so values that differ
                // only by rounding make the materials unequal.
                if (RhinoDisplayMaterial.Shine != objother.RhinoDisplayMaterial.Shine)
                    return false;

                if (RhinoDisplayMaterial.Specular != objother.RhinoDisplayMaterial.Specular)
                    return false;

                if (RhinoDisplayMaterial.Transparency != objother.RhinoDisplayMaterial.Transparency)
                    return false;
            }

            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            // Without a wrapped material this is just the base hash. Otherwise each field is
            // folded in as hash*23 + field hash: for example, a base hash of 5 and an Ambient hash
            // of 7 give 5*23+7 = 122 before the next field.
            int hash = base.GetHashCode();
            if (RhinoDisplayMaterial != null)
            {
                hash = hash * 23 + RhinoDisplayMaterial.Ambient.GetHashCode();
                hash = hash * 23 + RhinoDisplayMaterial.BackAmbient.GetHashCode();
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

        public override JObject ToJObject()
        {
            if (RhinoDisplayMaterial == null)
                return base.ToJObject();

            // Colours are written as [R, G, B, A] integer arrays, for example opaque red as [255,
            // 0, 0, 255]. Shine is written unscaled, and the back-face fields and IsTwoSided are
            // not written at all. NullValueHandling.Ignore drops any texture entry whose
            // TextureUrlOrImageId result is null.
            return JObject.FromObject(new
            {
                Version = "1.0",
                Ambient = new int[] { RhinoDisplayMaterial.Ambient.R, RhinoDisplayMaterial.Ambient.G, RhinoDisplayMaterial.Ambient.B, RhinoDisplayMaterial.Ambient.A },
                Diffuse = new int[] { RhinoDisplayMaterial.Diffuse.R, RhinoDisplayMaterial.Diffuse.G, RhinoDisplayMaterial.Diffuse.B, RhinoDisplayMaterial.Diffuse.A },
                Emission = new int[] { RhinoDisplayMaterial.Emission.R, RhinoDisplayMaterial.Emission.G, RhinoDisplayMaterial.Emission.B, RhinoDisplayMaterial.Emission.A },
                Specular = new int[] { RhinoDisplayMaterial.Specular.R, RhinoDisplayMaterial.Specular.G, RhinoDisplayMaterial.Specular.B, RhinoDisplayMaterial.Specular.A },
                Shine = RhinoDisplayMaterial.Shine,
                Transparency = RhinoDisplayMaterial.Transparency,
                DiffuseColorTexture = TextureUrlOrImageId(Public.Material.TextureType.DiffuseColor),
                BumpTexture = TextureUrlOrImageId(Public.Material.TextureType.Bump),
                AlphaTexture = TextureUrlOrImageId(Public.Material.TextureType.Transparency)
            }, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });
        }

        public override Color PhongAmbient
        {
            get
            {
                // Color is a struct, so ?. yields a nullable Color and ?? supplies the base value
                // when nothing is wrapped. The other Phong colours work the same way.
                return RhinoDisplayMaterial?.Ambient ?? base.PhongAmbient;
            }
        }

        public override Color PhongDiffuse
        {
            get
            {
                return RhinoDisplayMaterial?.Diffuse ?? base.PhongDiffuse;
            }

        }

        public override Color PhongEmission
        {
            get
            {
                return RhinoDisplayMaterial?.Emission ?? base.PhongEmission;
            }
        }

        public override Color PhongSpecular
        {
            get
            {
                return RhinoDisplayMaterial?.Specular ?? base.PhongSpecular;
            }
        }

        public override double PhongShininess
        {
            get
            {
                // Scales Shine by 100, so a Shine of 0.5 gives 50.0, while ToJObject writes the
                // unscaled value.
                return RhinoDisplayMaterial == null ? base.PhongShininess : RhinoDisplayMaterial.Shine * 100.0;
            }
        }

        public override bool IsPhongMaterial
        {
            get
            {
                // Only a wrapped material counts as a Phong material, whatever the base state is.
                return RhinoDisplayMaterial != null;
            }
        }

        public override double Transparency
        {
            get
            {
                return RhinoDisplayMaterial == null ? base.Transparency : RhinoDisplayMaterial.Transparency;
            }
        }

        public override bool DoubleSided
        {
            get
            {
                return RhinoDisplayMaterial == null ? base.DoubleSided : RhinoDisplayMaterial.IsTwoSided;
            }
        }
    }
}
