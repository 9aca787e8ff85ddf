// Stand-in for netDxf: Layer, an entry of the DXF layer table (its name and colour).
namespace netDxf.Tables
{
  public class Layer
  {
    public Layer( string name )
    {
      Name = name;
    }

    public string Name { get; }
    public AciColor Color { get; set; } = new AciColor( 7 );
  }
}
