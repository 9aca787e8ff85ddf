/*
 * Turns a material description into a Rhino DisplayMaterial, picking one of three paths: copy a
 * Rhino display material the material already carries, build one from metallic-roughness values
 * (version V2), or build one from the older Phong-style values. Each texture is first turned into
 * a local file in the temp folder, either downloaded over HTTP(S) or saved from an in-memory
 * bitmap. The file is named from an MD5 hash of the URL or from the texture id, so later calls
 * find and reuse it. When glTF 2 simulation is on, the base color is baked into a copy of the
 * color map, and a grayscale transparency map is built from its alpha channel; both are stored
 * beside the source file. Problems are gathered as (level, text) tuples, passed down through the
 * helpers and handed back through an out parameter. ClearTextureCache removes every temp file that
 * shares the naming prefix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using Rhino.Display;
using ElviDex.Common.Assets;
using ElviDex.Common.Imaging;
using ElviDex.Common.Threading;
using ElviDex.Public.InstanceInfo;
using ElviDex.Public.Material;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Rhino.Material
{
  public class SdToRhMaterialConverterSingleton : ISdToRhMaterialConverter
  {
    /// <summary>
    /// Severity values stored as the int of each message tuple; an error (20) ranks above a warning
    /// (10).
    /// </summary>
    private int _error = 20;
    private int _warning = 10;

    /// <summary>
    /// InstanceInfoPublic may be null, which only turns off image downloads through DownloadImages.
    /// HashingUtilities names the downloaded files, AssetUtilities guesses and classifies content
    /// types, and AsyncHelper runs the download synchronously.
    /// </summary>
    public SdToRhMaterialConverterSingleton(IHashingUtilities hashingUtilities, IAssetUtilities assetUtilities, IInstanceInfoPublic instanceInfoPublic, IAsyncHelper asyncHelper)
    {
      HashingUtilities = hashingUtilities;
      AssetUtilities = assetUtilities;
      InstanceInfoPublic = instanceInfoPublic;
      AsyncHelper = asyncHelper;
    }

    private IHashingUtilities HashingUtilities { get; set; }
    private IAssetUtilities AssetUtilities { get; set; }
    private IInstanceInfoPublic InstanceInfoPublic { get; set; }
    private IAsyncHelper AsyncHelper { get; set; }

    /// <summary>
    /// When false, URL textures resolve to an empty string, which callers take as "no texture" and
    /// add no message for.
    /// </summary>
    private bool DownloadImages => (InstanceInfoPublic != null && !InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode);

    /// <summary>
    /// Every message in this class goes through here, so all entries have the same (level, text)
    /// shape.
    /// </summary>
    private void AddRuntimeMessage(IList<Tuple<int, string>> messages, int level, string message)
    {
      messages.Add(new Tuple<int, string>(level, message));
    }

    /// <summary>
    /// Convert ElviDex Material to Rhino DisplayMaterial
    /// </summary>
    /// <returns>Display Material or NULL</returns>
    public DisplayMaterial DisplayMaterialFromElviDexMaterial(IMaterial mat, bool simulateGltf2)
    {
      // Same conversion, with the collected messages thrown away.
      return DisplayMaterialFromElviDexMaterial(mat, simulateGltf2, out _);
    }

    /// <summary>
    /// Builds a grayscale map (white opaque, black transparent) from the alpha channel of the color
    /// map. It returns null unless AlphaMode is BLEND or MASK, or forceBlendMode is true. The file
    /// name holds every input that affects the pixels, so changed material values make a new file
    /// and identical values reuse the one already on disk.
    /// </summary>
    private string GetTransparencyMapFromAlphaChannel(string colorMapFile, IMaterial mat, bool forceBlendMode = false)
    {
      if (forceBlendMode || mat.AlphaMode == MaterialAlphaMode.BLEND)
      {
        // we want a transparency texture that scales colors with alpha
        string transparencyMapFile = String.Format("{0}_T_{1}_{2}_{3}{4}",
          // Path without extension
          Path.Combine(Path.GetDirectoryName(colorMapFile), Path.GetFileNameWithoutExtension(colorMapFile)),
          mat.AlphaMode, mat.Transparency, mat.Color.A,
          // File extension
          Path.GetExtension(colorMapFile));

        // Check if file exists already
        if (File.Exists(transparencyMapFile)) return transparencyMapFile;

        // Every pixel is overwritten with an opaque gray whose level encodes the scaled alpha; the
        // color channels of the source are not used.
        using (DirectBitmap dbm = new DirectBitmap(new Bitmap(colorMapFile)))
        {
          for (int x = 0; x < dbm.Width; x++)
          {
            for (int y = 0; y < dbm.Height; y++)
            {
              var c = dbm.GetPixel(x, y);
              // V2 scales pixel alpha by the material alpha, other versions by 1 - Transparency.
              // Example: V2, Color.A 128, pixel alpha 200 gives 128/255*200 ≈ 100.4, rounded to
              // 100; legacy Transparency 0.25 with pixel alpha 200 gives 150.
              int newValue = (int)Math.Round((mat.Version == MaterialVersion.V2) ? (mat.Color.A / 255.0 * c.A) : ((1.0 - mat.Transparency) * c.A));
              dbm.SetPixel(x, y, Color.FromArgb(newValue, newValue, newValue));
            }
          }
          dbm.Bitmap.Save(transparencyMapFile);
        }
        return transparencyMapFile;
      }
      else if (mat.AlphaMode == MaterialAlphaMode.MASK)
      {
        // we want a transparency texture that is either fully opaque or fully transparent, based on the pixel's alpha value.
        string transparencyMapFile = String.Format("{0}_T_{1}_{2}_{3}_{4}{5}",
          // Path without extension
          Path.Combine(Path.GetDirectoryName(colorMapFile), Path.GetFileNameWithoutExtension(colorMapFile)),
          mat.AlphaMode, mat.AlphaCutoff, mat.Transparency, mat.Color.A,
          // File extension
          Path.GetExtension(colorMapFile));

        // Check if file exists already
        if (File.Exists(transparencyMapFile)) return transparencyMapFile;

        using (DirectBitmap dbm = new DirectBitmap(new Bitmap(colorMapFile)))
        {
          for (int x = 0; x < dbm.Width; x++)
          {
            for (int y = 0; y < dbm.Height; y++)
            {
              var c = dbm.GetPixel(x, y);
              // Same scaling as the blend case, then a hard threshold at 255*AlphaCutoff. With
              // cutoff 0.5 the threshold is 127.5, so 128 becomes white and 127 black; a value
              // equal to the threshold counts as white.
              int newValue = (((mat.Version == MaterialVersion.V2) ? (mat.Color.A / 255.0 * c.A) : ((1.0 - mat.Transparency) * c.A)) >= 255.0 * mat.AlphaCutoff) ? 255 : 0;
              dbm.SetPixel(x, y, Color.FromArgb(newValue, newValue, newValue));
            }
          }
          dbm.Bitmap.Save(transparencyMapFile);
        }
        return transparencyMapFile;
      }
      else
      {
        // Null tells callers that no transparency map applies, so the material-wide transparency
        // set earlier stays as it is.
        return null;
      }
    }

    /// <summary>
    /// Multiplies each channel of the color map by the material color so the texture alone carries
    /// the tint. Example: material (255,128,0) and pixel (200,200,200) give (200,100,0), with the
    /// results truncated by the int cast. The output pixels are opaque, so the alpha is lost here.
    /// </summary>
    private string GetColorMapBaked(string colorMapFile, IMaterial mat)
    {
      // Baked color map file name
      string bakedColorMapFile = String.Format("{0}_C_{1}_{2}_{3}{4}",
        // Path without extension
        Path.Combine(Path.GetDirectoryName(colorMapFile), Path.GetFileNameWithoutExtension(colorMapFile)),
        mat.Color.R, mat.Color.G, mat.Color.B,
        // File extension
        Path.GetExtension(colorMapFile));

      // The name depends only on the source file and RGB, so an existing file is returned without
      // reading the source again.
      if (File.Exists(bakedColorMapFile)) return bakedColorMapFile;

      using (DirectBitmap dbm = new DirectBitmap(new Bitmap(colorMapFile)))
      {
        for (int x = 0; x < dbm.Width; x++)
        {
          for (int y = 0; y < dbm.Height; y++)
          {
            var c = mat.Color;
            var cc = dbm.GetPixel(x, y);
            dbm.SetPixel(x, y,
              Color.FromArgb(
                (int)(c.R / 255.0 * cc.R),
                (int)(c.G / 255.0 * cc.G),
                (int)(c.B / 255.0 * cc.B))
            );
          }
        }
        dbm.Bitmap.Save(bakedColorMapFile);
      }
      return bakedColorMapFile;
    }

    /// <summary>
    /// Convert ElviDex Material to Rhino DisplayMaterial with both front and back side properties
    /// </summary>
    /// <param name="mat">Material to convert</param>
    /// <param name="messages">Runtime messages</param>
    public DisplayMaterial DisplayMaterialFromElviDexMaterial(IMaterial mat, bool simulateGltf2, out IEnumerable<Tuple<int, string>> messages)
    {
      // Filled by this method and by the texture helpers; it is returned even when empty, so the
      // out value is never null.
      var msg = new List<Tuple<int, string>>();

      // Default material color... if PHONG material just use PHONG color
      DisplayMaterial rhinoDisplayMaterial = null;

      // The existing display material is copied, not changed, and its front properties are
      // mirrored to the back. simulateGltf2 has no effect on this branch.
      if (mat is IRhMaterial rhMaterial && rhMaterial.RhinoDisplayMaterial != null)
      {
        // If we have a material with an already existing RhinoDisplayMaterial, then we use it

        rhinoDisplayMaterial = new DisplayMaterial(rhMaterial.RhinoDisplayMaterial);
        // set back materials
        rhinoDisplayMaterial.BackDiffuse = rhinoDisplayMaterial.Diffuse;
        rhinoDisplayMaterial.BackEmission = rhinoDisplayMaterial.Emission;
        rhinoDisplayMaterial.BackShine = rhinoDisplayMaterial.Shine;
        rhinoDisplayMaterial.BackSpecular = rhinoDisplayMaterial.Specular;
        rhinoDisplayMaterial.BackTransparency = rhinoDisplayMaterial.Transparency;
      }
      else if (mat.Version == MaterialVersion.V2)
      {
        // Here we create a new Rhino material based on the metallic-roughness workflow, which is PBR
        // (see https://allegorithmic.com/system/files/software/download/build/PBR_Guide_Vol.1.pdf for details)

        // We cannot simulate the following features of this workflow, as they don't exist in Rhino materials:
        // - Difference between dielectrics and metals (diffuse term for reflectance of metals should be 0.0)
        //   In our implementation, we use metalness as the amount of mix between diffuse color and specular result
        // - Specular reflectance for dielectrics is equal to 0.04 for all, and is equal the diffuse color for metals (again, we simulate metals)
        // - We ignore albedo and IOR, they should be only used for debugging purposes

        rhinoDisplayMaterial = new DisplayMaterial();

        // Color
        rhinoDisplayMaterial.Diffuse = mat.Color;
        // Every property set in this branch is written to both sides, so front and back render the
        // same.
        rhinoDisplayMaterial.BackDiffuse = mat.Color;

        // SPECULAR (no real equivalent in PBR. we simulate metallic, using metallic value for all its components)
        double m = mat.Metalness;
        // Metalness maps to a gray specular color; 0.5 gives (int)127.5 = 127 per channel.
        // Metalness is expected within 0..1, because FromArgb throws on a component outside
        // 0..255.
        rhinoDisplayMaterial.Specular = Color.FromArgb((int)(m * 255), (int)(m * 255), (int)(m * 255));
        rhinoDisplayMaterial.BackSpecular = rhinoDisplayMaterial.Specular;
        // Glossiness
        rhinoDisplayMaterial.Shine = mat.Metalness;
        rhinoDisplayMaterial.BackShine = rhinoDisplayMaterial.Shine;
        // In simulation mode transparency comes from the color's alpha according to AlphaMode. Any
        // other mode leaves the transparency of a new DisplayMaterial untouched.
        if (simulateGltf2)
        {
          if (mat.AlphaMode == MaterialAlphaMode.BLEND)
          {
            // Example: alpha 191 gives 1 - 0.749 ≈ 0.251.
            rhinoDisplayMaterial.Transparency = 1 - mat.Color.A / 255.0;
            rhinoDisplayMaterial.BackTransparency = rhinoDisplayMaterial.Transparency;
          }
          else if (mat.AlphaMode == MaterialAlphaMode.MASK)
          {
            var v = mat.Color.A / 255.0;
            // Strict comparison: with cutoff 0.5, alpha 128 (0.502) is opaque and alpha 127
            // (0.498) fully transparent.
            rhinoDisplayMaterial.Transparency = (v > mat.AlphaCutoff) ? 0 : 1;
            rhinoDisplayMaterial.BackTransparency = rhinoDisplayMaterial.Transparency;
          }
        }
        else
        {
          // Transparency
          rhinoDisplayMaterial.Transparency = mat.Transparency;
          rhinoDisplayMaterial.BackTransparency = rhinoDisplayMaterial.Transparency;
        }

        // Color Map
        if (mat.HasTexture(TextureType.BASECOLOR))
        {
          string texType;
          // Returns null on failure (with a message already added), an empty string when the
          // download is skipped, or a file path. texType is "" unless a type was found, so the
          // EndsWith checks below fall through for the empty-string case.
          string localFile = GetTextureFileLocal(mat.GetTexture(TextureType.BASECOLOR), out texType, msg);

          // Check result
          if (localFile == null)
            AddRuntimeMessage(msg, _error, "Color texture is not valid");
          else if (texType.EndsWith("svg+xml", StringComparison.OrdinalIgnoreCase))
            AddRuntimeMessage(msg, _warning, "SVG textures can be displayed by ElviDex's viewer, but not in Rhino");
          else if (texType.EndsWith("gif", StringComparison.OrdinalIgnoreCase))
            AddRuntimeMessage(msg, _warning, "GIF textures can be displayed by ElviDex's viewer, but not in Rhino");
          else
          {
            // An empty path means the download was skipped, so no texture is set and no message is
            // added.
            if (localFile.Length > 0)
            {
              if (simulateGltf2)
              {
                // The color is baked into the texture, and Diffuse is set to white so the texture
                // is not tinted a second time.
                var bakedFile = GetColorMapBaked(localFile, mat);
                if (bakedFile != null)
                {
                  rhinoDisplayMaterial.Diffuse = Color.White;
                  rhinoDisplayMaterial.BackDiffuse = Color.White;
                  if (!rhinoDisplayMaterial.SetBitmapTexture(bakedFile, true))
                    AddRuntimeMessage(msg, _warning, "Setting color texture failed");
                  // The bool argument selects the front side; this copies the front texture onto
                  // the back.
                  rhinoDisplayMaterial.SetBitmapTexture(rhinoDisplayMaterial.GetBitmapTexture(true), false);
                }
                // Uses the original file rather than the baked one, because baking dropped the
                // alpha channel.
                localFile = GetTransparencyMapFromAlphaChannel(localFile, mat);
                if (localFile != null)
                {
                  // Material-wide transparency is reset to 0 so that only the map carries
                  // transparency.
                  rhinoDisplayMaterial.Transparency = 0;
                  rhinoDisplayMaterial.BackTransparency = rhinoDisplayMaterial.Transparency;
                  if (!rhinoDisplayMaterial.SetTransparencyTexture(localFile, true))
                    AddRuntimeMessage(msg, _warning, "Setting transparency texture failed");
                  rhinoDisplayMaterial.SetTransparencyTexture(rhinoDisplayMaterial.GetTransparencyTexture(true), false);
                }
              }
              else
              {
                // Without simulation the raw color map is used and Diffuse keeps mat.Color.
                if (!rhinoDisplayMaterial.SetBitmapTexture(localFile, true))
                  AddRuntimeMessage(msg, _warning, "Setting color texture failed");
                rhinoDisplayMaterial.SetBitmapTexture(rhinoDisplayMaterial.GetBitmapTexture(true), false);
              }
            }
          }
        }
      }
      else
      {
        // PHONG

        rhinoDisplayMaterial = new DisplayMaterial();
        // Specular Color
        if (mat.TypeFamily == 1)
        {
          // Silver specular color
          rhinoDisplayMaterial.Specular = Color.FromArgb(211, 211, 211);
        }
        else if (mat.TypeFamily == 2)
        {
          // Dark Grey specular color
          rhinoDisplayMaterial.Specular = Color.FromArgb(40, 40, 40);
        }
        else if (mat.TypeFamily == 3)
        {
          // Off White specular color
          rhinoDisplayMaterial.Specular = Color.FromArgb(205, 205, 205);
        }
        else if (mat.TypeFamily == 4)
        {
          // Silver specular color
          rhinoDisplayMaterial.Specular = Color.FromArgb(211, 211, 211);
        }
        else
        {
          // Grayscale metallic
          var m = mat.Metalness;
          // Same gray mapping from Metalness as in the V2 branch, used for any TypeFamily outside
          // 1 to 4.
          rhinoDisplayMaterial.Specular = Color.FromArgb((int)(m * 255), (int)(m * 255), (int)(m * 255));
        }
        rhinoDisplayMaterial.BackSpecular = rhinoDisplayMaterial.Specular;

        // Color
        rhinoDisplayMaterial.Diffuse = mat.Color;
        rhinoDisplayMaterial.BackDiffuse = mat.Color;
        // Specular Glossiness
        if (mat.TypeFamily == 1)
        {
          // Glossy Metal shininess
          rhinoDisplayMaterial.Shine = 0.0;
        }
        else if (mat.TypeFamily == 2)
        {
          // Less Glossy Plastic shininess
          rhinoDisplayMaterial.Shine = 0.1;
        }
        else if (mat.TypeFamily == 3)
        {
          // Glossy Glass shininess
          rhinoDisplayMaterial.Shine = 0.5;
        }
        else if (mat.TypeFamily == 4)
        {
          // Glossy Pearl shininess
          rhinoDisplayMaterial.Shine = 0.9;
        }
        else
        {
          // Shine falls back to Metalness for any TypeFamily outside 1 to 4.
          rhinoDisplayMaterial.Shine = mat.Metalness;
        }
        rhinoDisplayMaterial.BackShine = rhinoDisplayMaterial.Shine;
        // Transparency
        if (mat.TypeFamily == 4)
        {
          // 50% translucency.
          rhinoDisplayMaterial.Transparency = 0.5;
        }
        else
        {
          // For families other than 4, the material's own transparency is used.
          rhinoDisplayMaterial.Transparency = mat.Transparency;
        }
        rhinoDisplayMaterial.BackTransparency = rhinoDisplayMaterial.Transparency;

        // Color Map
        if (mat.HasTexture(TextureType.COLOR))
        {
          string contentType;
          // This branch reads the COLOR texture slot, while the V2 branch reads BASECOLOR.
          string localFile = GetTextureFileLocal(mat.GetTexture(TextureType.COLOR), out contentType, msg);

          // Check result
          if (localFile == null)
            AddRuntimeMessage(msg, _error, "Color texture is not valid");
          else if (contentType.EndsWith("svg+xml", StringComparison.OrdinalIgnoreCase))
            AddRuntimeMessage(msg, _warning, "SVG textures can be displayed by ElviDex's viewer, but not in Rhino");
          else if (contentType.EndsWith("gif", StringComparison.OrdinalIgnoreCase))
            AddRuntimeMessage(msg, _warning, "GIF textures can be displayed by ElviDex's viewer, but not in Rhino");
          else
          {
            if (localFile.Length > 0)
            {
              if (!rhinoDisplayMaterial.SetBitmapTexture(localFile, true))
                AddRuntimeMessage(msg, _warning, "Setting color texture failed");
              // Copies the front color texture to the back side.
              rhinoDisplayMaterial.SetBitmapTexture(rhinoDisplayMaterial.GetBitmapTexture(true), false);

              // Alpha Map in color map takes precedence over legacy transparency map
              if (simulateGltf2 && mat.Transparency > 0)
              {
                // Forced blend mode uses the blend formula whatever AlphaMode is. This branch is
                // never V2, so the gray level is (1 - Transparency) * alpha: Transparency 0.4 and
                // pixel alpha 255 give 153.
                var transparencyMap = GetTransparencyMapFromAlphaChannel(localFile, mat, true);
                if (transparencyMap != null)
                {
                  rhinoDisplayMaterial.Transparency = 0;
                  rhinoDisplayMaterial.BackTransparency = rhinoDisplayMaterial.Transparency;
                  if (!rhinoDisplayMaterial.SetTransparencyTexture(transparencyMap, true))
                    AddRuntimeMessage(msg, _warning, "Setting transparency texture failed");
                  // The back side gets the same file path directly instead of the front texture
                  // object.
                  rhinoDisplayMaterial.SetTransparencyTexture(transparencyMap, false);
                }
              }
            }
          }
        }

        // Bump Map
        if (!simulateGltf2 && mat.HasTexture(TextureType.BUMP))
        {
          string contentType;
          string localFile = GetTextureFileLocal(mat.GetTexture(TextureType.BUMP), out contentType, msg);

          // Check result
          if (localFile == null)
            AddRuntimeMessage(msg, _error, "Bump texture is not valid");
          else if (contentType.EndsWith("svg+xml", StringComparison.OrdinalIgnoreCase))
            AddRuntimeMessage(msg, _warning, "SVG textures can be displayed by ElviDex's viewer, but not in Rhino");
          else if (contentType.EndsWith("gif", StringComparison.OrdinalIgnoreCase))
            AddRuntimeMessage(msg, _warning, "GIF textures can be displayed by ElviDex's viewer, but not in Rhino");
          else
          {
            if (localFile.Length > 0)
            {
              if (!rhinoDisplayMaterial.SetBumpTexture(localFile, true))
                AddRuntimeMessage(msg, _warning, "Setting bump texture failed");

              // Note: In Rhino, a Bump Map is not cleared when setting a Texture Map
              // Additionally, we need to reset the actual data with the using useActualData flag
              rhinoDisplayMaterial.SetBumpTexture(rhinoDisplayMaterial.GetBumpTexture(true), false);
            }
          }
        }

        // Transparency Map
        if (!simulateGltf2 && mat.HasTexture(TextureType.TRANSPARENCY))
        {
          string contentType;
          string localFile = GetTextureFileLocal(mat.GetTexture(TextureType.TRANSPARENCY), out contentType, msg);

          // Check result
          if (localFile == null)
            AddRuntimeMessage(msg, _error, "Transparency texture is not valid");
          else if (contentType.EndsWith("svg+xml", StringComparison.OrdinalIgnoreCase))
            AddRuntimeMessage(msg, _warning, "SVG textures can be displayed by ElviDex's viewer, but not in Rhino");
          else if (contentType.EndsWith("gif", StringComparison.OrdinalIgnoreCase))
            AddRuntimeMessage(msg, _warning, "GIF textures can be displayed by ElviDex's viewer, but not in Rhino");
          else
          {
            if (localFile.Length > 0)
            {
              if (!rhinoDisplayMaterial.SetTransparencyTexture(localFile, true))
                AddRuntimeMessage(msg, _warning, "Setting transparency texture failed");
              // Copies the front transparency texture to the back side.
              rhinoDisplayMaterial.SetTransparencyTexture(rhinoDisplayMaterial.GetTransparencyTexture(true), false);
            }
          }
        }
      }

      messages = msg;
      return rhinoDisplayMaterial;
    }

    /// <summary>
    /// A valid URI takes priority over an in-memory bitmap. Null for neither leads the caller to
    /// add a "not valid" error.
    /// </summary>
    private string GetTextureFileLocal(ITexture texture, out string content_type, List<Tuple<int, string>> msg)
    {
      content_type = "";

      if (texture.HasValidUri)
        return GetTextureFileLocalFromUrl(texture.Uri, out content_type, msg);
      else if (texture.HasValidBitmap)
        return GetTextureFileLocalFromBitmap(texture.Bitmap, texture.Id, out content_type, msg);
      else
        return null;
    }

    private static string Version_;
    public static string Version
    {
      get
      {
        // Read once from the assembly's informational version attribute and kept in a static
        // field; it is used in the download User-Agent.
        Version_ ??= Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
        return Version_;
      }
    }

    /// <summary>
    /// Returns "" when downloads are off or uri is null, null with an error message on any
    /// rejection or failure, and otherwise the path of the local file.
    /// </summary>
    private string GetTextureFileLocalFromUrl(Uri uri, out string content_type, IList<Tuple<int, string>> msg)
    {
      content_type = "";
      // Check if images should be downloaded
      if (!DownloadImages || uri == null) return "";
      
      // Check URL string
      if (!(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
      {
        AddRuntimeMessage(msg, _error, "Not a valid http or https URL");
        return null;
      }
      else if (uri.Scheme == Uri.UriSchemeHttp)
      {
        AddRuntimeMessage(msg, _warning, "We recommend using https URLs");
      }

      // Get relative URL
      string relativePath = uri.AbsolutePath;

      // Get file name from URL
      string fileName = relativePath.Substring(relativePath.LastIndexOf("/") + 1);

      // Check empty URL
      if (fileName.Length <= 0)
      {
        AddRuntimeMessage(msg, _error, "Not a valid URL (relative path)");
        return null;
      }

      // Check invalid chars in URL
      char[] invalidChars = Path.GetInvalidFileNameChars();
      if (fileName.IndexOfAny(invalidChars) >= 0)
      {
        AddRuntimeMessage(msg, _error, "Not a valid URL (invalid chars in relative path)");
        return null;
      }

      // Create local file path
      string localFilename = Path.GetTempPath() + "ElviDexTexture_" + HashingUtilities.CalculateMD5Hash(uri.ToString());
      int lastDot = fileName.LastIndexOf(".");
      if (lastDot >= 0)
      {
        string ext = fileName.Substring(lastDot + 1);
        if (ext.Length > 0)
          localFilename = localFilename + "." + ext;
      }
      // The guess comes from the extension of the local name, with "unknown" as the given default.
      var guessedContentType = AssetUtilities.ContentTypeFromFileName(localFilename, "unknown");

      // Check if file exists
      if (File.Exists(localFilename))
      {
        content_type = guessedContentType;
        // Check image size
        try
        {
          CheckImageSize(localFilename, msg);
        }
        catch
        {
          // ignored
        }

        return localFilename;
      }

      // Download Content
      HttpClient hc = new HttpClient();
      try
      {
        // Set User Agent header
        hc.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("ElviDex", Version));

        string _content_type = null;
        // Blocks until the download finishes. A non-success status throws an exception whose
        // message holds the status code and reason.
        AsyncHelper.RunSync(async () =>
          {
            using (HttpResponseMessage response = await hc.GetAsync(uri))
            {
              if (response.IsSuccessStatusCode)
              {
                // File
                Stream streamToReadFrom = await response.Content.ReadAsStreamAsync();

                using (FileStream fs = File.Create(localFilename))
                {
                  streamToReadFrom.Seek(0, SeekOrigin.Begin);
                  streamToReadFrom.CopyTo(fs);
                }

                // MediaType drops parameters such as charset; it is null when the response has no
                // Content-Type header.
                _content_type = response.Content.Headers.ContentType?.MediaType;
              }
              else
              {
                throw new Exception($"Texture image download failed, status code {response.StatusCode}: " +
                                    response.ReasonPhrase);
              }
            }
          }
        );

        // check image type from content type header first
        content_type = _content_type;

        // A missing header or a generic binary type falls back to the extension-based guess, with
        // a warning.
        if (string.IsNullOrEmpty(content_type) || AssetUtilities.IsBinaryContentType(content_type))
        {
          // use guessed file type in this case
          content_type = guessedContentType;
          if (!string.IsNullOrEmpty(content_type))
            AddRuntimeMessage(msg, _warning,
              "No Content-Type was specified, guessing " + content_type + " from URL.");
        }

        if (string.IsNullOrEmpty(content_type))
        {
          AddRuntimeMessage(msg, _error, "No Content-Type was specified, guessing failed.");
          // Rejected downloads are deleted because the cache path above returns an existing file
          // without checking its type.
          File.Delete(localFilename);
          return null;
        }

        // Check showflow supported image types
        if (!content_type.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
        {
          AddRuntimeMessage(msg, _error, "Unsupported Content-Type: " + content_type);
          AddRuntimeMessage(msg, _error, "Use image/jpeg, image/png, image/bmp, image/gif, or image/svg+xml instead");
          File.Delete(localFilename);
          return null;
        }

        // Accepts only subtypes ending in jpeg, png, gif, bmp or svg+xml, so image/png passes and
        // image/webp fails.
        if (!(content_type.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase)
           || content_type.EndsWith("png", StringComparison.OrdinalIgnoreCase)
           || content_type.EndsWith("gif", StringComparison.OrdinalIgnoreCase)
           || content_type.EndsWith("bmp", StringComparison.OrdinalIgnoreCase)
           || content_type.EndsWith("svg+xml", StringComparison.OrdinalIgnoreCase)))
        {
          AddRuntimeMessage(msg, _error, "Unsupported Content-Type: " + content_type);
          AddRuntimeMessage(msg, _error, "Use image/jpeg, image/png, image/bmp, image/gif, or image/svg+xml instead");
          File.Delete(localFilename);
          return null;
        }

        // SVG is skipped because it cannot be loaded as a Bitmap; size problems here only produce
        // warnings.
        if (!content_type.EndsWith("svg+xml", StringComparison.OrdinalIgnoreCase))
        {
          CheckImageSize(localFilename, msg);
        }
      }
      catch (Exception e)
      {
        // Any failure during download or checks becomes an error message, and a partial file is
        // removed so a later call cannot reuse it from the cache.
        AddRuntimeMessage(msg, _error, e.Message);
        if (File.Exists(localFilename))
          File.Delete(localFilename);
        return null;
      }
      finally
      {
        hc.Dispose();
      }

      return localFilename;
    }

    /// <summary>
    /// Saves the bitmap as PNG named by texture id; an existing file with that id is returned
    /// without saving again. content_type is "image/png" even when saving fails.
    /// </summary>
    private string GetTextureFileLocalFromBitmap(Bitmap bitmap, string textureId, out string content_type, List<Tuple<int, string>> msg)
    {
      content_type = "image/png";
      string localFilename = Path.GetTempPath() + "ElviDexTexture_" + textureId + ".png";

      // Check if file exists
      if (File.Exists(localFilename))
      {
        return localFilename;
      }

      // Save bitmap
      try
      {
        bitmap.Save(localFilename, System.Drawing.Imaging.ImageFormat.Png);
      }
      catch (Exception e)
      {
        AddRuntimeMessage(msg, _error, "Saving of texture image failed: " + e.Message);
        return null;
      }

      return localFilename;
    }

    /// <returns>True if image passes all original checks</returns>
    private bool CheckImageSize(string localFilename, IList<Tuple<int, string>> msg)
    {
      // Returns false if the image is not square or its width is not a power of two; each problem
      // adds its own warning. Example: 512x256 gives only the square warning, and 300x300 only the
      // power-of-two warning.
      var result = true;
      using (Bitmap file = new Bitmap(localFilename))
      {
        if (file.Width != file.Height)
        {
          AddRuntimeMessage(msg, _warning, "Image size is not square, it will be scaled.");
          result = false;
        }

        if (!IsPowerOfTwo(file.Width))
        {
          AddRuntimeMessage(msg, _warning, "Image size is not a power of 2, it will be scaled for optimum viewer performance.");
          result = false;
        }
      }

      return result;
    }

    /// <summary>
    /// Check if unsigned integer is a power of 2
    /// </summary>
    private bool IsPowerOfTwo(int x)
    {
      // A power of two has a single set bit, so clearing its lowest bit gives zero: 64 & 63 = 0,
      // but 96 & 95 = 64. Zero is excluded explicitly.
      return (x != 0) && ((x & (x - 1)) == 0);
    }

    /// <summary>
    /// Clear all temporary files the Singleton has created
    /// </summary>
    public void ClearTextureCache()
    {
      // Baked and transparency maps keep the source file's name as their start, so they match this
      // pattern and are deleted too.
      foreach (string fileName in Directory.GetFiles(Path.GetTempPath(), "ElviDexTexture_*"))
        File.Delete(fileName);
    }
  }
}
