// Stand-in for netDxf: the DXF entities the project converts (POINT, LINE, POLYLINE, LWPOLYLINE, ARC, CIRCLE, SPLINE,
// MESH, polyface POLYLINE, 3DFACE), as plain data in world coordinates (LwPolyline vertexes stay in their object
// coordinate system, with Elevation and Normal, as in the file).
using netDxf.Tables;

namespace netDxf.Entities
{
  public abstract class EntityObject
  {
    public Layer Layer { get; set; } = new Layer( "0" );
    public AciColor Color { get; set; } = AciColor.ByLayer;
  }

  public class Point : EntityObject
  {
    public Point( Vector3 position ) { Position = position; }
    public Vector3 Position { get; set; }
  }

  public class Line : EntityObject
  {
    public Line( Vector3 startPoint, Vector3 endPoint )
    {
      StartPoint = startPoint;
      EndPoint = endPoint;
    }

    public Vector3 StartPoint { get; set; }
    public Vector3 EndPoint { get; set; }
  }

  public class PolylineVertex
  {
    public PolylineVertex( Vector3 position ) { Position = position; }
    public Vector3 Position { get; set; }
  }

  /// <summary>
  /// A POLYLINE (its vertexes in world coordinates).
  /// </summary>
  public class Polyline : EntityObject
  {
    public Polyline( IEnumerable<Vector3> vertexes, bool isClosed = false )
    {
      Vertexes = vertexes.Select( v => new PolylineVertex( v ) ).ToList();
      IsClosed = isClosed;
    }

    public List<PolylineVertex> Vertexes { get; }
    public bool IsClosed { get; set; }
  }

  public class LwPolylineVertex
  {
    public LwPolylineVertex( Vector2 position ) { Position = position; }
    public Vector2 Position { get; set; }
  }

  /// <summary>
  /// A LWPOLYLINE: 2D vertexes in the object coordinate system of Normal, at Elevation.
  /// </summary>
  public class LwPolyline : EntityObject
  {
    public LwPolyline( IEnumerable<Vector2> vertexes, bool isClosed = false )
    {
      Vertexes = vertexes.Select( v => new LwPolylineVertex( v ) ).ToList();
      IsClosed = isClosed;
    }

    public List<LwPolylineVertex> Vertexes { get; }
    public bool IsClosed { get; set; }
    public double Elevation { get; set; }
    public Vector3 Normal { get; set; } = new Vector3( 0, 0, 1 );
  }

  public class Circle : EntityObject
  {
    public Circle( Vector3 center, double radius )
    {
      Center = center;
      Radius = radius;
    }

    /// <summary>
    /// In world coordinates.
    /// </summary>
    public Vector3 Center { get; set; }
    public double Radius { get; set; }
    public Vector3 Normal { get; set; } = new Vector3( 0, 0, 1 );
  }

  public class Arc : EntityObject
  {
    /// <param name="startAngle">Degrees, counterclockwise about Normal.</param>
    /// <param name="endAngle">Degrees, counterclockwise about Normal.</param>
    public Arc( Vector3 center, double radius, double startAngle, double endAngle )
    {
      Center = center;
      Radius = radius;
      StartAngle = startAngle;
      EndAngle = endAngle;
    }

    /// <summary>
    /// In world coordinates.
    /// </summary>
    public Vector3 Center { get; set; }
    public double Radius { get; set; }
    public double StartAngle { get; set; }
    public double EndAngle { get; set; }
    public Vector3 Normal { get; set; } = new Vector3( 0, 0, 1 );
  }

  public enum SplineCreationMethod
  {
    FitPoints,
    ControlPoints
  }

  /// <summary>
  /// The knot parameterization of a spline made from fit points (its bits in the SPLINE flags; 128 is uniform).
  /// </summary>
  public enum SplineKnotParameterization
  {
    Centripetale = 32,
    ChordalAndSqrtChord = 64
  }

  public class SplineVertex
  {
    public SplineVertex( Vector3 position, double weight = 1 )
    {
      Position = position;
      Weight = weight;
    }

    public Vector3 Position { get; set; }
    public double Weight { get; set; }
  }

  /// <summary>
  /// A SPLINE: its control points, weights and knots (degree + control points + 1 knots), or its fit points.
  /// </summary>
  public class Spline : EntityObject
  {
    public Spline( IEnumerable<SplineVertex> controlPoints, IEnumerable<double> knots, short degree, bool isClosed = false )
    {
      CreationMethod = SplineCreationMethod.ControlPoints;
      ControlPoints = controlPoints.ToList();
      Knots = knots.ToList();
      Degree = degree;
      IsClosed = isClosed;
    }

    public Spline( IEnumerable<Vector3> fitPoints, short degree = 3, bool isClosed = false )
    {
      CreationMethod = SplineCreationMethod.FitPoints;
      FitPoints = fitPoints.ToList();
      Degree = degree;
      IsClosed = isClosed;
    }

    public SplineCreationMethod CreationMethod { get; set; }
    public List<SplineVertex> ControlPoints { get; } = new List<SplineVertex>();
    public List<double> Knots { get; } = new List<double>();
    public List<Vector3> FitPoints { get; } = new List<Vector3>();
    public short Degree { get; set; }
    public bool IsClosed { get; set; }
    public SplineKnotParameterization KnotParameterization { get; set; }
  }

  /// <summary>
  /// A MESH: its vertexes and faces (each face the zero-based indexes of its vertexes, as in the file).
  /// </summary>
  public class Mesh : EntityObject
  {
    public Mesh( IEnumerable<Vector3> vertexes, IEnumerable<int[]> faces )
    {
      Vertexes = vertexes.ToList();
      Faces = faces.ToList();
    }

    public List<Vector3> Vertexes { get; }
    public List<int[]> Faces { get; }
  }

  public class PolyfaceMeshVertex
  {
    public PolyfaceMeshVertex( Vector3 position ) { Position = position; }
    public Vector3 Position { get; set; }
  }

  public class PolyfaceMeshFace
  {
    public PolyfaceMeshFace( IEnumerable<short> vertexIndexes ) { VertexIndexes = vertexIndexes.ToList(); }

    /// <summary>
    /// One-based indexes of the face's vertexes, as in the file (without the sign that hides an edge).
    /// </summary>
    public List<short> VertexIndexes { get; }
  }

  /// <summary>
  /// A polyface mesh (a POLYLINE with the polyface flag): vertexes and faces.
  /// </summary>
  public class PolyfaceMesh : EntityObject
  {
    public PolyfaceMesh( IEnumerable<Vector3> vertexes, IEnumerable<PolyfaceMeshFace> faces )
    {
      Vertexes = vertexes.Select( v => new PolyfaceMeshVertex( v ) ).ToList();
      Faces = faces.ToList();
    }

    public List<PolyfaceMeshVertex> Vertexes { get; }
    public List<PolyfaceMeshFace> Faces { get; }
  }

  /// <summary>
  /// A 3DFACE: three or four corners (a triangle repeats its third corner as the fourth).
  /// </summary>
  public class Face3d : EntityObject
  {
    public Face3d( Vector3 firstVertex, Vector3 secondVertex, Vector3 thirdVertex, Vector3 fourthVertex )
    {
      FirstVertex = firstVertex;
      SecondVertex = secondVertex;
      ThirdVertex = thirdVertex;
      FourthVertex = fourthVertex;
    }

    public Vector3 FirstVertex { get; set; }
    public Vector3 SecondVertex { get; set; }
    public Vector3 ThirdVertex { get; set; }
    public Vector3 FourthVertex { get; set; }
  }
}
