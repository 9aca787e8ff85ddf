// Stand-in for netDxf: AciColor, a DXF colour (an AutoCAD colour index, "by layer", "by block", or a true colour).
using System.Drawing;

namespace netDxf
{
  public class AciColor
  {
    /// <param name="index">0 (by block), 1 to 255, or 256 (by layer).</param>
    public AciColor( short index )
    {
      if ( index < 0 || index > 256 )
        throw new ArgumentOutOfRangeException( nameof( index ), index, "A colour index is 0 to 256." );
      Index = index;
      Color c = IndexColor( index );
      R = c.R;
      G = c.G;
      B = c.B;
    }

    /// <summary>
    /// A true colour; its index is the nearest index colour.
    /// </summary>
    public AciColor( byte r, byte g, byte b )
    {
      R = r;
      G = g;
      B = b;
      UseTrueColor = true;
      Index = (short)Enumerable.Range( 1, 255 ).OrderBy( i =>
      {
        Color c = IndexColor( i );
        return ( c.R - r ) * ( c.R - r ) + ( c.G - g ) * ( c.G - g ) + ( c.B - b ) * ( c.B - b );
      } ).First();
    }

    public static AciColor ByLayer => new AciColor( 256 );

    public short Index { get; }
    public bool UseTrueColor { get; }
    public bool IsByLayer => Index == 256 && !UseTrueColor;
    public byte R { get; }
    public byte G { get; }
    public byte B { get; }

    public Color ToColor() => Color.FromArgb( R, G, B );

    /// <summary>
    /// The index colours: 1 to 9 named colours; 10 to 249 24 hues in steps of 15 degrees, each in five shades
    /// (value 255, 204, 153, 127, 76), fully saturated (even) or half (odd); 250 to 255 greys. "By block" (0) and
    /// "by layer" (256) have no colour of their own and give white, as layer "0".
    /// </summary>
    static Color IndexColor( int index )
    {
      if ( index >= 1 && index <= 9 )
      {
        int[] named = { 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
        return Color.FromArgb( 255, Color.FromArgb( named[ index - 1 ] ) );
      }
      if ( index >= 250 && index <= 255 )
      {
        int grey = (int)( 51 + ( index - 250 ) * 40.8 );
        return Color.FromArgb( grey, grey, grey );
      }
      if ( index < 10 || index > 255 )
        return Color.White;

      double v = new[] { 255.0, 204, 153, 127, 76 }[ index % 10 / 2 ];
      double min = index % 2 == 1 ? v / 2 : 0;
      double hue = ( index - 10 ) / 10 * 15.0 / 60; // sector 0..6
      int sector = (int)hue;
      double f = hue - sector;
      double up = min + ( v - min ) * f, down = v - ( v - min ) * f;
      double[] rgb;
      switch ( sector )
      {
        case 0: rgb = new[] { v, up, min }; break;
        case 1: rgb = new[] { down, v, min }; break;
        case 2: rgb = new[] { min, v, up }; break;
        case 3: rgb = new[] { min, down, v }; break;
        case 4: rgb = new[] { up, min, v }; break;
        default: rgb = new[] { v, min, down }; break;
      }
      return Color.FromArgb( (int)rgb[ 0 ], (int)rgb[ 1 ], (int)rgb[ 2 ] );
    }
  }
}
