/*
 * Abstract base that places derived Grasshopper components in the senary exposure tier and turns
 * colors into CSS rgba strings.
 */
using Grasshopper.Kernel;

namespace DalraDor.Components.AppBuilder
{
  public abstract class AppBuilderBaseChartMiscComponent : AppBuilderBaseComponent
  {
    public AppBuilderBaseChartMiscComponent(string name, string nickName, string description)
      : base(name, nickName, description) { }

    public override GH_Exposure Exposure => GH_Exposure.senary;

    protected string ToRgbaColor(System.Drawing.Color color)
    {
      // Alpha is scaled from 0–255 to 0–1 and printed with an invariant decimal point, so A=51
      // gives "0.2".
      return $"rgba({color.R}, {color.G}, {color.B}, {(color.A / 255.0).ToString(System.Globalization.CultureInfo.InvariantCulture)})";
    }
  }
}
