using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Material;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating specifics for GlTFv1 materials: an <see cref="IMaterial"/> written as a glTF 1.0 material
  /// (KHR_materials_common, colours only: the glTF 1.0 asset lists no textures) or as a glTF 2.0 metallic-roughness material
  /// with its textures.
  /// </summary>
  internal class GltfV1Material : GltfV1Base, IGltfV1Material
  {
    /// <summary>The glTF 1.0 extension the material is written with</summary>
    public const string MaterialsCommonExtension = "KHR_materials_common";

    private readonly Dictionary<TextureType, IGltfV1Texture> _textures = new Dictionary<TextureType, IGltfV1Texture>();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="material">See <see cref="IGltfV1Material.Material" /></param>
    /// <param name="gltfTextureMap">The glTF textures created for the textures of the material, or null</param>
    public GltfV1Material(IMaterial material, Dictionary<ITexture, IGltfV1Texture> gltfTextureMap)
    {
      Id = new GltfV1PropertyId(defaultId: "material");
      Material = material;
      if (gltfTextureMap != null)
      {
        foreach (TextureType type in new[] { TextureType.Color, TextureType.Metalness, TextureType.Roughness, TextureType.Normal, TextureType.Emissive })
        {
          var texture = material.GetTexture(type);
          if (texture != null && gltfTextureMap.TryGetValue(texture, out var gltfTexture))
            _textures[type] = gltfTexture;
        }
      }
    }

    /// <inheritdoc />
    public IMaterial Material { get; private set; }

    /// <inheritdoc />
    public IGltfPropertyId Id { get; private set; }

    /// <inheritdoc />
    public bool HasTexture(TextureType textureType) => _textures.ContainsKey(textureType);

    /// <inheritdoc />
    public IGltfV1Texture GetTexture(TextureType textureType) => HasTexture(textureType) ? _textures[textureType] : null;

    /// <summary>
    /// glTF 2.0 keeps metalness and roughness in one texture: the metalness texture, else the roughness texture
    /// </summary>
    private IGltfV1Texture MetallicRoughnessTexture => GetTexture(TextureType.Metalness) ?? GetTexture(TextureType.Roughness);

    /// <summary>
    /// The textures the glTF 2.0 material refers to
    /// </summary>
    public IEnumerable<IGltfV1Texture> Textures =>
      new[] { GetTexture(TextureType.Color), MetallicRoughnessTexture, GetTexture(TextureType.Normal), GetTexture(TextureType.Emissive) }
        .Where(t => t != null).Distinct().ToList();

    /// <summary>
    /// Materials are told apart by instance: the asset numbers each one it lists
    /// </summary>
    public bool Equals(IGltfV1Material other) => ReferenceEquals(this, other);

    /// <summary>
    /// Opacity of the material: the alpha of its colour and its transparency
    /// </summary>
    private double Opacity => Material.Color.A / 255.0 * (1.0 - Material.Transparency);

    /// <inheritdoc />
    public JObject ToJObject(IGltfBuilderOptions options)
    {
      var serializer = new ElviDex.Newtonsoft.Json.JsonSerializer()
      {
        NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Ignore
      };
      var opacity = Opacity;

      if (options.UseGlTFv1)
      {
        var phong = Material.IsPhongMaterial;
        var values = new Dictionary<string, object>
        {
          { "ambient", Rgba(phong ? Material.PhongAmbient : Color.Black) },
          { "diffuse", Rgba(phong ? Material.PhongDiffuse : Material.Color) },
          { "emission", Rgba(phong ? Material.PhongEmission : Material.Emissive) },
          { "transparency", opacity }
        };
        if (phong)
        {
          values.Add("specular", Rgba(Material.PhongSpecular));
          values.Add("shininess", Material.PhongShininess);
        }
        return JObject.FromObject(new
        {
          name = Material.Name,
          extensions = new Dictionary<string, object>
          {
            {
              MaterialsCommonExtension, new
              {
                technique = phong ? "PHONG" : "LAMBERT",
                doubleSided = Material.DoubleSided,
                transparent = opacity < 1.0,
                values
              }
            }
          }
        }, serializer);
      }

      // an opaque material that is not fully opaque is blended, else its transparency would be lost
      var alphaMode = Material.AlphaMode == MaterialAlphaMode.OPAQUE && opacity < 1.0 ? MaterialAlphaMode.BLEND : Material.AlphaMode;
      return JObject.FromObject(new
      {
        name = Material.Name,
        pbrMetallicRoughness = new
        {
          baseColorFactor = new[] { Linear(Material.Color.R), Linear(Material.Color.G), Linear(Material.Color.B), opacity },
          baseColorTexture = TextureInfo(GetTexture(TextureType.Color), options),
          metallicFactor = Material.Metalness,
          roughnessFactor = Material.Roughness,
          metallicRoughnessTexture = TextureInfo(MetallicRoughnessTexture, options)
        },
        normalTexture = TextureInfo(GetTexture(TextureType.Normal), options),
        emissiveTexture = TextureInfo(GetTexture(TextureType.Emissive), options),
        emissiveFactor = new[] { Linear(Material.Emissive.R), Linear(Material.Emissive.G), Linear(Material.Emissive.B) },
        alphaMode = Enum.GetName(typeof(MaterialAlphaMode), alphaMode),
        alphaCutoff = alphaMode == MaterialAlphaMode.MASK ? Material.AlphaCutoff : (double?)null,
        doubleSided = Material.DoubleSided
      }, serializer);
    }

    private static object TextureInfo(IGltfV1Texture texture, IGltfBuilderOptions options)
    {
      return texture == null ? null : new { index = texture.Id.VersionSpecificRepresentation(options) };
    }

    private static double[] Rgba(Color color)
    {
      return new[] { color.R / 255.0, color.G / 255.0, color.B / 255.0, color.A / 255.0 };
    }

    /// <summary>
    /// glTF 2.0 colour factors are linear; the material's colours are sRGB
    /// </summary>
    private static double Linear(byte component)
    {
      var c = component / 255.0;
      return c <= 0.04045 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
    }
  }
}
