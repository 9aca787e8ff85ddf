/*
 * Pass-through component that produces an App Builder screen point from an optional incoming point
 * plus X and Y position strings. Index 0 is the screen point and indices 1 and 2 are X and Y, all
 * built by CreateTemplateParameter. SolveInstance uses the same indices for reading inputs and for
 * setting outputs. A given X or Y overrides the value taken from the incoming point, and the
 * resolved X and Y are sent out alongside the point.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderScreenPointComponent : AppBuilderBasePassThroughComponent
  {
    public AppBuilderScreenPointComponent()
      : base("Screen Point", "SP", "Create a point that lies on the 2D coordinates of a screen.")
    {
    }

    public override Guid ComponentGuid => new Guid( "D5CE2E8F-0ADD-4D8B-B419-FC64473AABE2" );

    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <summary>
    /// This count must match the cases CreateTemplateParameter answers; index 3 or higher returns
    /// null.
    /// </summary>
    public override int TotalParamCount => 3;

    public override IGH_Param CreateTemplateParameter( int index )
    {
      switch (index)
      {
        case 0:
          {
            return new AppBuilderScreenPointParam();
          }
        case 1:
          {
            return new AppBuilderCssUnitParam()
            {
              Name = "X Position",
              NickName = "X",
              Description = $"Position of the point in the X direction. {new AppBuilderCssUnitParam().Description}",
              MenuType = AppBuilderCssUnitMenuType.PositionX
            };
          }
        case 2:
          {
            return new AppBuilderCssUnitParam()
            {
              Name = "Y Position",
              NickName = "Y",
              Description = $"Position of the point in the Y direction. {new AppBuilderCssUnitParam().Description}",
              MenuType = AppBuilderCssUnitMenuType.PositionY
            };
          }
        default:
          {
            return null;
          }
      }
    }

    /// <summary>
    /// Only X and Y appear as inputs by default; the point input at index 0 stays hidden until
    /// shown.
    /// </summary>
    protected override int[] DefaultVisibleInputParams { get; } =
    {
      1,
      2
    };

    protected override void SolveInstance( IGH_DataAccess DA )
    {
      // Stops before any output is set when the X or Y inputs carry errors.
      if (HasInputErrors( _validationIndices ))
      {
        return;
      }

      var geo = new AppBuilderScreenPointGoo();
      if (TryGetInput( DA, 0, out AppBuilderScreenPointGoo geo_base ) && geo_base?.Value != null)
      {
        // X and Y assigned below go onto this new object, not onto geo_base.Value.
        geo.Value = new AppBuilderScreenPoint( geo_base.Value );
      }
      else
      {
        geo.Value = new AppBuilderScreenPoint();
      }

      if (TryGetInput( DA, 1, out Grasshopper.Kernel.Types.GH_String x ) && x != null)
      {
        geo.Value.X = x.Value;
      }
      if (TryGetInput( DA, 2, out Grasshopper.Kernel.Types.GH_String y ) && y != null)
      {
        geo.Value.Y = y.Value;
      }

      // This is only a warning, and the point is still output, so X or Y can be filled in by a
      // later component.
      if (string.IsNullOrEmpty( geo.Value.X ) || string.IsNullOrEmpty( geo.Value.Y ))
      {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, $"X and Y are implicitly required for a valid screen point. Ensure you define them here or downstream." );
      }

      SetOutput( DA, 0, geo );
      // The X and Y outputs give the resolved values, including any inherited from the incoming
      // point when those inputs are empty.
      SetOutput( DA, 1, geo.Value.X );
      SetOutput( DA, 2, geo.Value.Y );
    }

    private readonly static int[] _validationIndices =
    {
      1,
      2
    };
  }
}
