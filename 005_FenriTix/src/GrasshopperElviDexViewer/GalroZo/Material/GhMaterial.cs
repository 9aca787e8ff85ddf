/*
 * Builds a Grasshopper-side material on top of RhMaterial from a dictionary of Grasshopper values
 * keyed by parameter name, so one material can be fed with strings, numbers, colours, bitmaps or
 * Rhino display materials. The dictionary constructor reads each property once, in a fixed order.
 * Where several keys are aliases, the first present, non-null key wins. Scalar properties accept
 * either a texture reference or a number, and texture-only properties go through
 * SetTextureUrlOrBitmap. Numbers parsed from text use the format provider from the optional
 * culture provider, or the invariant culture when none is given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Material;
using ElviDex.Public.Misc;
using ElviDex.Public.Rhino.Material;
using Grasshopper.Kernel.Types;
using Rhino.Display;

namespace ElviDex.Public.Grasshopper.Material
{
    class GhMaterial : RhMaterial
    {
        /// <summary>
        /// A null provider leaves CultureInfoProvider unset, so later text parsing falls back to
        /// the invariant culture.
        /// </summary>
        public GhMaterial(ICultureInfoProvider cultureInfoProvider = null)
        {
            if (cultureInfoProvider != null)
                CultureInfoProvider = cultureInfoProvider;
        }

        /// <summary>
        /// Besides whatever the base copy constructor carries over, this keeps the source's culture
        /// provider so clones parse text the same way.
        /// </summary>
        public GhMaterial(GhMaterial other) : base(other)
        {
            CultureInfoProvider = other.CultureInfoProvider;
        }

        /// <summary>
        /// No culture provider is set here, so text parsing on this instance uses the invariant
        /// culture.
        /// </summary>
        public GhMaterial(ElviDex.Public.Material.Material material) : base(material) { }

        /// <summary>
        /// Goes through the copy constructor, so the clone is again a GhMaterial with the same
        /// culture provider.
        /// </summary>
        public override IMaterial DeepClone()
        {
            return new GhMaterial(this);
        }

        /// <summary>
        /// Constructor from dictionary
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="cultureInfoProvider"></param>
        public GhMaterial(Dictionary<string, IGH_Goo> dict, ICultureInfoProvider cultureInfoProvider = null)
        {
            if (cultureInfoProvider != null)
                CultureInfoProvider = cultureInfoProvider;

            // Every string-based texture set in this constructor passes this flag as true, whereas
            // MaterialGoo.Write passes false for the generated bitmap ids it stores as texture
            // URIs.
            bool expectAbsoluteUri = true;

            // Execute the following steps for each parameter (only once!):
            //  1. Find the value in the dictionary
            //  2. If found, set this object's property if the values has the right GH type
            // The goal is to be able to provide materials using different GH types in any parameter.

            string goo = null;
            // This pattern repeats for every key. A missing key and a null value are both skipped,
            // and a value of an unexpected Grasshopper type is silently ignored.
            if (dict.ContainsKey("Name") && dict["Name"] != null)
            {
                var info = dict["Name"] as GH_String;
                if (info != null)
                    Name = info.Value;
            }

            if (dict.ContainsKey("MaterialIndex") && dict["MaterialIndex"] != null)
            {
                var info = dict["MaterialIndex"] as GH_Integer;
                if (info != null)
                    Type = info.Value;
            }

            if (dict.ContainsKey("Color") && dict["Color"] != null)
            {
                var info = dict["Color"] as GH_Colour;
                if (info != null)
                    Color = info.Value;
            }

            // Specific for RhMaterial
            if (dict.ContainsKey("Material") && dict["Material"] != null)
            {
                // A GH_Material is used directly. A plain colour under this key is wrapped in a
                // new DisplayMaterial instead, so both kinds of input give a Rhino display
                // material.
                var info = dict["Material"] as GH_Material;
                if (info != null)
                    RhinoDisplayMaterial = info.Value;
                else
                {
                    var infoColor = dict["Material"] as GH_Colour;
                    if (infoColor != null)
                        RhinoDisplayMaterial = new DisplayMaterial(infoColor.Value);
                }
            }


            // Texture color

            goo = null;
            // The three aliases are checked in this order and only the first present one is used.
            // For example, if both "Texture" and "Color map" are given, "Color map" is ignored.
            if (dict.ContainsKey("Texture color URL") && dict["Texture color URL"] != null)
                goo = "Texture color URL";
            else if (dict.ContainsKey("Texture") && dict["Texture"] != null)
                goo = "Texture";
            else if (dict.ContainsKey("Color map") && dict["Color map"] != null)
                goo = "Color map";

            if (goo != null) SetTextureUrlOrBitmap(dict[goo], TextureType.Color, expectAbsoluteUri);


            // Metalness

            goo = null;
            if (dict.ContainsKey("Metalness") && dict["Metalness"] != null)
                goo = "Metalness";

            if (goo != null)
            {
                // Merely supplying this key switches the material to version 2, even if the value
                // turns out to be unusable.
                Version = MaterialVersion.V2;

                var info = dict[goo] as GH_String;
                // -1.0 is a sentinel for "not yet resolved". The check below treats any value
                // still negative as meaning the string path produced nothing.
                Metalness = -1.0;

                if (info != null && info.Value != null && info.Value.Length > 0)
                {
                    var str = info.Value.Trim();

                    // The trimmed text is tried as a texture reference first. If SetTexture
                    // accepts it, the scalar is set to 1.0 alongside the texture and numeric
                    // parsing is skipped.
                    if (SetTexture(TextureType.Metalness, str, expectAbsoluteUri))
                    {
                        Metalness = 1.0;
                    }
                    else
                    {
                        double metalness;
                        // Text that is not a texture is parsed as a number and clamped to 0..1.
                        // For example, "0.25" gives 0.25 and "1.7" gives 1.0. If parsing fails,
                        // the sentinel stays negative.
                        if (double.TryParse(str, NumberStyles.Number, GetFormatProvider(), out metalness))
                        {
                            if (metalness < 0.0) metalness = 0.0;
                            if (metalness > 1.0) metalness = 1.0;
                            Metalness = metalness;
                        }
                    }
                }
                // The value was not a non-empty string, or the string was neither a texture nor a
                // number. The default becomes 0.0, then a GH_Number is clamped and used, or a
                // bitmap goo becomes the texture with metalness 1.0.
                if (Metalness < 0.0)
                {
                    Metalness = 0.0;
                    var info2 = dict[goo] as GH_Number;
                    if (info2 != null)
                    {
                        var metalness = info2.Value;
                        if (metalness < 0.0) metalness = 0.0;
                        if (metalness > 1.0) metalness = 1.0;
                        Metalness = metalness;
                    }
                    else
                    {
                        var bitmap = dict[goo] as GrasshopperBitmapGoo;
                        if (bitmap != null)
                        {
                            Metalness = 1.0;
                            SetTexture(TextureType.Metalness, bitmap.Image);
                        }
                    }
                }
            }

            // Metalness map

            goo = null;
            if (dict.ContainsKey("Metalness map") && dict["Metalness map"] != null)
                goo = "Metalness map";

            if (goo != null)
            {
                // Unlike "Metalness", this key only sets the texture and leaves the scalar as it
                // is. Because it runs afterwards, it replaces any metalness texture set above.
                Version = MaterialVersion.V2;
                SetTextureUrlOrBitmap(dict[goo], TextureType.Metalness, expectAbsoluteUri);
            }


            // Roughness

            goo = null;
            if (dict.ContainsKey("Roughness") && dict["Roughness"] != null)
                goo = "Roughness";

            if (goo != null)
            {
                Version = MaterialVersion.V2;

                var info = dict[goo] as GH_String;
                // Same sentinel, text, number and bitmap sequence as for metalness, applied to
                // roughness.
                Roughness = -1.0;

                if (info != null && info.Value != null && info.Value.Length > 0)
                {
                    var str = info.Value.Trim();

                    if (SetTexture(TextureType.Roughness, str, expectAbsoluteUri))
                    {
                        Roughness = 1.0;
                    }
                    else
                    {
                        double roughness;
                        if (double.TryParse(str, NumberStyles.Number, GetFormatProvider(), out roughness))
                        {
                            if (roughness < 0.0) roughness = 0.0;
                            if (roughness > 1.0) roughness = 1.0;
                            Roughness = roughness;
                        }
                    }
                }
                // Falls back to a clamped GH_Number, or to a bitmap goo with roughness 1.0.
                // Otherwise roughness ends at 0.0.
                if (Roughness < 0.0)
                {
                    Roughness = 0.0;
                    var info2 = dict[goo] as GH_Number;
                    if (info2 != null)
                    {
                        var roughness = info2.Value;
                        if (roughness < 0.0) roughness = 0.0;
                        if (roughness > 1.0) roughness = 1.0;
                        Roughness = roughness;
                    }
                    else
                    {
                        var bitmap = dict[goo] as GrasshopperBitmapGoo;
                        if (bitmap != null)
                        {
                            Roughness = 1.0;
                            SetTexture(TextureType.Roughness, bitmap.Image);
                        }
                    }
                }
            }

            // Roughness map

            goo = null;
            if (dict.ContainsKey("Roughness map") && dict["Roughness map"] != null)
                goo = "Roughness map";

            if (goo != null)
            {
                // Like the metalness map, this only sets the texture and overrides any roughness
                // texture set from the "Roughness" key.
                Version = MaterialVersion.V2;
                SetTextureUrlOrBitmap(dict[goo], TextureType.Roughness, expectAbsoluteUri);
            }


            // Bump texture

            goo = null;
            // Bump texture aliases are checked in this order. This key does not change the
            // material version.
            if (dict.ContainsKey("Texture bump URL") && dict["Texture bump URL"] != null)
                goo = "Texture bump URL";
            else if (dict.ContainsKey("Bump map") && dict["Bump map"] != null)
                goo = "Bump map";

            if (goo != null) SetTextureUrlOrBitmap(dict[goo], TextureType.Bump, expectAbsoluteUri);


            // Normal map

            goo = null;
            if (dict.ContainsKey("Normal map") && dict["Normal map"] != null)
                goo = "Normal map";

            if (goo != null)
            {
                // A normal map is handled inline rather than through SetTextureUrlOrBitmap, so
                // only a non-empty string or a direct bitmap goo is accepted here, with no cast
                // fallbacks.
                Version = MaterialVersion.V2;

                var info = dict[goo] as GH_String;
                if (info != null && info.Value != null && info.Value.Length > 0)
                {
                    var str = info.Value.Trim();

                    // A bump texture may already have been set above. Once a normal texture is
                    // accepted the bump is removed, so the two never coexist when this step
                    // succeeds, which relies on bump being processed first.
                    if (SetTexture(TextureType.Normal, str, expectAbsoluteUri))
                    {
                        RemoveTexture(TextureType.Bump);
                    }
                }
                else
                {
                    var bitmap = dict[goo] as GrasshopperBitmapGoo;
                    if (bitmap != null)
                    {
                        SetTexture(TextureType.Normal, bitmap.Image);
                        RemoveTexture(TextureType.Bump);
                    }
                }
            }

            // Transparency/Opacity texture

            goo = null;
            // Aliases in priority order. The two "Opacity" keys carry opacity rather than
            // transparency and are inverted below.
            if (dict.ContainsKey("Texture transparency URL") && dict["Texture transparency URL"] != null)
                goo = "Texture transparency URL";
            else if (dict.ContainsKey("Opacity map") && dict["Opacity map"] != null)
                goo = "Opacity map";
            else if (dict.ContainsKey("Opacity") && dict["Opacity"] != null)
                goo = "Opacity";

            if (goo != null)
            {
                Version = MaterialVersion.V2;

                var info = dict[goo] as GH_String;
                Transparency = -1.0;

                if (info != null && info.Value != null && info.Value.Length > 0)
                {
                    var str = info.Value.Trim();

                    // A texture reference sets the transparency factor to 0.0 and leaves the
                    // texture in charge.
                    if (SetTexture(TextureType.Transparency, str, expectAbsoluteUri))
                    {
                        Transparency = 0.0;
                    }
                    else
                    {
                        double transparency;
                        if (double.TryParse(str, NumberStyles.Number, GetFormatProvider(), out transparency))
                        {
                            if (transparency < 0.0) transparency = 0.0;
                            if (transparency > 1.0) transparency = 1.0;
                            // For the opacity keys the clamped value is inverted: "0.3" under
                            // "Opacity" gives Transparency 0.7, while "0.3" under "Texture
                            // transparency URL" gives 0.3.
                            if (goo.StartsWith("Opacity"))
                                Transparency = 1.0 - transparency;
                            else
                                Transparency = transparency;
                        }
                    }
                }
                // Same fallback as the other scalars: a GH_Number is clamped and inverted for
                // opacity keys. A bitmap only sets the texture and leaves transparency at 0.0.
                if (Transparency < 0.0)
                {
                    Transparency = 0.0;
                    var info2 = dict[goo] as GH_Number;
                    if (info2 != null)
                    {
                        var transparency = info2.Value;
                        if (transparency < 0.0) transparency = 0.0;
                        if (transparency > 1.0) transparency = 1.0;
                        if (goo.StartsWith("Opacity"))
                            Transparency = 1.0 - transparency;
                        else
                            Transparency = transparency;
                    }
                    else
                    {
                        var bitmap = dict[goo] as GrasshopperBitmapGoo;
                        if (bitmap != null)
                        {
                            SetTexture(TextureType.Transparency, bitmap.Image);
                        }
                    }
                }
            }


            // Environment URL

            goo = null;
            if (dict.ContainsKey("Texture environment URL") && dict["Texture environment URL"] != null)
                goo = "Texture environment URL";

            if (goo != null)
            {
                // An environment texture also switches the material to version 2, and accepts
                // either a URL string or a bitmap.
                Version = MaterialVersion.V2;
                SetTextureUrlOrBitmap(dict[goo], TextureType.Environment, expectAbsoluteUri);
            }


            // Specific for RhMaterial

            if (dict.ContainsKey("Flat shading") && dict["Flat shading"] != null)
            {
                // Only a GH_Boolean is accepted, and any other type leaves FlatShading unchanged.
                var info = dict["Flat shading"] as GH_Boolean;
                if (info != null)
                    FlatShading = info.Value;
            }

        }

        /// <summary>
        /// Tries in order: a non-empty string (trimmed) as a texture URI, a GrasshopperBitmapGoo, a
        /// goo castable to GrasshopperBitmapGoo, then a goo castable to Bitmap. The first that
        /// applies wins, and if none do, the texture is left untouched.
        /// </summary>
        private void SetTextureUrlOrBitmap(IGH_Goo goo, TextureType textureType, bool expectAbsoluteUri)
        {
            var info = goo as GH_String;
            if (info != null && info.Value != null && info.Value.Length > 0)
            {
                var str = info.Value.Trim();
                SetTexture(textureType, str, expectAbsoluteUri);
            }
            else
            {
                var bitmap = goo as GrasshopperBitmapGoo;
                if (bitmap != null)
                {
                    SetTexture(textureType, bitmap.Image);
                }
                else
                {
                    if (goo.CastTo<GrasshopperBitmapGoo>(out bitmap) && bitmap != null)
                    {
                        SetTexture(textureType, bitmap.Image);
                    }
                    else
                    {
                        Bitmap bitmap2;
                        if (goo.CastTo<Bitmap>(out bitmap2) && bitmap2 != null)
                        {
                            SetTexture(textureType, bitmap2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stays null unless a constructor received a provider or copied one from another
        /// GhMaterial.
        /// </summary>
        private ICultureInfoProvider CultureInfoProvider { get; set; }

        /// <summary>
        /// Every double.TryParse in the dictionary constructor uses this provider, so the culture
        /// decides the decimal and group separators in text inputs.
        /// </summary>
        private IFormatProvider GetFormatProvider()
        {
            if (CultureInfoProvider != null)
                return CultureInfoProvider.Default;
            return CultureInfo.InvariantCulture;
        }

    }
}
