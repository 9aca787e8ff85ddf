/*
 * Converts indexed materials into glTF v1 materials and images into glTF v1 textures through the
 * injected component factory, storing results in a caller-held cache. Textures of a material are
 * converted before the material, so the factory receives a texture dictionary that already holds
 * them. Entries already in the cache are skipped, so one cache can be reused across calls.
 */
using ElviDex.Public.Material;
using System.Collections.Generic;
using System.Drawing;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating functionality to deal with GlTF v1 Materials.
  /// </summary>
  public class GltfV1MaterialUtilitiesCache : IGltfV1MaterialUtilitiesCache
  {
    /// <inheritdoc />
    public Dictionary<int, IGltfV1Material> GltfMaterials { get; } = new Dictionary<int, IGltfV1Material>();
    /// <inheritdoc />
    public Dictionary<ITexture, IGltfV1Texture> GltfTextures { get; } = new Dictionary<ITexture, IGltfV1Texture>();
  }

  /// <summary>
  /// Class encapsulating functionality to deal with GlTF v1 Materials.
  /// </summary>
  public class GltfV1MaterialUtilitiesSingleton : IGltfV1MaterialUtilities
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public GltfV1MaterialUtilitiesSingleton(IGltfV1ComponentFactory componentFactory)
    {
      ComponentFactory = componentFactory;
    }

    /// <summary>The component factory we're using to handle glTF Materials.</summary>
    private IGltfV1ComponentFactory ComponentFactory { get; set; }

    /// <inheritdoc/>
    public void CreateGltfV1Materials(Dictionary<int, IMaterial> materials, IGltfV1MaterialUtilitiesCache cache)
    {
      foreach (var kvp in materials)
      {
        int materialIndex = kvp.Key;
        IMaterial material = kvp.Value;
        // Skipping indices already cached keeps Dictionary.Add from throwing on a repeated call
        // with the same cache.
        if (!cache.GltfMaterials.ContainsKey(kvp.Key))
        {
          // The HashSet drops duplicate texture entries before conversion.
          var textures = new HashSet<ITexture>(material.Textures);
          // Must run before the material is built, since the material factory call reads
          // cache.GltfTextures.
          CreateGltfV1Textures(textures, cache);
          cache.GltfMaterials.Add(materialIndex, ComponentFactory.GltfV1Material(material, cache.GltfTextures));
        }
      }
    }

    /// <inheritdoc/>
    public void CreateGltfV1Textures(HashSet<ITexture> textures, IGltfV1MaterialUtilitiesCache cache)
    {
      foreach (var tex in textures)
      {
        if (!cache.GltfTextures.ContainsKey(tex))
        {
          // A valid URI wins over a bitmap; a texture with neither is never cached, so the
          // material factory will not find it.
          if (tex.HasValidUri)
          {
            IGltfV1Image image = ComponentFactory.GltfV1Image(tex.Uri.OriginalString);
            IGltfV1Texture gltfTexture = ComponentFactory.GltfV1Texture(image);
            cache.GltfTextures.Add(tex, gltfTexture);
          }
          else if (tex.HasValidBitmap)
          {
            Bitmap image = tex.Bitmap;
            IGltfV1Image gltfImage = ComponentFactory.GltfV1Image(image, "image/png");
            IGltfV1Texture gltfTexture = ComponentFactory.GltfV1Texture(gltfImage);
            cache.GltfTextures.Add(tex, gltfTexture);
          }
        }
      }
    }

    /// <inheritdoc/>
    public IGltfV1MaterialUtilitiesCache CreateEmptyCache()
    {
      // Each call returns a separate cache with empty dictionaries, sharing nothing with earlier
      // caches.
      return new GltfV1MaterialUtilitiesCache();
    }
  }
}
