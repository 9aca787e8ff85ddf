// Stand-in for netDxf: writes a DxfDocument as ASCII DXF text (pairs of lines: a group code, then its value): the
// version in the HEADER, the layers of its entities in the TABLES section, and the ENTITIES section.
using System.Globalization;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf
{
  internal class DxfWriter
  {
    readonly TextWriter writer;

    DxfWriter( TextWriter writer )
    {
      this.writer = writer;
    }

    internal static void Write( DxfDocument doc, TextWriter writer )
    {
      var w = new DxfWriter( writer );
      w.Section( "HEADER" );
      w.Pair( 9, "$ACADVER" );
      w.Pair( 1, "AC1024" );
      w.Pair( 0, "ENDSEC" );

      var layers = new[] { new Layer( "0" ) }.Concat( doc.Entities.Select( e => e.Layer ) )
        .GroupBy( l => l.Name, StringComparer.OrdinalIgnoreCase ).Select( g => g.Last() ).ToList();
      w.Section( "TABLES" );
      w.Pair( 0, "TABLE" );
      w.Pair( 2, "LAYER" );
      w.Pair( 70, layers.Count );
      foreach ( var layer in layers )
      {
        w.Pair( 0, "LAYER" );
        w.Pair( 2, layer.Name );
        w.Pair( 70, 0 );
        w.Color( layer.Color );
        w.Pair( 6, "CONTINUOUS" );
      }
      w.Pair( 0, "ENDTAB" );
      w.Pair( 0, "ENDSEC" );

      w.Section( "ENTITIES" );
      foreach ( var entity in doc.Entities )
        w.Entity( entity );
      w.Pair( 0, "ENDSEC" );
      w.Pair( 0, "EOF" );
    }

    void Section( string name )
    {
      Pair( 0, "SECTION" );
      Pair( 2, name );
    }

    void Pair( int code, object value )
    {
      writer.WriteLine( code.ToString( CultureInfo.InvariantCulture ).PadLeft( 3 ) );
      writer.WriteLine( value is double d ? d.ToString( "R", CultureInfo.InvariantCulture ) : Convert.ToString( value, CultureInfo.InvariantCulture ) );
    }

    void Point( int xCode, Vector3 p )
    {
      Pair( xCode, p.X );
      Pair( xCode + 10, p.Y );
      Pair( xCode + 20, p.Z );
    }

    void Color( AciColor color )
    {
      Pair( 62, color.Index );
      if ( color.UseTrueColor )
        Pair( 420, ( color.R << 16 ) | ( color.G << 8 ) | color.B );
    }

    void Start( string type, EntityObject e, string subclass )
    {
      Pair( 0, type );
      Pair( 100, "AcDbEntity" );
      Pair( 8, e.Layer.Name );
      Color( e.Color );
      Pair( 100, subclass );
    }

    /// <summary>
    /// A circle's or arc's centre in its object coordinate system.
    /// </summary>
    static Vector3 Ocs( Vector3 normal, Vector3 p ) => MathHelper.ArbitraryAxis( normal ).Transpose() * p;

    void Entity( EntityObject entity )
    {
      switch ( entity )
      {
        case Point p:
          Start( "POINT", p, "AcDbPoint" );
          Point( 10, p.Position );
          break;
        case Line l:
          Start( "LINE", l, "AcDbLine" );
          Point( 10, l.StartPoint );
          Point( 11, l.EndPoint );
          break;
        case Circle c:
          Start( "CIRCLE", c, "AcDbCircle" );
          Point( 10, Ocs( c.Normal, c.Center ) );
          Pair( 40, c.Radius );
          Point( 210, c.Normal );
          break;
        case Arc a:
          Start( "ARC", a, "AcDbCircle" );
          Point( 10, Ocs( a.Normal, a.Center ) );
          Pair( 40, a.Radius );
          Point( 210, a.Normal );
          Pair( 100, "AcDbArc" );
          Pair( 50, a.StartAngle );
          Pair( 51, a.EndAngle );
          break;
        case LwPolyline lw:
          Start( "LWPOLYLINE", lw, "AcDbPolyline" );
          Pair( 90, lw.Vertexes.Count );
          Pair( 70, lw.IsClosed ? 1 : 0 );
          Pair( 38, lw.Elevation );
          foreach ( var v in lw.Vertexes )
          {
            Pair( 10, v.Position.X );
            Pair( 20, v.Position.Y );
          }
          Point( 210, lw.Normal );
          break;
        case Polyline pl:
          Start( "POLYLINE", pl, "AcDb3dPolyline" );
          Pair( 66, 1 );
          Point( 10, new Vector3() );
          Pair( 70, 8 | ( pl.IsClosed ? 1 : 0 ) );
          foreach ( var v in pl.Vertexes )
          {
            Start( "VERTEX", pl, "AcDbVertex" );
            Pair( 100, "AcDb3dPolylineVertex" );
            Point( 10, v.Position );
            Pair( 70, 32 );
          }
          Start( "SEQEND", pl, "AcDbEntity" );
          break;
        case PolyfaceMesh pf:
          Start( "POLYLINE", pf, "AcDbPolyFaceMesh" );
          Pair( 66, 1 );
          Point( 10, new Vector3() );
          Pair( 70, 64 );
          Pair( 71, pf.Vertexes.Count );
          Pair( 72, pf.Faces.Count );
          foreach ( var v in pf.Vertexes )
          {
            Start( "VERTEX", pf, "AcDbVertex" );
            Pair( 100, "AcDbPolyFaceMeshVertex" );
            Point( 10, v.Position );
            Pair( 70, 192 );
          }
          foreach ( var f in pf.Faces )
          {
            Start( "VERTEX", pf, "AcDbFaceRecord" );
            Point( 10, new Vector3() );
            Pair( 70, 128 );
            for ( int i = 0; i < f.VertexIndexes.Count && i < 4; i++ )
              Pair( 71 + i, f.VertexIndexes[ i ] );
          }
          Start( "SEQEND", pf, "AcDbEntity" );
          break;
        case Spline s:
          Spline( s );
          break;
        case Mesh m:
          Start( "MESH", m, "AcDbSubDMesh" );
          Pair( 71, 2 );
          Pair( 72, 0 );
          Pair( 91, 0 );
          Pair( 92, m.Vertexes.Count );
          foreach ( var v in m.Vertexes )
            Point( 10, v );
          Pair( 93, m.Faces.Sum( f => f.Length + 1 ) );
          foreach ( var f in m.Faces )
          {
            Pair( 90, f.Length );
            foreach ( var i in f )
              Pair( 90, i );
          }
          Pair( 94, 0 );
          Pair( 95, 0 );
          Pair( 90, 0 );
          break;
        case Face3d f3:
          Start( "3DFACE", f3, "AcDbFace" );
          Point( 10, f3.FirstVertex );
          Point( 11, f3.SecondVertex );
          Point( 12, f3.ThirdVertex );
          Point( 13, f3.FourthVertex );
          break;
      }
    }

    /// <summary>
    /// Control points with their weights and knots, or fit points; flags: closed 1, rational 4, knot parameterization.
    /// </summary>
    void Spline( Spline s )
    {
      bool controlPoints = s.CreationMethod == SplineCreationMethod.ControlPoints;
      bool rational = controlPoints && s.ControlPoints.Any( p => p.Weight != 1 );
      Start( "SPLINE", s, "AcDbSpline" );
      Pair( 70, ( s.IsClosed ? 1 : 0 ) | ( rational ? 4 : 0 ) | (int)s.KnotParameterization );
      Pair( 71, s.Degree );
      Pair( 72, controlPoints ? s.Knots.Count : 0 );
      Pair( 73, controlPoints ? s.ControlPoints.Count : 0 );
      Pair( 74, controlPoints ? 0 : s.FitPoints.Count );
      if ( controlPoints )
      {
        foreach ( var k in s.Knots )
          Pair( 40, k );
        if ( rational )
          foreach ( var p in s.ControlPoints )
            Pair( 41, p.Weight );
        foreach ( var p in s.ControlPoints )
          Point( 10, p.Position );
      }
      else
      {
        foreach ( var p in s.FitPoints )
          Point( 11, p );
      }
    }
  }
}
