/*
 * Holds one surface material (base color, metalness, roughness, transparency, emissive color,
 * alpha settings and a set of textures keyed by TextureType) and converts it to and from the
 * ElviDex JSON form in three versions. Every constructor first calls Reset to fill in defaults and
 * then overrides selected fields. The copy constructor deep-clones each texture, so a copy and its
 * source share no texture object. LoadFromElviDexJObject overlays onto the current state only the
 * keys it finds with the expected JSON type. ToElviDexJObject picks the output layout from Version
 * and the viewer2compat flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System.Linq;
using ElviDex.Public.Extensions;
using ElviDex.Public.Material;
using ElviDex.Public.Utilities;
using static ElviDex.Public.Utilities.Dictionary;

namespace ElviDex.Public.Material
{
    /// <summary>
    /// Equality is defined against IMaterial, so any IMaterial can be compared. The texture sets
    /// are checked only when both sides are Material.
    /// </summary>
    public class Material : IMaterial, IEquatable<IMaterial>
    {
        public Material()
        {
            Reset();
        }

        /// <summary>
        /// Version has a protected setter. From outside the class hierarchy, this constructor, the
        /// copy constructor and LoadFromElviDexJObject are the ways to pick V2 or GLTF2.
        /// </summary>
        public Material(MaterialVersion version)
        {
            Reset();
            Version = version;
        }

        public Material(Color color,bool flatShading = false)
        {
            Reset();
            Color = color;
            FlatShading = flatShading;
        }

        /// <summary>
        /// Scalar fields are assigned directly and textures are cloned through ITexture.DeepClone,
        /// so adding or replacing textures on either material leaves the other untouched. A cloned
        /// Texture built from a bitmap holds its own Bitmap copy.
        /// </summary>
        public Material(Material other)
        {
            Reset();

            // Copy fields
            Name = other.Name;
            Color = other.Color;
            Metalness = other.Metalness;
            Roughness = other.Roughness;
            Transparency = other.Transparency;

            //Copy texture dictionary by allocating new textures and copying objects pointed to
            _textures = new Dictionary<TextureType, ITexture>();
            foreach (KeyValuePair<TextureType, ITexture> entry in other._textures) {
                TextureType type = entry.Key;
                ITexture texture = entry.Value.DeepClone();
                _textures.Add(type, texture);
            }

            //Copy fields
            this.DoubleSided = other.DoubleSided;
            this.FlatShading = other.FlatShading;
            // Type is assigned first, and TypeFamily and TypeKind are then overwritten with the
            // source's values. The copy therefore ends with exactly the source's family and kind,
            // whatever split the Type setter produced.
            this.Type = other.Type;
            this.TypeFamily = other.TypeFamily;
            this.TypeKind = other.TypeKind;
            this.Version = other.Version;
            this.Emissive = other.Emissive;
            this.AlphaMode = other.AlphaMode;
            this.AlphaCutoff = other.AlphaCutoff;
        }

        //Full constructor    
        public Material(
         Color color,
         double metalness,
         double roughness,
         double transparency,
         string bitmapTextureUri,
         string metallicRoughnessTextureUri,
         bool flatShading
         ) {

            // Metalness, roughness and transparency are assigned directly, without the 0 to 1
            // check that SetMetalness and SetRoughness apply, so out-of-range values are stored as
            // given.
            Reset();

            Color = color;
            Metalness = metalness;
            Roughness = roughness;
            Transparency = transparency;

            // A null or empty URI adds no texture. A non-empty URI that Texture rejects, such as
            // an absolute ftp URI, makes SetTexture return false, which is ignored here, so the
            // material simply has no texture of that type.
            if (bitmapTextureUri != null && bitmapTextureUri.Length > 0)
                SetTexture(TextureType.Bitmap, bitmapTextureUri);

            // One combined metallic-roughness image is registered under both MetallicMap and
            // RoughnessMap, as two separate Texture objects with the same URI and Id.
            if (metallicRoughnessTextureUri != null && metallicRoughnessTextureUri.Length > 0) {
                SetTexture(TextureType.MetallicMap, metallicRoughnessTextureUri);
                SetTexture(TextureType.RoughnessMap, metallicRoughnessTextureUri);
            }
                       

            FlatShading = flatShading;
        }

        /// <summary>
        /// Restores the defaults: V1, Type 1 (family 1, kind 0), light gray, metalness 0, roughness
        /// 1, transparency 0, smooth shading, double-sided, black emission, OPAQUE alpha with
        /// cutoff 0.5, and an empty texture dictionary. It is virtual, so an override also runs
        /// from every constructor here.
        /// </summary>
        protected virtual  void Reset()
        {
            Name = null;
            Version = MaterialVersion.V1;
            Type = 1;
            Color = Color.LightGray;
            Metalness = 0;
            Roughness = 1;
            Transparency = 0;
            FlatShading = false;
            DoubleSided = true;
            Emissive = Color.Black;
            AlphaMode = MaterialAlphaMode.OPAQUE;
            AlphaCutoff = 0.5;

            _textures = new Dictionary<TextureType, ITexture>();
        }

        #region IEquatable
        /// <summary>
        /// Fields are compared in a fixed order, and the first mismatch returns false. Colors use
        /// Color's == operator, which also compares whether a color is a named known color, so
        /// Color.Red and Color.FromArgb(255, 0, 0) count as different.
        /// </summary>
        public virtual bool Equals(IMaterial other)
        {
            if (Name != other.Name)
                return false;
            if (Version != other.Version)
                return false;
            if (Type != other.Type)
                return false;
            if (Color != other.Color)
                return false;

            // _textures is not part of IMaterial, so when the other side is some other IMaterial
            // the texture sets are not compared at all.
            if ((other is Material) && !DictionariesEqualDefault(_textures, (other as Material)._textures))
                return false;

            // Doubles are compared exactly, with no tolerance.
            if (Metalness != other.Metalness)
                return false;
            if (Roughness != other.Roughness)
                return false;
            if (Transparency != other.Transparency)
                return false;
            if (!FlatShading.Equals(other.FlatShading))
                return false;
            if (DoubleSided != other.DoubleSided)
                return false;
            if (Emissive != other.Emissive)
                return false;
            if (AlphaMode != other.AlphaMode)
                return false;
            if (AlphaCutoff != other.AlphaCutoff)
                return false;

            return true;
        }

        /// <summary>
        /// Uses the usual 17/23 multiply-and-add over the same fields Equals checks. A null Name is
        /// skipped rather than hashed.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;

            if (Name != null)
                hash = hash * 23 + Name.GetHashCode();
            hash = hash * 23 + Version.GetHashCode();
            hash = hash * 23 + Type.GetHashCode();
            hash = hash * 23 + Color.GetHashCode();

            hash = hash * 23 + DictionaryHashCodeDefault(_textures);

            hash = hash * 23 + Metalness.GetHashCode();
            hash = hash * 23 + Roughness.GetHashCode();
            hash = hash * 23 + Transparency.GetHashCode();
            hash = hash * 23 + FlatShading.GetHashCode();
            hash = hash * 23 + DoubleSided.GetHashCode();
            hash = hash * 23 + Emissive.GetHashCode();
            hash = hash * 23 + AlphaMode.GetHashCode();
            hash = hash * 23 + AlphaCutoff.GetHashCode();

            return hash;
        }
        #endregion

        public string Name { get; set; }
        /// <summary>
        /// Selects which JSON layout ToElviDexJObject writes.
        /// </summary>
        public MaterialVersion Version { get;  protected set; }
        /// <summary>
        /// Holds at most one texture per TextureType. Every SetTexture overload replaces any
        /// existing entry for that key.
        /// </summary>
        private Dictionary<TextureType,ITexture> _textures;

        /// <summary>
        /// Packs a family and a kind into one number, read back as 100 * TypeFamily + TypeKind;
        /// family 3 with kind 12 reads as 312.
        /// </summary>
        public int Type
        {
            get
            {
                return 100 * TypeFamily + TypeKind;
            } // get

            set
            {
                // Values below 10, negatives included, become a bare family with kind 0. Setting 7
                // stores family 7, which the getter then reports as 700.
                if (value < 10)
                {
                    TypeFamily = value;
                    TypeKind = 0;
                    return;
                }
                // Two-digit values split into tens and units. Setting 42 gives family 4 and kind
                // 2, which the getter then reports as 402.
                if (value < 100)
                {
                    TypeFamily = (int)Math.Floor(value / 10.0);
                    TypeKind = value - 10 * TypeFamily;
                    return;
                }

                // Values of 100 or more split at the hundreds. Setting 1234 gives family 12 and
                // kind 34, and it reads back unchanged.
                TypeFamily = (int) Math.Floor(value / 100.0);
                TypeKind = value - 100 * TypeFamily;
            } // set

        } // Type

        /// <summary>
        /// Changed only through the Type setter and the copy constructor.
        /// </summary>
        public int TypeFamily { get; private set; }
        public int TypeKind { get; private set; }

        public virtual Color Color { get; set; }
        public double Metalness { get; protected set; }
        /// <summary>
        /// Accepts only values from 0 to 1 inclusive. Anything else returns false and keeps the old
        /// value; NaN fails both comparisons, so it is rejected too.
        /// </summary>
        public bool SetMetalness(double value)
        {
            if (value >= 0.0 && value <= 1.0) {
                Metalness = value;
                return true;
            }
            return false;
        }
        public double Roughness { get; protected set; }
        /// <summary>
        /// Same 0 to 1 inclusive rule as SetMetalness.
        /// </summary>
        public bool SetRoughness(double value)
        {
            if (value >= 0.0 && value <= 1.0)
            {
                Roughness = value;
                return true;
            }
            return false;
        }
        public virtual double Transparency { get; protected set; }
        public bool FlatShading { get; protected set; }

        public MaterialAlphaMode AlphaMode { get; set; }
        public double AlphaCutoff { get; protected set; }
        /// <summary>
        /// Same 0 to 1 inclusive rule. The JSON loader bypasses it and assigns AlphaCutoff
        /// directly.
        /// </summary>
        public bool SetAlphaCutoff(double value)
        {
            if (value >= 0.0 && value <= 1.0)
            {
                AlphaCutoff = value;
                return true;
            }
            return false;
        }
        public Color Emissive { get; set; }
        public IEnumerable<ITexture> Textures
        {
            get
            {
                if (_textures == null)
                    return null;

                // The Select is lazy, so the sequence reads the dictionary as it is when walked.
                // Adding a texture during that walk makes the dictionary's enumerator throw. The
                // order follows the dictionary and is not otherwise defined.
                return _textures.Select(t => t.Value);
            } 
        }
        public virtual bool DoubleSided { get; set; }
        
        /// <summary>
        /// Returns null for an absent type instead of throwing.
        /// </summary>
        public ITexture GetTexture(TextureType type)
        {
            if (_textures.ContainsKey(type))
                return _textures[type];
            return null;
        }

        /// <summary>
        /// Keyed by the texture's own Type, so it replaces any texture of that type.
        /// </summary>
        protected void SetTexture(ITexture texture)
        {
            _textures[texture.Type] = texture;
        }
        
        /// <summary>
        /// Texture's constructor throws for a URI it rejects, and Uri throws for a null string.
        /// Every exception is caught and reported as false, which leaves an earlier texture of that
        /// type in place. With expectAbsoluteUri set, a relative path such as "img/wood.png" is
        /// rejected as well.
        /// </summary>
        public bool SetTexture(TextureType type, string uri, bool expectAbsoluteUri = false)
        {
            try
            {
                _textures[type] = new Texture(uri, expectAbsoluteUri, type);
            } // try
            catch
            {
                return false;
            } // catch
            return true;
        } // SetTexture() - uri

        /// <summary>
        /// The Bitmap object is stored as given, not copied, and the texture gets a new GUID as its
        /// Id.
        /// </summary>
        public void SetTexture(TextureType type, Bitmap bitmap)
        {
            _textures[type] = new Texture(bitmap, type);
        }

        protected void RemoveTexture(TextureType type)
        {
            if (_textures.ContainsKey(type))
                _textures.Remove(type);
        }

        public bool HasTexture(TextureType type)
        {
            return _textures.ContainsKey(type);
        }

        /// <summary>
        /// Returns the URI text when the texture has one, otherwise its Id, which is a GUID string
        /// for a bitmap texture. Returns null when no texture of that type exists, and the
        /// serializer then drops the key.
        /// </summary>
        protected string TextureUrlOrImageId(TextureType type)
        {
            var tex = GetTexture(type);
            if (tex == null)
                return null;
            if (tex.Uri != null)
                return tex.Uri.ToString();
            return tex.Id;
        }

        #region Serialization

        /// <summary>
        /// Every key is optional and is applied only when its token has the expected JSON type. A
        /// missing or mistyped key keeps the current value, which for a fresh instance is a Reset
        /// default. Keys are matched case-sensitively against the lowercase names.
        /// </summary>
        public virtual void LoadFromElviDexJObject(JObject content)
        {
            JToken jToken;
            if (content.TryGetValue("version", out jToken)
                && jToken.Type == JTokenType.String) {
                string version = (string)jToken;
                // "1.0" or "V1" selects V1, and "2.0" or "V2" selects V2. Any string starting with
                // "gltf2" in any case, including the "glTF2.0" that ToElviDexJObject writes,
                // selects GLTF2. Any other string leaves Version unchanged.
                if (version == "1.0" || version == "V1")
                    Version = MaterialVersion.V1;
                else if (version == "2.0" || version == "V2") {
                    Version = MaterialVersion.V2;
                }
                else if (version.ToLowerInvariant().StartsWith("gltf2")) {
                    Version = MaterialVersion.GLTF2;
                }
            }

            JToken nameToken;
            if (content.TryGetValue("name", out nameToken) && nameToken.Type == JTokenType.String) {
                Name = (string)nameToken;
            }

            JToken colorToken;
            if (content.TryGetValue("color", out colorToken)
                && colorToken.Type == JTokenType.Array)
            {

                // The array is read as [R, G, B, A] and needs at least four entries: [255, 0, 0,
                // 128] gives red at alpha 128. Shorter arrays are ignored. This is the same order
                // ToElviDexJObject writes.
                int[] rgb = colorToken.ToObject<int[]>();
                if (rgb.Length > 3)
                    Color = Color.FromArgb(rgb[3], rgb[0], rgb[1], rgb[2]);
            }

            JToken bitmaptextureToken;
            if (content.TryGetValue("bitmaptexture", out bitmaptextureToken)
                && bitmaptextureToken.Type == JTokenType.String)
            {
                // SetTexture's false result is ignored, here and for each texture key below, so an
                // unusable URI just leaves any earlier texture of that type.
                string str = ((object)bitmaptextureToken).ToString();
                    SetTexture(TextureType.Bitmap, str);
                
            }


            JToken metalnessToken;
            // Only a JSON float token is read, so "metalness": 1 (an integer token) is skipped
            // while 1.0 is taken. The value is assigned without SetMetalness's range check.
            if (content.TryGetValue("metalness", out metalnessToken)
                && metalnessToken.Type == JTokenType.Float)
            {
                Metalness = metalnessToken.ToObject<double>();
            }

            JToken metalnesstextureToken;
            if (content.TryGetValue("metalnesstexture", out metalnesstextureToken)
                && metalnesstextureToken.Type == JTokenType.String)
            {
                string str = ((object)metalnesstextureToken).ToString();
                    SetTexture(TextureType.MetallicMap, str);
            }

            JToken roughnessToken;
            // Same float-only rule, with no range check.
            if (content.TryGetValue("roughness", out roughnessToken)
                && roughnessToken.Type == JTokenType.Float)
            {
                Roughness = roughnessToken.ToObject<double>();
            }

            JToken roughnesstextureToken;
            if (content.TryGetValue("roughnesstexture", out roughnesstextureToken)
                && roughnesstextureToken.Type == JTokenType.String)
            {
                string str = ((object)roughnesstextureToken).ToString();
                    SetTexture(TextureType.RoughnessMap, str);
            }

            JToken bumptextureToken;
            if (content.TryGetValue("bumptexture", out bumptextureToken)
                && bumptextureToken.Type == JTokenType.String)
            {
                string str = ((object)bumptextureToken).ToString();
                    SetTexture(TextureType.BumpMap, str);
            }

            JToken normaltextureToken;
            if (content.TryGetValue("normaltexture", out normaltextureToken)
                && normaltextureToken.Type == JTokenType.String)
            {
                string str = ((object)normaltextureToken).ToString();
                    SetTexture(TextureType.NormalMap, str);
            }

            JToken transparencyToken;
            // Same float-only rule, with no range check.
            if (content.TryGetValue("transparency", out transparencyToken)
                && transparencyToken.Type == JTokenType.Float)
            {
                Transparency = transparencyToken.ToObject<double>();
            }

            JToken transparencytextureToken;
            if (content.TryGetValue("transparencytexture", out transparencytextureToken)
                && transparencytextureToken.Type == JTokenType.String)
            {
                string str = ((object)transparencytextureToken).ToString();
                    SetTexture(TextureType.TransparencyMap, str);
            }

            JToken typeToken;
            if (content.TryGetValue("materialpreset", out typeToken)
                && typeToken.Type == JTokenType.Integer)
            {
                int v = typeToken.ToObject<int>();
                // Presets outside 1 to 9999 fall back to 1, so 0 or 10000 becomes 1. A preset of
                // 312 becomes family 3 and kind 12.
                int type = (v >= 1 && v <= 9999 ? v :1);
                Type = type;
            }

            JToken emissiveToken;
            if (content.TryGetValue("emissive", out emissiveToken) 
                && emissiveToken.Type == JTokenType.Array)
            {
                // Uses the same [R, G, B, A] layout and four-entry minimum as color.
                int[] rgb = emissiveToken.ToObject<int[]>();
                if (rgb.Length > 3)
                    Emissive = Color.FromArgb(rgb[3], rgb[0], rgb[1], rgb[2]);
            }

            JToken emissivetextureToken;
            if (content.TryGetValue("emissivetexture", out emissivetextureToken)
                && emissivetextureToken.Type == JTokenType.String)
            {
                string str = ((object)emissivetextureToken).ToString();
                    SetTexture(TextureType.EmissiveMap, str);
            }

            JToken alphamodeToken;
            MaterialAlphaMode mode;

            // The name is parsed case-insensitively, so "opaque" and "OPAQUE" map to the same
            // member. An unparsable string leaves AlphaMode as it is.
            if (content.TryGetValue("alphamode", out alphamodeToken)
                && alphamodeToken.Type == JTokenType.String 
                && Enum.TryParse(((object)alphamodeToken).ToString(), true, out mode)) {
                    AlphaMode = mode;
            }

            JToken alphacutoffToken;
            if (content.TryGetValue("alphacutoff", out alphacutoffToken)
                && alphacutoffToken.Type == JTokenType.Float) {
                // Assigned directly when the token is a float, bypassing SetAlphaCutoff's 0 to 1
                // check.
                AlphaCutoff = alphacutoffToken.ToObject<double>();
            }

            JToken doublesidedToken;
            // Only a JSON boolean counts; the string "true" is ignored.
            if (content.TryGetValue("doublesided", out doublesidedToken)
                && doublesidedToken.Type == JTokenType.Boolean) {
                DoubleSided = doublesidedToken.ToObject<bool>();
            }
        }

        /// <summary>
        /// Convert material to JSON notation as established in SDK API
        /// </summary>
        /// <returns>JSON or null</returns>
        /// <remarks>glTF2 materials are written in glTF2 format unless 'viewer2compat' is true,
        /// in which case they are written in V2 format. V2 materials are written in V2 format,
        /// all others in V1 format.</remarks>
        public virtual JObject ToElviDexJObject(bool viewer2compat)
        {
            if (Version == MaterialVersion.GLTF2 && viewer2compat==false) {
                // This layout carries emissive color, alpha mode, cutoff and double-sided, but no
                // roughness, bump or transparency textures and no transparency value.
                // NullValueHandling.Ignore omits null entries such as an unset Name or an absent
                // texture.
                return JObject.FromObject(new {
                    version = "glTF2.0",
                    name = Name,
                    color = new int[] {
                         Color.R,
                         Color.G,
                         Color.B,
                         Color.A
                    },
                    bitmaptexture = TextureUrlOrImageId(TextureType.Bitmap),
                    metalness = Metalness,
                    metalnesstexture = TextureUrlOrImageId(TextureType.MetallicMap),
                    roughness = Roughness,
                    normaltexture = TextureUrlOrImageId(TextureType.NormalMap),
                    emissive = new int[] {
                         Emissive.R,
                         Emissive.G,
                         Emissive.B,
                         Emissive.A
                    },
                    emissivetexture = TextureUrlOrImageId(TextureType.EmissiveMap),
                    alphamode = AlphaMode.ToString(),
                    alphacutoff = AlphaCutoff,
                    doublesided = DoubleSided

                }, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });
            }
            else if (Version == MaterialVersion.V2 || Version == MaterialVersion.GLTF2)
            {
                // Written for V2 materials and for GLTF2 under viewer2compat. It adds roughness,
                // bump and transparency data, but emissive, alpha mode, cutoff and double-sided
                // are not written.
                return JObject.FromObject(new {
                    version = "2.0",
                    name = Name,
                    color = new int[] {
                         Color.R, 
                         Color.G, 
                         Color.B,
                         Color.A
                    },
                    bitmaptexture = TextureUrlOrImageId(TextureType.Bitmap),
                    metalness = Metalness,
                    metalnesstexture = TextureUrlOrImageId(TextureType.MetallicMap),
                    roughness = Roughness,
                    roughnesstexture = TextureUrlOrImageId(TextureType.RoughnessMap),
                    bumptexture = TextureUrlOrImageId(TextureType.BumpMap),
                    normaltexture = TextureUrlOrImageId(TextureType.NormalMap),
                    transparency = Transparency,
                    transparencytexture = TextureUrlOrImageId(TextureType.TransparencyMap)
                }, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });
            }
            else
            {
                // V1 writes only name, preset, bitmap and bump textures, and color. A Type outside
                // 1 to 9999 is written as 1, so a Type of 0 or 12345 gives materialpreset 1.
                int value = (Type >= 1 && Type <= 9999 ? Type : 1);

                return JObject.FromObject(new {
                    version = "1.0",
                    name = Name,
                    materialpreset = value,
                    bitmaptexture = TextureUrlOrImageId(TextureType.Bitmap),
                    bumptexture = TextureUrlOrImageId(TextureType.BumpMap),
                    color = new int[] {
                         Color.R,
                         Color.G,
                         Color.B,
                         Color.A
                    }
                }, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });
            }
        }
        #endregion // Serialization

        /// <summary>
        /// Shows the bitmap texture's URI when that URI is relative or http/https; otherwise it
        /// shows RGB without alpha, so a fresh material prints "SdMaterial (Color=(211,211,211))".
        /// A non-empty Name is appended after a comma.
        /// </summary>
        public override string ToString()
        {
            string tex;

            if (Textures!=null && HasTexture(TextureType.Bitmap) && GetTexture(TextureType.Bitmap).HasValidUri)
                tex = $"Texture={GetTexture(TextureType.Bitmap).Uri}";
            else
                tex = $"Color=({Color.R},{Color.G},{Color.B})";

            if (!String.IsNullOrEmpty(Name))
            {
                tex += ", Name="+Name; 
            }

            return "SdMaterial (" + tex +")";
        }

        public virtual IMaterial DeepClone()
        {
            // The base version always builds a plain Material through the copy constructor, so a
            // derived type must override this for its clone to keep its own type.
            return new Material(this);
        }

        /// <summary>
        /// The base material reports diffuse as its color and ambient, emission and specular as
        /// black, with shininess 0 and IsPhongMaterial false. Each of these is virtual, so a
        /// derived material can supply real Phong values.
        /// </summary>
        public virtual Color PhongAmbient { get { return Color.Black; } }
        public virtual Color PhongDiffuse { get { return Color; } }
        public virtual Color PhongEmission { get { return Color.Black; } }
        public virtual Color PhongSpecular { get { return Color.Black; } }
        public virtual double PhongShininess { get { return 0.0; } }
        public virtual bool IsPhongMaterial { get { return false; } }

    } //SdMaterial
} // ns
