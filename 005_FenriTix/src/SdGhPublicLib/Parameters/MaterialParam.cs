/*
 * Defines a persistent Grasshopper parameter for MaterialGoo values, which can hold internalised
 * data, but switches off the prompts for setting that data by hand.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Goos;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace ElviDex.Public.Grasshopper.Parameters {
  public class MaterialParam : GH_PersistentParam<MaterialGoo> {
    public MaterialParam() : base(new GH_InstanceDescription("Material", "Mat", "Contains a collection of ElviDex materials.", "Params", "Primitive")) {
    }

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    public override Guid ComponentGuid => new Guid("38235271-8BA8-4016-9730-783F841D44F8");

    protected override Bitmap Icon => Properties.Resources.Material_Primitive_24;
    /// <summary>
    /// Both prompts return cancel, so the user can never pick materials interactively; values come
    /// only from wires or from stored persistent data.
    /// </summary>
    protected override GH_GetterResult Prompt_Plural(ref List<MaterialGoo> values) {
      return GH_GetterResult.cancel;
    }
    protected override GH_GetterResult Prompt_Singular(ref MaterialGoo value) {
      return GH_GetterResult.cancel;
    }
    /// <summary>
    /// Both overrides are left empty, so no prompt entries are added to the context menu.
    /// </summary>
    protected override void Menu_AppendPromptMore(ToolStripDropDown menu) {
    }
    protected override void Menu_AppendPromptOne(ToolStripDropDown menu) {
    }
  }
}
