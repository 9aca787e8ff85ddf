/*
 * Wraps an IMaterial as a Grasshopper goo, handling persistence, casting from colours, Rhino
 * materials and JSON, and casting back out. Write stores the material as JSON under one key, after
 * swapping each in-memory texture bitmap for a generated id stored as its URI. It then writes
 * those bitmaps as separate items under the same ids. Read reverses this by parsing the JSON into
 * a GhMaterial and reattaching the bitmaps whose relative URIs name stored items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;
using ElviDex.Newtonsoft.Json.Linq;
using System.Drawing;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Material;

namespace ElviDex.Public.Grasshopper.Goos
{
    public class MaterialGoo : GH_Goo<IMaterial>
    {
        /// <summary>
        /// The single writer item holding the material JSON. Read treats its absence as "no
        /// material".
        /// </summary>
        static readonly string MATERIAL_SERIALIZATION_KEY = "material_key";

        #region Constructors

        public MaterialGoo()
        {
        }

        public MaterialGoo(IMaterial material)
        {
            Value = material;
        }
        #endregion

        #region Goo overriding

        /// <summary>
        /// A goo counts as valid exactly when a material is present.
        /// </summary>
        public override bool IsValid => Value != null;

        public override string TypeName => "ElviDex Material";

        public override string TypeDescription => "ElviDex material for displaying geometry in the viewer";

        /// <summary>
        /// Wraps the result of DeepClone, so the duplicate does not share the material object.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new MaterialGoo(Value.DeepClone());
        }

        public override string ToString()
        {
            return Value != null ? Value.ToString() : "Empty SdMaterial";
        }

        /// <summary>
        /// The bitmap-to-id swapping below is done on the object returned by DeepClone, not on
        /// Value.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            // create a deep copy of the material object
            var material = Value?.DeepClone();
            // With no material nothing is written and true is still returned. A later Read finds
            // no key and yields an empty goo with false.
            if (material == null)
                return true;

            // Look for textures with bitmaps and serialize them, and write them with the GH serializer
            Dictionary<string, Bitmap> textureBitmapCache = new Dictionary<string, Bitmap>();
            List<ITexture> ls = material.Textures?.ToList() ?? new List<ITexture>();
            ITexture texture;
            for (int i = 0; i < ls.Count; i++)
            {
                texture = ls[i];
                var textureType = texture.Type;

                if (texture.HasValidBitmap)
                {
                    var bitmap = texture.Bitmap;
                    // A fresh GUID per bitmap keeps writer item names unique. The id becomes a
                    // relative texture URI because SetTexture is called with false, which is what
                    // Read looks for.
                    var id = Guid.NewGuid().ToString();

                    textureBitmapCache.Add(id, bitmap);

                    // Set a fount URI for the bitmap.
                    // On restoring, look for the texture and then for the bitmap
                    material.SetTexture(textureType, id, false);
                }
            }

            // Serialize the material
            var jObject = material.ToElviDexJObject(false);
            string json = jObject.ToString();
            // The JSON is written before the bitmaps, and the bitmaps go into separate items
            // because they are not part of the JSON.
            writer.SetString(MATERIAL_SERIALIZATION_KEY, json);

            // Write the Bitmaps with the GlassHopper serializer
            foreach (var item in textureBitmapCache)
            {
                writer.SetDrawingBitmap(item.Key, item.Value);
            }

            return true;
        }

        public override bool Read(GH_IReader reader)
        {

            // Read clears the value and reports failure when the JSON item is missing.
            if (!reader.ItemExists(MATERIAL_SERIALIZATION_KEY))
            {
                m_value = null;
                return false;
            }

            // Deserialize the material
            string info = reader.GetString(MATERIAL_SERIALIZATION_KEY);
            var json = JObject.Parse(info);
            // A fresh GhMaterial has no culture provider. The JSON is loaded into it so the result
            // is a GhMaterial like those built elsewhere.
            var material = new GhMaterial();
            material.LoadFromElviDexJObject(json);

            // Look for textures with bitmaps and restore them from the GH serializer
            List<ITexture> ls = material.Textures?.ToList() ?? new List<ITexture>();
            ITexture texture;
            for (int i = 0; i < ls.Count; i++)
            {
                texture = ls[i];
                var textureType = texture.Type;

                // Absolute URIs are kept as real links. Relative ones are treated as ids written
                // by Write.
                if (texture.HasValidUri && !texture.HasAbsoluteUri)
                {
                    // OriginalString returns the id exactly as stored, matching the name Write
                    // used for the bitmap item. An id with no such item leaves the texture as a
                    // bare URI.
                    string id = texture.Uri.OriginalString;
                    if (reader.ItemExists(id))
                    {
                        var bitmap = reader.GetDrawingBitmap(id);
                        if (bitmap != null)
                        {
                            material.SetTexture(textureType, bitmap);
                        }
                    }
                }
            }

            Value = material;
            return true;
        }

        /// <summary>
        /// One-entry dictionaries feed the GhMaterial dictionary constructor, which then sets only
        /// Color or only RhinoDisplayMaterial.
        /// </summary>
        Dictionary<string, IGH_Goo> CreateMaterialDictionary(GH_Colour color)
        {
            return new Dictionary<string, IGH_Goo>() { { "Color", color } };
        }

        Dictionary<string, IGH_Goo> CreateMaterialDictionary(GH_Material material)
        {
            return new Dictionary<string, IGH_Goo>() { { "Material", material } };
        }

        #endregion

        #region Casting

        public override bool CastFrom(object source)
        {

            // An IMaterial is stored as the same reference, not cloned.
            if (source is IMaterial)
            {
                Value = source as IMaterial;
                return true;
            }

            // GH_Colour
            var color = source as GH_Colour;
            if (color != null)
            {
                var dict = CreateMaterialDictionary(color);
                Value = new GhMaterial(dict);
                return true;
            }

            var material = source as GH_Material;
            if (material != null)
            {
                var dict = CreateMaterialDictionary(material);
                Value = new GhMaterial(dict);
                return true;
            }

            // Strings are parsed as JSON when the source is a GH_String or when its text is
            // wrapped in braces. A GH_String that is not valid JSON makes the cast fail and leaves
            // Value null.
            string sourceStr = source.ToString();
            if ((source as GH_String != null) ||
                (sourceStr != null && sourceStr.StartsWith("{") && sourceStr.EndsWith("}")))
            {
                JObject json = null;
                try
                {
                    json = JObject.Parse(source as GH_String != null ? (source as GH_String).Value : sourceStr);
                }
                catch
                {
                    Value = null;
                    return false;
                }
                var sdMaterial = new ElviDex.Public.Material.Material();
                sdMaterial.LoadFromElviDexJObject(json);

                // The JSON is loaded into a plain Material first and then wrapped through the
                // GhMaterial constructor that takes a Material.
                Value = new GhMaterial(sdMaterial);
                return true;
            }

            return base.CastFrom(source);
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // This branch also matches a request for object, so object targets receive the
            // material itself rather than a colour or Rhino material.
            if (typeof(Q).IsAssignableFrom(typeof(IMaterial)))
            {
                target = (Q)(object)Value;
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(GH_Colour)))
            {
                // The target gets only the material's Color, and all other properties are dropped.
                object rc = new GH_Colour(Value.Color);
                target = (Q)rc;
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(GH_Material)))
            {
                var mat = Value;
                // A Rhino material comes out only from IRhMaterial values with a display material
                // set. Otherwise the base implementation decides.
                if (mat is Rhino.Material.IRhMaterial)
                {
                    var rhmat = mat as Rhino.Material.IRhMaterial;
                    if (rhmat.RhinoDisplayMaterial == null)
                        return base.CastTo(ref target);
                    object rc = new GH_Material(rhmat.RhinoDisplayMaterial);
                    target = (Q)rc;
                    return true;
                }
                else
                    return base.CastTo(ref target);
            }
            else
            {
                return base.CastTo(ref target);
            }
        }

        #endregion
    }
}
