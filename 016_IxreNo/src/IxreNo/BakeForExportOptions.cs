/*
 * Holds the per-object export settings: whether to skip an object, hole removal, texture scale and
 * orientation, material values and texture file names. Setters that take a range or a string
 * ignore out-of-range numbers and null strings, so each property keeps its last accepted value.
 * Texture names are stored as given; once ApplyDefaultPath supplies a folder, the relative getters
 * combine that folder with the name and express the result relative to an output path. ToJObject
 * and ToString serialize the current values, reading Color through its getter so an unset color
 * appears as white.
 */
using System.Drawing;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using System.IO;
using Rhino;
using ElviDex.Newtonsoft.Json.Linq;

namespace IxreNo
{
    internal class BakeForExportOptions : IBakeForExportOptions
    {
        /// <summary>
        /// Every property starts with a valid value here, so the guarded setters never leave a
        /// backing field unset. With the default scale of 1000, a baked texture repeats every 1000
        /// model units on each axis.
        /// </summary>
        public BakeForExportOptions()
        {
            Ignore = false;
            RemoveHoles = false;
            TextureCoordinateScaleX = 1000.0;
            TextureCoordinateScaleY = 1000.0;
            TextureCoordinateScaleZ = 1000.0;
            TextureIsLandscape = false;
            RandomizeTextureCoordinates = false;
            Metalness = 0.0;
            Roughness = 1.0;
            Transparency = 0.0;
            BitmapTexture = "";
            MetalnessRoughnessTexture = "";
            Name = "Default options";
            ShortName = "default";
            ColorName = "Default color";
            MaterialName = "Default material";
            MaterialAttribute = "";
        }

        public bool Ignore 
        { 
            get; 
            set; 
        }
        public bool RemoveHoles 
        { 
            get; 
            set; 
        }
        /// <summary>
        /// Writing this public backing property skips the check. Through TextureCoordinateScaleX a
        /// negative value is ignored and the old scale stays. Zero is accepted, and BakeForExport
        /// then stretches the texture once across the mesh's extent on that axis.
        /// </summary>
        public double _TextureCoordinateScaleX { get; set; }
        public double TextureCoordinateScaleX 
        { 
            get { return _TextureCoordinateScaleX; }
            set { if(value >= 0.0) _TextureCoordinateScaleX = value; }
        }
        public double _TextureCoordinateScaleY { get; set; }
        public double TextureCoordinateScaleY
        {
            get { return _TextureCoordinateScaleY; }
            set { if (value >= 0.0) _TextureCoordinateScaleY = value; }
        }
        public double _TextureCoordinateScaleZ { get; set; }
        public double TextureCoordinateScaleZ
        {
            get { return _TextureCoordinateScaleZ; }
            set { if (value >= 0.0) _TextureCoordinateScaleZ = value; }
        }
        public bool TextureIsLandscape
        {
            get;
            set;
        }
        public bool RandomizeTextureCoordinates
        {
            get;
            set;
        }
        /// <summary>
        /// Null means no color was ever assigned. That lets HasColor tell an explicit white apart
        /// from the white fallback the Color getter returns.
        /// </summary>
        private Color? _Color { get; set; }
        public Color Color
        {
            get
            {
                if (_Color.HasValue)
                {
                    return _Color.Value;
                }
                return Color.White;
            }
            set
            {
                _Color = value;
            }
        }
        public bool HasColor
        {
            get
            {
                return _Color.HasValue;
            }
        }
        /// <summary>
        /// The public setter keeps metalness within 0 to 1 by ignoring anything else. Setting 1.5
        /// after 0.3 leaves 0.3 in place. Roughness and Transparency below follow the same rule.
        /// </summary>
        public double _Metalness { get; set; }
        public double Metalness
        {
            get { return _Metalness; }
            set { if (value >= 0.0 && value <= 1.0) _Metalness = value; }
        }
        public double _Roughness { get; set; }
        public double Roughness
        {
            get { return _Roughness; }
            set { if (value >= 0.0 && value <= 1.0) _Roughness = value; }
        }
        public double _Transparency { get; set; }
        public double Transparency
        {
            get { return _Transparency; }
            set { if (value >= 0.0 && value <= 1.0) _Transparency = value; }
        }
        /// <summary>
        /// A null assignment is ignored, so the texture name can be empty but never null through
        /// this setter. The other string properties below follow the same rule.
        /// </summary>
        public string _BitmapTexture { get; set; }
        public string BitmapTexture
        {
            get { return _BitmapTexture; }
            set { if (value != null) _BitmapTexture = value; }
        }
        public string _MetalnessRoughnessTexture { get; set; }
        public string MetalnessRoughnessTexture
        {
            get { return _MetalnessRoughnessTexture; }
            set { if (value != null) _MetalnessRoughnessTexture = value; }
        }
        private string _Name { get; set; }
        public string Name
        {
            get { return _Name; }
            set { if (value != null) _Name = value; }
        }
        private string _ShortName { get; set; }
        public string ShortName
        {
            get { return _ShortName; }
            set { if (value != null) _ShortName = value; }
        }
        public string _ColorName { get; set; }
        public string ColorName
        {
            get { return _ColorName; }
            set { if (value != null) _ColorName = value; }
        }
        public string _MaterialName { get; set; }
        public string MaterialName
        {
            get { return _MaterialName; }
            set { if (value != null) _MaterialName = value; }
        }
        public string _MaterialAttribute { get; set; }
        public string MaterialAttribute
        {
            get { return _MaterialAttribute; }
            set { if (value != null) _MaterialAttribute = value; }
        }
        /// <summary>
        /// Only ApplyDefaultPath sets this, and it stays null until then. While it is null or
        /// empty, the relative getters return the stored texture name unchanged.
        /// </summary>
        private string TextureFilePath {get;set;}
        /// <summary>
        /// Returns the full texture path made relative to basePath whenever a folder and a
        /// non-empty name are both known. Otherwise it returns BitmapTexture as stored.
        /// BakeForExport passes the conversion's output file path as basePath.
        /// </summary>
        public string GetBitmapTextureRelative(string basePath)
        {
            if(BitmapTextureFullPath != null)
            {
                return Utilities.GetRelativePath(BitmapTextureFullPath, basePath, returnUrl: true);
            }
            return BitmapTexture;
        }
        /// <summary>
        /// Combines the folder with the texture name only when both are non-empty. Folder "C:\tex"
        /// and name "wood.png" give "C:\tex\wood.png". If either is missing, this returns null.
        /// </summary>
        private string BitmapTextureFullPath
        {
            get
            {
                if(TextureFilePath != null && TextureFilePath.Length > 0 && BitmapTexture != null && BitmapTexture.Length > 0)
                {
                    return Path.Combine(TextureFilePath, BitmapTexture);
                }
                return null;
            }
        }
        /// <summary>
        /// Works like GetBitmapTextureRelative but for the metalness/roughness texture name.
        /// </summary>
        public string GetMetalnessRoughnessTextureRelative(string basePath)
        {
            if (MetalnessRoughnessTextureFullPath != null)
            {
                return Utilities.GetRelativePath(MetalnessRoughnessTextureFullPath, basePath, returnUrl: true);
            }
            return MetalnessRoughnessTexture;
        }
        private string MetalnessRoughnessTextureFullPath
        {
            get
            {
                if (TextureFilePath != null && TextureFilePath.Length > 0 && MetalnessRoughnessTexture != null && MetalnessRoughnessTexture.Length > 0)
                {
                    return Path.Combine(TextureFilePath, MetalnessRoughnessTexture);
                }
                return null;
            }
        }

        /// <summary>
        /// Holds the name of a meshing settings entry. BakeForExport looks it up and, if found,
        /// uses it instead of the conversion's or the default settings. Null means this option adds
        /// no override.
        /// </summary>
        public string MeshingSettings
        {
            get;
            set;
        }
        /// <summary>
        /// Builds an anonymous object from the public getters. Color therefore comes out as white
        /// when none was set, and TextureFilePath is left out.
        /// </summary>
        public JObject ToJObject()
        {
            return JObject.FromObject(new
            {
                ShortName = ShortName,
                Name = Name,
                ColorName = ColorName,
                MaterialName = MaterialName,
                MaterialAttribute = MaterialAttribute,
                Color = Color,
                Metalness = Metalness,
                Roughness = Roughness,
                Transparency = Transparency,
                BitmapTexture = BitmapTexture,
                MetalnessRoughnessTexture = MetalnessRoughnessTexture,
                Ignore = Ignore,
                RemoveHoles = RemoveHoles,
                TextureCoordinateScaleX = TextureCoordinateScaleX,
                TextureCoordinateScaleY = TextureCoordinateScaleY,
                TextureCoordinateScaleZ = TextureCoordinateScaleZ,
                RandomizeTextureCoordinates = RandomizeTextureCoordinates,
                TextureIsLandscape = TextureIsLandscape,
                MeshingSettings = MeshingSettings
            }
            );
        }
        /// <summary>
        /// Produces indented JSON from ToJObject and keeps null values, so a null MeshingSettings
        /// still appears as an explicit null.
        /// </summary>
        public override string ToString()
        {
            return ElviDex.Newtonsoft.Json.JsonConvert.SerializeObject(ToJObject(),
                ElviDex.Newtonsoft.Json.Formatting.Indented,
                new ElviDex.Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Include });
        }

        /// <summary>
        /// Sets the folder that texture names are resolved against. Passing null or an empty string
        /// turns resolution off again.
        /// </summary>
        public void ApplyDefaultPath(string defaultPath)
        {
            TextureFilePath = defaultPath;
        }
    }
}
