/*
 * Registers a Grasshopper parameter that carries ExportOptionsGoo values, with a fixed component
 * GUID, an icon from the library resources and obscure exposure.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Goos;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElviDex.Public.Grasshopper.Parameters {
  /// <summary>
  /// Implements a ExportOptionsGoo parameter.
  /// </summary>
  public class ExportOptionsParam : GH_Param<ExportOptionsGoo> {
    /// <inheritdoc />
    public ExportOptionsParam() : base(new GH_InstanceDescription("Export Options", "SdExportOption", "Contains a collection of ElviDex Export Options", "Params", "Primitive")) {
    }
    /// <summary>
    /// Grasshopper finds this parameter in saved definitions by this GUID, so changing it would
    /// stop existing files from resolving it.
    /// </summary>
    public override Guid ComponentGuid => new Guid("e1a162e8-f082-4bbf-93f2-61ebad023d44");

    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override Bitmap Icon => Properties.Resources.ExportOptions_Primitive_24;

  }
}
