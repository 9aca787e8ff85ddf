// Stand-in for RhinoCommon's display (Rhino.Display) and render materials (Rhino.Render): there is no viewport, so
// drawing calls draw nothing; views map world points to a plain top view; display and render materials are data.
using System.Drawing;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
  public enum PointStyle { RoundSimple = 4, RoundTriangle = 18 }

  public class RhinoView
  {
    internal RhinoView(string name) { ActiveViewport = new RhinoViewport(name); MainViewport = ActiveViewport; }
    public RhinoViewport ActiveViewport { get; }
    public RhinoViewport MainViewport { get; }
    /// <summary>
    /// Redraw does nothing in this stub; in Rhino it repaints the view.
    /// </summary>
    public void Redraw() { }
  }

  public class RhinoViewport
  {
    internal RhinoViewport(string name) { Name = name; }
    public string Name { get; set; }
    /// <summary>A top view at 100 pixels per unit, y down.</summary>
    public Point2d WorldToClient(Point3d worldPoint) => new Point2d(100 * worldPoint.X, -100 * worldPoint.Y);
  }

  public class Text3d
  {
    public Text3d(string text) { Text = text; }
    public string Text { get; set; }
    public Plane TextPlane { get; set; } = Plane.WorldXY;
    public double Height { get; set; } = 1.0;
    /// <summary>The text's box in its plane, with glyphs taken as 0.6 of the height wide.</summary>
    public BoundingBox BoundingBox { get { var p = TextPlane; var w = 0.6 * Height * (Text ?? "").Length; return new BoundingBox(new[] { p.Origin, p.PointAt(w, 0), p.PointAt(w, Height), p.PointAt(0, Height) }); } }
  }

  /// <summary>A display pipeline with nothing to draw on: every Draw* call is accepted and ignored; model transforms stack.</summary>
  public class DisplayPipeline
  {
    readonly Stack<Transform> m_transforms = new Stack<Transform>();
    public Transform ModelTransform => m_transforms.Count == 0 ? Transform.Identity : m_transforms.Peek();
    public void PushModelTransform(Transform xform) => m_transforms.Push(ModelTransform * xform);
    public void PopModelTransform() { if (m_transforms.Count > 0) m_transforms.Pop(); }
    public void Draw3dText(Text3d text, Color color) { }
    public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, int radius, Color color) { }
    public void DrawPolyline(IEnumerable<Point3d> polyline, Color color) { }
    public void DrawCurve(Curve curve, Color color, int thickness) { }
  }

  /// <summary>A shaded-display material: colours, transparency, shine and textures.</summary>
  public class DisplayMaterial
  {
    public DisplayMaterial() { }
    public DisplayMaterial(Color diffuse) { Diffuse = diffuse; }
    public DisplayMaterial(Color diffuse, double transparency) : this(diffuse) { Transparency = transparency; }
    public DisplayMaterial(Material material)
    {
      Diffuse = material.DiffuseColor; Specular = material.SpecularColor; Ambient = material.AmbientColor; Emission = material.EmissionColor;
      Shine = material.Shine / Material.MaxShine; Transparency = material.Transparency;
      foreach (var t in material.GetTextures()) m_textures[t.TextureType] = t;
    }
    /// <summary>
    /// This copy leaves out the textures and the back specular, emission, shine and transparency,
    /// which RhinoCommon's copy constructor carries over as well.
    /// </summary>
    public DisplayMaterial(DisplayMaterial other) : this() { if (other != null) { Diffuse = other.Diffuse; Specular = other.Specular; Ambient = other.Ambient; Emission = other.Emission; Shine = other.Shine; Transparency = other.Transparency; IsTwoSided = other.IsTwoSided; BackDiffuse = other.BackDiffuse; } }
    readonly Dictionary<TextureType, Texture> m_textures = new Dictionary<TextureType, Texture>();
    public Color Diffuse { get; set; } = Color.White;
    public Color Specular { get; set; } = Color.White;
    public Color Ambient { get; set; } = Color.Black;
    public Color Emission { get; set; } = Color.Black;
    public double Shine { get; set; }
    public double Transparency { get; set; }
    public bool IsTwoSided { get; set; }
    public Color BackDiffuse { get; set; } = Color.White;
    public Color BackSpecular { get; set; } = Color.White;
    public Color BackEmission { get; set; } = Color.Black;
    public double BackShine { get; set; }
    public double BackTransparency { get; set; }
    /// <summary>
    /// In these texture methods the front argument is ignored, so both sides share one texture of
    /// each type; in Rhino the front and back materials each have their own.
    /// </summary>
    public Texture GetBitmapTexture(bool front) => m_textures.TryGetValue(TextureType.Bitmap, out var t) ? t : null;
    public bool SetBitmapTexture(string filename, bool front) { m_textures[TextureType.Bitmap] = new Texture { FileName = filename, TextureType = TextureType.Bitmap }; return true; }
    public bool SetBitmapTexture(Texture texture, bool front) { m_textures[TextureType.Bitmap] = texture; return true; }
    public Texture GetTransparencyTexture(bool front) => m_textures.TryGetValue(TextureType.Transparency, out var t) ? t : null;
    public bool SetTransparencyTexture(Texture texture, bool front) { m_textures[TextureType.Transparency] = texture; return true; }
    public bool SetTransparencyTexture(string filename, bool front) => SetTransparencyTexture(new Texture { FileName = filename, TextureType = TextureType.Transparency }, front);
    public bool SetBumpTexture(string filename, bool front) => SetBumpTexture(new Texture { FileName = filename, TextureType = TextureType.Bump }, front);
    public Texture GetBumpTexture(bool front) => m_textures.TryGetValue(TextureType.Bump, out var t) ? t : null;
    public bool SetBumpTexture(Texture texture, bool front) { m_textures[TextureType.Bump] = texture; return true; }
  }
}

namespace Rhino.Render
{
  /// <summary>A render material as a wrapper of a plain Material.</summary>
  public class RenderMaterial
  {
    RenderMaterial(Material material) { Material = material; Id = Guid.NewGuid(); }
    internal Material Material { get; }
    public Guid Id { get; }
    public RhinoDoc DocumentAssoc { get; internal set; }
    public static RenderMaterial CreateBasicMaterial(Material material) => new RenderMaterial(material ?? new Material());
    public static RenderMaterial CreateBasicMaterial(Material material, RhinoDoc doc) => CreateBasicMaterial(material);
    internal static RenderMaterial FromMaterial(Material material, RhinoDoc doc) => material.RenderMaterialCache ??= new RenderMaterial(material) { DocumentAssoc = doc };
    public Material ToMaterial(RenderTexture.TextureGeneration tg) => Material;
  }

  /// <summary>A texture mapping; the planar one: a point's coordinates in the plane, each as a fraction of its interval.</summary>
  public class TextureMapping
  {
    Plane m_plane; Interval m_dx, m_dy;
    /// <summary>
    /// The dz interval is ignored here and the mapping gives only 2D coordinates; in RhinoCommon
    /// the planar mapping also uses dz.
    /// </summary>
    public static TextureMapping CreatePlaneMapping(Plane plane, Interval dx, Interval dy, Interval dz) => new TextureMapping { m_plane = plane, m_dx = dx, m_dy = dy };
    internal Point2f Map(Point3d point)
    {
      m_plane.RemapToPlaneSpace(point, out var local);
      return new Point2f(m_dx.NormalizedParameterAt(local.X), m_dy.NormalizedParameterAt(local.Y));
    }
  }

  public class RenderTexture
  {
    public enum TextureGeneration { Skip = 2 }
  }

  public class RenderMaterialTable : IEnumerable<RenderMaterial>
  {
    readonly List<RenderMaterial> m_items = new List<RenderMaterial>();
    readonly RhinoDoc m_doc;
    internal RenderMaterialTable(RhinoDoc doc) { m_doc = doc; }
    public bool Add(RenderMaterial c)
    {
      if (m_items.Contains(c)) return false;
      c.DocumentAssoc = m_doc; m_items.Add(c);
      if (m_doc.Materials.Find(c.Material.Id, true) < 0) m_doc.Materials.Add(c.Material);
      return true;
    }
    public IEnumerator<RenderMaterial> GetEnumerator() => m_items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
