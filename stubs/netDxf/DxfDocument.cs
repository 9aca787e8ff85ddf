// Stand-in for netDxf: DxfDocument, a drawing's entities (with their layers), loaded from ASCII DXF text.
using System.Text;
using netDxf.Entities;

namespace netDxf
{
  public class DxfDocument
  {
    readonly List<EntityObject> entities = new List<EntityObject>();

    public IEnumerable<Point> Points => entities.OfType<Point>();
    public IEnumerable<Line> Lines => entities.OfType<Line>();
    public IEnumerable<Polyline> Polylines => entities.OfType<Polyline>();
    public IEnumerable<LwPolyline> LwPolylines => entities.OfType<LwPolyline>();
    public IEnumerable<Arc> Arcs => entities.OfType<Arc>();
    public IEnumerable<Circle> Circles => entities.OfType<Circle>();
    public IEnumerable<Spline> Splines => entities.OfType<Spline>();
    public IEnumerable<Mesh> Meshes => entities.OfType<Mesh>();
    public IEnumerable<PolyfaceMesh> PolyfaceMeshes => entities.OfType<PolyfaceMesh>();
    public IEnumerable<Face3d> Faces3d => entities.OfType<Face3d>();

    public void AddEntity( EntityObject entity )
    {
      entities.Add( entity ?? throw new ArgumentNullException( nameof( entity ) ) );
    }

    /// <summary>
    /// Reads a DXF document from its text (UTF-8 or ASCII); null if the stream holds no DXF text. A DXF whose group
    /// codes or numbers can't be read throws a FormatException. The stream stays open.
    /// </summary>
    public static DxfDocument Load( Stream stream )
    {
      using ( var reader = new StreamReader( stream, Encoding.UTF8, true, 4096, true ) )
        return DxfReader.Read( reader );
    }
  }
}
