namespace IxreNo
{
    using Rhino.Geometry;
    using ElviDex.Newtonsoft.Json.Linq;
    using System.Drawing;

    /// <summary>
    /// An interface that defines all the options that can be set for Rhino's
    /// "bake for export" functionality, which is used when converting a Rhino
    /// geometry to glTF.
    /// </summary>
    internal interface IBakeForExportOptions
    {
        string ShortName { get; }

        string Name { get; }

        /// <summary>
        /// The name of the layer, group or object defining the color.
        /// </summary>
        string ColorName { get; }

        /// <summary>
        /// The name of the layer, group or object defining the render material.
        /// </summary>
        string MaterialName { get; }

        /// <summary>
        /// The attribute the material is assigned to.
        /// </summary>
        string MaterialAttribute { get; }

        /// <summary>
        /// The resulting color.
        /// </summary>
        Color Color { get; }

        bool HasColor { get; }

        /// <summary>
        /// The metalness (0-1 range, default 1.0).
        /// </summary>
        double Metalness { get; }

        /// <summary>
        /// The roughness (0-1 range, default 1.0).
        /// </summary>
        double Roughness { get; }

        /// <summary>
        /// The opacity / transparency (0-1 range, default 1.0).
        /// </summary>
        double Transparency { get; }

        /// <summary>
        /// The path from which to find a model-based base texture.
        /// </summary>
        string BitmapTexture { get; }

        string GetBitmapTextureRelative(string basePath);

        /// <summary>
        /// The path from which to find a model-based metalness-roughness texture.
        /// </summary>
        string MetalnessRoughnessTexture { get; }

        string GetMetalnessRoughnessTextureRelative(string basePath);

        /// <summary>
        /// A flag indicating whether to ignore the Rhino object when exporting.
        /// </summary>
        bool Ignore { get; }

        /// <summary>
        /// A flag indicating whether to remove holes, important in Grasshopper, as
        /// there's always some triangles missing, e.g., due to render meshes with
        /// database on "Complete".
        /// </summary>
        bool RemoveHoles { get; }

        double TextureCoordinateScaleX { get; }

        double TextureCoordinateScaleY { get; }

        double TextureCoordinateScaleZ { get; }

        bool RandomizeTextureCoordinates { get; }

        bool TextureIsLandscape { get; }

        string MeshingSettings { get; }

        /// <summary>
        /// Apply a file path to the base texture and metalness-roughness
        /// texture, if they're not specified.
        /// </summary>
        /// <param name="defaultPath"></param>
        void ApplyDefaultPath(string defaultPath);

        JObject ToJObject();
    }
}
