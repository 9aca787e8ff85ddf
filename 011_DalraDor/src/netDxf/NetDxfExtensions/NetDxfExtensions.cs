using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using netDxf.Entities;
using System.Drawing;
using RH = Rhino.Geometry;

namespace NetDxfExtensions
{
  /// <summary>
  /// Utility methods for converting netDxf geometry to Rhino & Grasshopper geometry.
  /// </summary>
  internal static class NetDxfExtensions
  {
    #region netDxf classes

    #region Base classes

    /// <summary>
    /// Convert netDxf 2D vector to Rhino Vector3d.
    /// </summary>
    /// <param name="_v"></param>
    /// <returns></returns>
    public static RH.Vector3d ToVector3d( this netDxf.Vector2 _v )
    {
      return new RH.Vector3d( _v.X, _v.Y, 0 );
    }

    /// <summary>
    /// Convert netDxf 2D vector to Rhino Point3d.
    /// </summary>
    /// <param name="_v"></param>
    /// <returns></returns>
    public static RH.Point3d ToPoint3d( this netDxf.Vector2 _v )
    {
      return new RH.Point3d( _v.X, _v.Y, 0 );
    }

    /// <summary>
    /// Convert netDxf 3D vector to Rhino Vector3d.
    /// </summary>
    /// <param name="_v"></param>
    /// <returns></returns>
    public static RH.Vector3d ToVector3d( this netDxf.Vector3 _v )
    {
      return new RH.Vector3d( _v.X, _v.Y, _v.Z );
    }

    /// <summary>
    /// Convert netDxf 3D vector to Rhino Point3d.
    /// </summary>
    /// <param name="_v"></param>
    /// <returns></returns>
    public static RH.Point3d ToPoint3d( this netDxf.Vector3 _v )
    {
      return new RH.Point3d( _v.X, _v.Y, _v.Z );
    }

    /// <summary>
    /// Convert netDxf 3D vector to Grasshopper Point.
    /// </summary>
    /// <param name="_v"></param>
    /// <returns></returns>
    public static GH_Point ToGhPoint( this netDxf.Vector3 _v )
    {
      return new GH_Point( _v.ToPoint3d() );
    }

    /// <summary>
    /// Convert netDxf Line to Rhino Line.
    /// </summary>
    /// <param name="_l"></param>
    /// <returns></returns>
    public static RH.Line ToLine( this Line _l )
    {
      return new RH.Line( _l.StartPoint.ToPoint3d(), _l.EndPoint.ToPoint3d() );
    }


    #endregion

    #region Grasshopper Curves

    /// <summary>
    /// Convert a netDxf line to Grasshopper Curve.
    /// </summary>
    /// <param name="_l"></param>
    /// <returns></returns>
    public static GH_Curve ToGhCurve( this Line _l )
    {
      // Create new curve
      RH.LineCurve curve = new RH.LineCurve( _l.ToLine() );

      // An empty or null layer name is not stored, so the "SDLayer" key can be missing.
      if ( _l.Layer.Name != null && _l.Layer.Name.Length > 0 )
        curve.UserDictionary.Set( "SDLayer", _l.Layer.Name );

      if ( _l.Color != null )
      {
        // A ByLayer color is resolved to the layer's color, so "SDColor" always holds a concrete
        // color.
        if ( _l.Color.IsByLayer )
          curve.UserDictionary.Set( "SDColor", _l.Layer.Color.ToColor() );
        else
          curve.UserDictionary.Set( "SDColor", _l.Color.ToColor() );
      }

      return new GH_Curve( curve );
    }

    /// <summary>
    /// Convert a netDxf polyline to Rhino Polyline.
    /// </summary>
    /// <param name="_p"></param>
    /// <returns></returns>
    public static RH.Polyline ToPolyline( this Polyline _p )
    {
      int count = _p.Vertexes.Count;
      // The capacity is only a hint; a closed polyline ends up with count + 1 points.
      RH.Polyline polyline = new RH.Polyline( count );
      for ( int i = 0; i < count; i++ )
      {
        polyline.Add( _p.Vertexes[ i ].Position.ToPoint3d() );
      }
      // Closing adds the first point again. This needs at least one vertex, because polyline[0] is
      // read.
      if ( _p.IsClosed ) // Close the polyline by adding the first point at the end
        polyline.Add( polyline[ 0 ] );
      return polyline;
    }

    /// <summary>
    /// Convert a netDxf polyline to Rhino PolylineCurve.
    /// </summary>
    /// <param name="_p"></param>
    /// <returns></returns>
    public static RH.PolylineCurve ToPolylineCurve( this Polyline _p )
    {
      // Create new curve
      RH.PolylineCurve curve = new RH.PolylineCurve( _p.ToPolyline() );

      if ( _p.Layer.Name != null && _p.Layer.Name.Length > 0 )
        curve.UserDictionary.Set( "SDLayer", _p.Layer.Name );

      if ( _p.Color != null )
      {
        if ( _p.Color.IsByLayer )
          curve.UserDictionary.Set( "SDColor", _p.Layer.Color.ToColor() );
        else
          curve.UserDictionary.Set( "SDColor", _p.Color.ToColor() );
      }

      return curve;
    }

    /// <summary>
    /// Convert a netDxf polyline to Grasshopper Curve.
    /// </summary>
    /// <param name="_p"></param>
    /// <returns></returns>
    public static GH_Curve ToGhCurve( this Polyline _p )
    {
      return new GH_Curve( _p.ToPolylineCurve() );
    }

    /// <summary>
    /// Convert netDxf LwPolyline to Rhino Polyline.
    /// </summary>
    /// <param name="_p"></param>
    /// <returns></returns>
    public static RH.Polyline ToPolyline( this LwPolyline _p )
    {
      // LwPolyline vertices are 2D in the entity's own coordinate system, so each one needs this
      // transform into world space.
      netDxf.Matrix3 ocsToWcs = netDxf.MathHelper.ArbitraryAxis( _p.Normal );

      int count = _p.Vertexes.Count;
      RH.Polyline polyline = new RH.Polyline( count );
      for ( int i = 0; i < count; i++ )
      {
        netDxf.Vector2 v = _p.Vertexes[ i ].Position;
        // The elevation provides the OCS Z before the transform, so tilted polylines keep their
        // offset along the normal.
        polyline.Add( ( ocsToWcs *  new netDxf.Vector3( v.X, v.Y, _p.Elevation ) ).ToPoint3d() );
      }

      if ( _p.IsClosed ) // Close the polyline by adding the first point at the end
        polyline.Add( polyline[ 0 ] );
      return polyline;
    }

    /// <summary>
    /// Convert netDxf LwPolyline to Rhino PolylineCurve.
    /// </summary>
    /// <param name="_p"></param>
    /// <returns></returns>
    public static RH.PolylineCurve ToPolylineCurve( this LwPolyline _p )
    {
      // Create new curve
      RH.PolylineCurve curve = new RH.PolylineCurve( _p.ToPolyline() );

      if ( _p.Layer.Name != null && _p.Layer.Name.Length > 0 )
        curve.UserDictionary.Set( "SDLayer", _p.Layer.Name );

      if ( _p.Color != null )
      {
        if ( _p.Color.IsByLayer )
          curve.UserDictionary.Set( "SDColor", _p.Layer.Color.ToColor() );
        else
          curve.UserDictionary.Set( "SDColor", _p.Color.ToColor() );
      }

      return curve;
    }

    /// <summary>
    /// Convert netDxf LwPolyline to Grasshopper Curve.
    /// </summary>
    /// <param name="_p"></param>
    /// <returns></returns>
    public static GH_Curve ToGhCurve( this LwPolyline _p )
    {
      return new GH_Curve( _p.ToPolylineCurve() );
    }

    /// <summary>
    /// Convert netDxf Arc to Rhino Arc.
    /// </summary>
    /// <param name="_a"></param>
    /// <returns></returns>
    public static RH.Arc ToArc( this Arc _a )
    {
      // The netDxf Arc is always parallel to the XY plane, we need however the
      // arc on it's own plane, i.e. a normal computed from the arc itself

      // To do this we use following procedure:
      // Get the normal axis
      netDxf.Matrix3 ocsToWcs = netDxf.MathHelper.ArbitraryAxis( _a.Normal );

      // Construct arc plane using the axis
      RH.Point3d cen = _a.Center.ToPoint3d();
      // The OCS X and Y directions are mapped into world space to span the plane. The center is
      // used as given; only the axes are transformed.
      RH.Vector3d vx = ( ocsToWcs * new netDxf.Vector3( 1, 0, 0 ) ).ToVector3d();
      RH.Vector3d vy = ( ocsToWcs * new netDxf.Vector3( 0, 1, 0 ) ).ToVector3d();
      RH.Plane plane = new RH.Plane( cen, vx, vy );

      RH.Circle c = new RH.Circle( plane, _a.Radius );

      // Degrees are converted to radians. Example: 90 becomes PI / 2.
      RH.Interval range = new RH.Interval
      (
        2 * Math.PI / 360 * _a.StartAngle ,
        2 * Math.PI / 360 * _a.EndAngle
      );

      // An arc that crosses the 0 degree direction has an end below its start. Example: 350 to 10
      // becomes 350 to 370 degrees, a 20 degree arc, not a 340 degree one.
      if ( range.IsDecreasing )
        range.T1 += 2 * Math.PI;

      return new RH.Arc( c, range );
    }

    /// <summary>
    /// Convert netDxf Arc to Rhino ArcCurve.
    /// </summary>
    /// <param name="_a"></param>
    /// <returns></returns>
    public static RH.ArcCurve ToArcCurve( this Arc _a )
    {
      // Create new curve
      RH.ArcCurve curve = new RH.ArcCurve( _a.ToArc() );

      if ( _a.Layer.Name != null && _a.Layer.Name.Length > 0 )
        curve.UserDictionary.Set( "SDLayer", _a.Layer.Name );

      if ( _a.Color != null )
      {
        if ( _a.Color.IsByLayer )
          curve.UserDictionary.Set( "SDColor", _a.Layer.Color.ToColor() );
        else
          curve.UserDictionary.Set( "SDColor", _a.Color.ToColor() );
      }

      return curve;
    }

    /// <summary>
    /// Convert a netDxf arc to Grasshopper Arc.
    /// </summary>
    /// <param name="_a"></param>
    /// <returns></returns>
    public static GH_Arc ToGhArc( this Arc _a )
    {
      // This wraps the bare arc, so no "SDLayer" or "SDColor" attributes are kept, unlike
      // ToArcCurve.
      return new GH_Arc( _a.ToArc() );
    }

    /// <summary>
    /// Convert netDxf Circle to Rhino Circle.
    /// </summary>
    /// <param name="_c"></param>
    /// <returns></returns>
    public static RH.Circle ToCircle( this Circle _c )
    {
      // The netDxf Circle is always parallel to the XY plane, we need however the
      // circle on it's own plane, i.e. a normal computed from the circle itself

      // To do this we use following procedure:
      // Get the normal axis
      netDxf.Matrix3 ocsToWcs = netDxf.MathHelper.ArbitraryAxis( _c.Normal );

      // Construct circle plane using the axis
      RH.Point3d cen = _c.Center.ToPoint3d();
      // The same plane construction as for arcs, so a circle keeps the orientation given by its
      // normal.
      RH.Vector3d vx = ( ocsToWcs * new netDxf.Vector3( 1, 0, 0 ) ).ToVector3d();
      RH.Vector3d vy = ( ocsToWcs * new netDxf.Vector3( 0, 1, 0 ) ).ToVector3d();
      RH.Plane plane = new RH.Plane( cen, vx, vy );

      return new RH.Circle( plane, _c.Radius );
    }

    /// <summary>
    /// Convert netDxf Circle to Grasshopper Curve.
    /// </summary>
    /// <param name="_c"></param>
    /// <returns></returns>

    public static GH_Curve ToGhCurve( this Circle _c )
    {
      RH.Circle circle = _c.ToCircle();
      // RH.Circle is a value type with no user dictionary, so the attributes go on its NURBS form.
      RH.NurbsCurve curve = circle.ToNurbsCurve();

      if ( _c.Layer.Name != null && _c.Layer.Name.Length > 0 )
        curve.UserDictionary.Set( "SDLayer", _c.Layer.Name );

      if ( _c.Color != null )
      {
        if ( _c.Color.IsByLayer )
          curve.UserDictionary.Set( "SDColor", _c.Layer.Color.ToColor() );
        else
          curve.UserDictionary.Set( "SDColor", _c.Color.ToColor() );
      }

      return new GH_Curve( curve );
    }

    /// <summary>
    /// Convert netDxf Spline (control points or fit points) to Rhino Curve.
    /// </summary>
    /// <param name="_s"></param>
    /// <returns></returns>

    public static RH.Curve ToCurve( this Spline _s )
    {
      // Create new curve
      RH.Curve curve = null;

      if ( _s.CreationMethod == SplineCreationMethod.ControlPoints )
      {
        bool isRational = false;
        for ( int i = 0; i < _s.ControlPoints.Count; i++ )
        {
          // Weights are compared exactly, so any weight other than 1, even a rounding error, makes
          // the whole curve rational.
          if ( _s.ControlPoints[ i ].Weight != 1 )
          {
            isRational = true;
            break;
          }
        }

        // The curve is 3D and the order is one more than the degree. The rational flag must be
        // fixed here, before any points are set.
        RH.NurbsCurve nc = new RH.NurbsCurve( 3, isRational, _s.Degree + 1, _s.ControlPoints.Count );

        for ( int i = 0; i < _s.ControlPoints.Count; i++ )
        {
          if ( isRational )
            nc.Points[ i ] = new RH.ControlPoint( _s.ControlPoints[ i ].Position.ToPoint3d(), _s.ControlPoints[ i ].Weight );
          else
            nc.Points[ i ] = new RH.ControlPoint( _s.ControlPoints[ i ].Position.ToPoint3d() );
        }

        // netDxf keeps the full knot vector, while Rhino stores two fewer knots than that. k0 is
        // half the surplus, so the same count is trimmed from each end. Example: 4 control points
        // at degree 3 give 8 source knots and 6 Rhino knots, so k0 is 1 and source knots 1 through
        // 6 are copied.
        int k0 = ( _s.Knots.Count - nc.Knots.Count ) / 2;

        for ( int i = k0; i < _s.Knots.Count - k0; i++ )
        {
          nc.Knots[ i - k0 ] = _s.Knots[ i ];
        }

        // The curve is only closed when the source says so and the copied points and knots do not
        // already close it.
        if ( _s.IsClosed && !nc.IsClosed )
          nc.MakeClosed( 0 );


        curve = nc;

      }
      else if ( _s.CreationMethod == SplineCreationMethod.FitPoints )
      {
        List<RH.Point3d> fitPointsList = new List<RH.Point3d>( _s.FitPoints.Count );
        for ( int i = 0; i < _s.FitPoints.Count; i++ )
        {
          fitPointsList.Add( _s.FitPoints[ i ].ToPoint3d() );
        }

        // Chord is the default for any parameterization not matched below.
        RH.CurveKnotStyle knotStyle = RH.CurveKnotStyle.Chord;
        if ( _s.KnotParameterization == SplineKnotParameterization.Centripetale )
          knotStyle = RH.CurveKnotStyle.ChordSquareRoot;
        else if ( _s.KnotParameterization == SplineKnotParameterization.ChordalAndSqrtChord )
          knotStyle = RH.CurveKnotStyle.ChordSquareRoot;
        else if ( (int)_s.KnotParameterization == 128 )
          knotStyle = RH.CurveKnotStyle.Uniform;

        // A fit-point spline keeps no control points or knots from the source; Rhino rebuilds it
        // through the fit points.
        curve = RH.Curve.CreateInterpolatedCurve( fitPointsList, _s.Degree, knotStyle );
      }
      else
      {
        // Splines created in any other way yield null, and the layer and color step is skipped.
        return null;
      }

      if ( _s.Layer.Name != null && _s.Layer.Name.Length > 0 )
        curve.UserDictionary.Set( "SDLayer", _s.Layer.Name );

      if ( _s.Color != null )
      {
        if ( _s.Color.IsByLayer )
          curve.UserDictionary.Set( "SDColor", _s.Layer.Color.ToColor() );
        else
          curve.UserDictionary.Set( "SDColor", _s.Color.ToColor() );
      }

      return curve;
    }

    /// <summary>
    /// Convert netDxf Spline to Grasshopper Curve.
    /// </summary>
    /// <param name="_s"></param>
    /// <returns></returns>
    public static GH_Curve ToGhCurve( this Spline _s )
    {
      return new GH_Curve( _s.ToCurve() );
    }

    #endregion

    #region Grasshopper Meshes

    /// <summary>
    /// Convert netDxf mesh to Rhino Mesh.
    /// </summary>
    /// <param name="_m"></param>
    /// <returns></returns>
    public static RH.Mesh ToMesh( this Mesh _m )
    {
      var mesh = new RH.Mesh();

      for ( int i = 0; i < _m.Vertexes.Count; i++ )
      {
        mesh.Vertices.Add( _m.Vertexes[ i ].ToPoint3d() );
      }

      for ( int i = 0; i < _m.Faces.Count; i++ )
      {
        // Source indices are one-based, so each one is shifted down by 1.
        int[] f = _m.Faces[ i ];
        // Indexing from zero!!!

        if ( f.Length == 3 || ( f.Length == 4 && f[ 2 ] == f[ 3 ] ) )
          mesh.Faces.AddFace( f[ 0 ] - 1, f[ 1 ] - 1, f[ 2 ] - 1 );
        else if ( f.Length == 4 )
          mesh.Faces.AddFace( f[ 0 ] - 1, f[ 1 ] - 1, f[ 2 ] - 1, f[ 3 ] - 1 );
      }

      if ( _m.Layer.Name != null && _m.Layer.Name.Length > 0 )
        mesh.UserDictionary.Set( "SDLayer", _m.Layer.Name );

      if ( _m.Color != null )
      {
        if ( _m.Color.IsByLayer )
          mesh.UserDictionary.Set( "SDColor", _m.Layer.Color.ToColor() );
        else
          mesh.UserDictionary.Set( "SDColor", _m.Color.ToColor() );
      }

      // Normals are computed after all faces are added, so they reflect the final topology.
      mesh.Normals.ComputeNormals();

      return mesh;
    }

    /// <summary>
    /// Convert netDxf mesh to Grasshopper Mesh.
    /// </summary>
    /// <param name="_m"></param>
    /// <returns></returns>

    public static GH_Mesh ToGhMesh( this Mesh _m )
    {
      return new GH_Mesh( _m.ToMesh() );
    }

    /// <summary>
    /// Convert netDxf polyface mesh to Rhino Mesh.
    /// </summary>
    /// <param name="_m"></param>
    /// <returns></returns>
    public static RH.Mesh ToMesh( this PolyfaceMesh _m )
    {
      var mesh = new RH.Mesh();

      for ( int i = 0; i < _m.Vertexes.Count; i++ )
      {
        mesh.Vertices.Add( _m.Vertexes[ i ].Position.ToPoint3d() );
      }

      for ( int i = 0; i < _m.Faces.Count; i++ )
      {
        System.Collections.Generic.List<short> f = _m.Faces[ i ].VertexIndexes;
        // Indexing from zero!!!

        if ( f.Count == 3 || ( f.Count == 4 && f[ 2 ] == f[ 3 ] ) )
          mesh.Faces.AddFace( f[ 0 ] - 1, f[ 1 ] - 1, f[ 2 ] - 1 );
        else if ( f.Count == 4 )
          mesh.Faces.AddFace( f[ 0 ] - 1, f[ 1 ] - 1, f[ 2 ] - 1, f[ 3 ] - 1 );
      }

      if ( _m.Layer.Name != null && _m.Layer.Name.Length > 0 )
        mesh.UserDictionary.Set( "SDLayer", _m.Layer.Name );

      if ( _m.Color != null )
      {
        if ( _m.Color.IsByLayer )
          mesh.UserDictionary.Set( "SDColor", _m.Layer.Color.ToColor() );
        else
          mesh.UserDictionary.Set( "SDColor", _m.Color.ToColor() );
      }

      mesh.Normals.ComputeNormals();

      return mesh;
    }

    /// <summary>
    /// Convert netDxf polyface mesh to Grasshopper Mesh.
    /// </summary>
    /// <param name="_m"></param>
    /// <returns></returns>

    public static GH_Mesh ToGhMesh( this PolyfaceMesh _m )
    {
      return new GH_Mesh( _m.ToMesh() );
    }

    /// <summary>
    /// Convert netDxf 3D Face to Rhino Mesh.
    /// </summary>
    /// <param name="_f"></param>
    /// <returns></returns>
    public static RH.Mesh ToMesh( this Face3d _f )
    {
      RH.Mesh mesh = new RH.Mesh();

      // A 3D face with equal third and fourth vertices is a triangle, so only three vertices are
      // added.
      if ( _f.ThirdVertex == _f.FourthVertex )
      {
        mesh.Vertices.Add( _f.FirstVertex.ToPoint3d() );
        mesh.Vertices.Add( _f.SecondVertex.ToPoint3d() );
        mesh.Vertices.Add( _f.ThirdVertex.ToPoint3d() );
        mesh.Faces.AddFace( 0, 1, 2 );
      }
      else
      {
        mesh.Vertices.Add( _f.FirstVertex.ToPoint3d() );
        mesh.Vertices.Add( _f.SecondVertex.ToPoint3d() );
        mesh.Vertices.Add( _f.ThirdVertex.ToPoint3d() );
        mesh.Vertices.Add( _f.FourthVertex.ToPoint3d() );
        mesh.Faces.AddFace( 0, 1, 2, 3 );
      }

      if ( _f.Layer.Name != null && _f.Layer.Name.Length > 0 )
        mesh.UserDictionary.Set( "SDLayer", _f.Layer.Name );

      if ( _f.Color != null )
      {
        if ( _f.Color.IsByLayer )
          mesh.UserDictionary.Set( "SDColor", _f.Layer.Color.ToColor() );
        else
          mesh.UserDictionary.Set( "SDColor", _f.Color.ToColor() );
      }

      return mesh;
    }

    /// <summary>
    /// Convert netDxf 3D face to Grasshopper Mesh.
    /// </summary>
    /// <param name="_f"></param>
    /// <returns></returns>

    public static GH_Mesh ToGhMesh( this Face3d _f )
    {
      return new GH_Mesh( _f.ToMesh() );
    }

    #endregion

    #region Grasshopper Material

    /// <summary>
    /// Convert netDxf entity to Grasshopper Colour.
    /// </summary>
    /// <param name="_e"></param>
    /// <returns></returns>

    public static GH_Colour ToGhColour( this EntityObject _e )
    {
      netDxf.AciColor clr;

      // resolve by-layer color
      if ( _e.Color.IsByLayer )
        clr = _e.Layer.Color;
      else
        clr = _e.Color;


      // ByLayer is resolved the same way as in the converters, and the alpha is fully opaque.
      return new GH_Colour( Color.FromArgb( (int)clr.R, (int)clr.G, (int)clr.B ) );
    }

    /// <summary>
    /// Convert netDxf entity to Grasshopper Material.
    /// </summary>
    /// <param name="_e"></param>
    /// <returns></returns>
    public static GH_Material ToGhMaterial( this EntityObject _e )
    {
      // The material only takes the entity's resolved color.
      GH_Material material = new GH_Material( new Rhino.Display.DisplayMaterial( _e.ToGhColour().Value ) );
      return material;
    }

    #endregion






    #endregion netDxf classes
  }
}
