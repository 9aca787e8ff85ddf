// Stand-in for netDxf: reads ASCII DXF text (pairs of lines: a group code, then its value): the layer table of the
// TABLES section and the entities of the ENTITIES section that the project converts; other sections and entities are
// skipped. Circles and arcs are placed in world coordinates from their object coordinate system.
using System.Globalization;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf
{
  internal class DxfReader
  {
    internal struct Pair
    {
      public int Code;
      public string Value;
    }

    /// <summary>
    /// An entity or table entry: its pairs from one group 0 to the next.
    /// </summary>
    internal class Record
    {
      public string Type;
      public List<Pair> Pairs = new List<Pair>();

      public bool Has( int code ) => Pairs.Any( p => p.Code == code );

      public string Text( int code, string fallback ) => Pairs.Where( p => p.Code == code ).Select( p => p.Value ).DefaultIfEmpty( fallback ).First();

      public double Number( int code, double fallback = 0 ) => Has( code ) ? Parse( Text( code, null ) ) : fallback;

      public int Integer( int code, int fallback = 0 ) => (int)Number( code, fallback );

      public IEnumerable<double> Numbers( int code ) => Pairs.Where( p => p.Code == code ).Select( p => Parse( p.Value ) );

      public Vector3 Point( int xCode ) => new Vector3( Number( xCode ), Number( xCode + 10 ), Number( xCode + 20 ) );

      public Vector3 Normal() => Has( 210 ) ? Point( 210 ) : new Vector3( 0, 0, 1 );

      /// <summary>
      /// The points whose X, Y and Z have the codes xCode, xCode + 10 and xCode + 20, in their order (a new point at each X).
      /// </summary>
      public List<Vector3> Points( int xCode )
      {
        var points = new List<Vector3>();
        foreach ( var p in Pairs )
        {
          if ( p.Code == xCode )
            points.Add( new Vector3( Parse( p.Value ), 0, 0 ) );
          else if ( points.Count > 0 && ( p.Code == xCode + 10 || p.Code == xCode + 20 ) )
          {
            var last = points[ points.Count - 1 ];
            if ( p.Code == xCode + 10 ) last.Y = Parse( p.Value );
            else last.Z = Parse( p.Value );
            points[ points.Count - 1 ] = last;
          }
        }
        return points;
      }

      double Parse( string value )
      {
        if ( double.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d ) )
          return d;
        throw new FormatException( $"DXF: \"{value}\" in {Type} is not a number." );
      }
    }

    readonly Dictionary<string, Layer> layers = new Dictionary<string, Layer>( StringComparer.OrdinalIgnoreCase );

    internal static DxfDocument Read( TextReader text )
    {
      var pairs = new List<Pair>();
      string codeLine;
      int line = 0;
      while ( ( codeLine = text.ReadLine() ) != null )
      {
        line++;
        if ( !int.TryParse( codeLine.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int code ) )
        {
          if ( pairs.Count == 0 )
            return null;
          throw new FormatException( $"DXF: a group code was expected at line {line}, not \"{codeLine}\"." );
        }
        string value = text.ReadLine();
        line++;
        if ( value == null )
          throw new FormatException( $"DXF: group code {code} at line {line - 1} has no value." );
        pairs.Add( new Pair { Code = code, Value = value.Trim() } );
        if ( code == 0 && value.Trim() == "EOF" )
          break;
      }

      var first = pairs.FirstOrDefault( p => p.Code != 999 );
      if ( first.Code != 0 || first.Value != "SECTION" )
        return null;

      var sections = new Dictionary<string, List<Record>>();
      for ( int i = 0; i < pairs.Count; i++ )
      {
        if ( pairs[ i ].Code != 0 || pairs[ i ].Value != "SECTION" || i + 1 >= pairs.Count || pairs[ i + 1 ].Code != 2 )
          continue;
        var records = new List<Record>();
        sections[ pairs[ i + 1 ].Value ] = records;
        for ( i += 2; i < pairs.Count && !( pairs[ i ].Code == 0 && pairs[ i ].Value == "ENDSEC" ); i++ )
        {
          if ( pairs[ i ].Code == 0 )
            records.Add( new Record { Type = pairs[ i ].Value } );
          else if ( records.Count > 0 )
            records[ records.Count - 1 ].Pairs.Add( pairs[ i ] );
        }
      }

      var reader = new DxfReader();
      if ( sections.TryGetValue( "TABLES", out var tables ) )
      {
        foreach ( var r in tables.Where( r => r.Type == "LAYER" ) )
          reader.Layer( r.Text( 2, "0" ) ).Color = Color( r ) ?? new AciColor( 7 );
      }

      var doc = new DxfDocument();
      if ( sections.TryGetValue( "ENTITIES", out var entities ) )
      {
        for ( int k = 0; k < entities.Count; k++ )
        {
          var r = entities[ k ];
          var vertexes = new List<Record>();
          if ( r.Type == "POLYLINE" )
          {
            while ( k + 1 < entities.Count && entities[ k + 1 ].Type == "VERTEX" )
              vertexes.Add( entities[ ++k ] );
            if ( k + 1 < entities.Count && entities[ k + 1 ].Type == "SEQEND" )
              k++;
          }
          var entity = Entity( r, vertexes );
          if ( entity == null )
            continue;
          entity.Layer = reader.Layer( r.Text( 8, "0" ) );
          entity.Color = Color( r ) ?? AciColor.ByLayer;
          doc.AddEntity( entity );
        }
      }
      return doc;
    }

    Layer Layer( string name )
    {
      if ( !layers.TryGetValue( name, out var layer ) )
        layers[ name ] = layer = new Layer( name );
      return layer;
    }

    /// <summary>
    /// The true colour (420) or colour index (62; negative for a layer that is off); null if neither is given.
    /// </summary>
    static AciColor Color( Record r )
    {
      if ( r.Has( 420 ) )
      {
        int rgb = r.Integer( 420 );
        return new AciColor( (byte)( rgb >> 16 ), (byte)( rgb >> 8 ), (byte)rgb );
      }
      return r.Has( 62 ) ? new AciColor( (short)Math.Abs( r.Integer( 62 ) ) ) : null;
    }

    static EntityObject Entity( Record r, List<Record> vertexes )
    {
      switch ( r.Type )
      {
        case "POINT":
          return new Point( r.Point( 10 ) );
        case "LINE":
          return new Line( r.Point( 10 ), r.Point( 11 ) );
        case "CIRCLE":
          return new Circle( MathHelper.ArbitraryAxis( r.Normal() ) * r.Point( 10 ), r.Number( 40 ) ) { Normal = r.Normal() };
        case "ARC":
          return new Arc( MathHelper.ArbitraryAxis( r.Normal() ) * r.Point( 10 ), r.Number( 40 ), r.Number( 50 ), r.Number( 51 ) ) { Normal = r.Normal() };
        case "LWPOLYLINE":
          return new LwPolyline( r.Points( 10 ).Select( p => new Vector2( p.X, p.Y ) ), ( r.Integer( 70 ) & 1 ) != 0 )
          {
            Elevation = r.Number( 38 ),
            Normal = r.Normal()
          };
        case "POLYLINE":
          return Polyline( r, vertexes );
        case "SPLINE":
          return Spline( r );
        case "MESH":
          return Mesh( r );
        case "3DFACE":
          return new Face3d( r.Point( 10 ), r.Point( 11 ), r.Point( 12 ), r.Has( 13 ) ? r.Point( 13 ) : r.Point( 12 ) );
        default:
          return null;
      }
    }

    /// <summary>
    /// A polyface mesh (flag 64), or a 2D (in its object coordinate system, at the elevation of its group 30) or
    /// 3D (flag 8, or vertexes flagged 32) polyline; polygon meshes (flag 16) are skipped.
    /// </summary>
    static EntityObject Polyline( Record r, List<Record> vertexes )
    {
      int flags = r.Integer( 70 );
      if ( ( flags & 64 ) != 0 )
      {
        var positions = vertexes.Where( v => ( v.Integer( 70 ) & 64 ) != 0 ).Select( v => v.Point( 10 ) );
        var faces = vertexes.Where( v => ( v.Integer( 70 ) & 192 ) == 128 )
          .Select( v => new PolyfaceMeshFace( new[] { 71, 72, 73, 74 }.Select( c => (short)Math.Abs( v.Integer( c ) ) ).Where( i => i != 0 ) ) );
        return new PolyfaceMesh( positions, faces );
      }
      if ( ( flags & 16 ) != 0 )
        return null;
      Matrix3 ocs = MathHelper.ArbitraryAxis( r.Normal() );
      double elevation = r.Number( 30 );
      var points = vertexes.Select( v => ( flags & 8 ) != 0 || ( v.Integer( 70 ) & 32 ) != 0
        ? v.Point( 10 )
        : ocs * new Vector3( v.Number( 10 ), v.Number( 20 ), elevation ) );
      return new Polyline( points, ( flags & 1 ) != 0 );
    }

    /// <summary>
    /// From its control points (10), weights (41) and knots (40) if it has control points, else from its fit points (11).
    /// </summary>
    static EntityObject Spline( Record r )
    {
      int flags = r.Integer( 70 );
      short degree = (short)r.Integer( 71, 3 );
      var weights = r.Numbers( 41 ).ToList();
      var controlPoints = r.Points( 10 ).Select( ( p, i ) => new SplineVertex( p, i < weights.Count ? weights[ i ] : 1 ) ).ToList();
      var fitPoints = r.Points( 11 );
      if ( controlPoints.Count == 0 && fitPoints.Count == 0 )
        return null;
      var spline = controlPoints.Count > 0
        ? new Spline( controlPoints, r.Numbers( 40 ), degree, ( flags & 1 ) != 0 )
        : new Spline( fitPoints, degree, ( flags & 1 ) != 0 );
      spline.KnotParameterization = (SplineKnotParameterization)( flags & ( 32 | 64 | 128 ) );
      return spline;
    }

    /// <summary>
    /// Vertexes: group 92 (their count), then 10/20/30; faces: group 93 (the size of the face list), then that many
    /// 90 values, each face its vertex count followed by its zero-based vertex indexes.
    /// </summary>
    static EntityObject Mesh( Record r )
    {
      var vertexes = r.Points( 10 ).Take( r.Integer( 92 ) ).ToList();
      int start = r.Pairs.FindIndex( p => p.Code == 93 );
      var list = start < 0
        ? new List<int>()
        : r.Pairs.Skip( start + 1 ).Where( p => p.Code == 90 ).Take( r.Integer( 93 ) ).Select( p => int.Parse( p.Value, CultureInfo.InvariantCulture ) ).ToList();
      var faces = new List<int[]>();
      for ( int i = 0; i < list.Count; i += Math.Max( list[ i ], 0 ) + 1 )
        faces.Add( list.Skip( i + 1 ).Take( list[ i ] ).ToArray() );
      return new Mesh( vertexes, faces );
    }
  }
}
