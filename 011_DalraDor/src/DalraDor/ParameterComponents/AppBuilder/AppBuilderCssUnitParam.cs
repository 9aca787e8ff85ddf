/*
 * A string parameter for CSS unit values. It reports an error for each collected value that
 * CssUnitValidator rejects, and its context menu offers preset percentages chosen by MenuType.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Properties;
using DalraDor.Utilities;
using System;
using System.Windows.Forms;
using Rhino.ApplicationSettings;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderCssUnitParam : Param_String
  {
    /// <summary>
    /// Selects which preset list the context menu shows; None shows no presets.
    /// </summary>
    public AppBuilderCssUnitMenuType MenuType { get; set; }

    public AppBuilderCssUnitParam() : base()
    {
      Name = "CSS Unit";
      NickName = "CSS";
      Description = $"A string representing a CSS unit (px, rem, em, %, calc(), etc.)\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.";

      Category = "ElviDex";
      SubCategory = GhSelectSubCategorySwitch.AppBuilder();

      Optional = true;
    }

    public override Guid ComponentGuid => new("B5D17F81-A287-4B52-892A-DFE08479A814");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    /// Runs after base processing on the collected data. Null items and null values are skipped,
    /// NickName is passed to the validator, and each invalid value adds its own error.
    /// </summary>
    public override void PostProcessData()
    {
      base.PostProcessData();

      for (int i = 0; i < m_data.BranchCount; i++)
      {
        var branch = m_data.Branches[i];
        for (int j=0; j<branch.Count;j++)
        {
          var item = branch[j];
          if (item!=null && item.Value != null && !CssUnitValidator.Validate(item.Value, NickName, out var errorMessage))
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, errorMessage);
          }
        }
      }
    }

    public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
    {
      base.AppendAdditionalMenuItems(menu);

      //  Quick set menus
      if (Kind != GH_ParamKind.input)
      {
        return;
      }

      // Output parameters, and inputs with MenuType None, get no preset items.
      if (MenuType == AppBuilderCssUnitMenuType.None)
      {
        return;
      }

      // Used to check the preset equal to the current value. With "50%" stored, Center is checked
      // in either position menu, and Half Size in the size menu.
      var modelName = CurrentPersistentString();
      if (MenuType == AppBuilderCssUnitMenuType.PositionX)
      {
        menu.AppendPersistentStringMenuItem("Left", this, "0%", modelName == "0%");
        menu.AppendPersistentStringMenuItem("Center", this, "50%", modelName == "50%");
        menu.AppendPersistentStringMenuItem("Right", this, "100%", modelName == "100%");

        return;
      }
      if (MenuType == AppBuilderCssUnitMenuType.PositionY)
      {
        menu.AppendPersistentStringMenuItem("Top", this, "0%", modelName == "0%");
        menu.AppendPersistentStringMenuItem("Center", this, "50%", modelName == "50%");
        menu.AppendPersistentStringMenuItem("Bottom", this, "100%", modelName == "100%");

        return;
      }
      if (MenuType == AppBuilderCssUnitMenuType.Size)
      {
        menu.AppendPersistentStringMenuItem("Full Size", this, "100%", modelName == "100%");
        menu.AppendPersistentStringMenuItem("Half Size", this, "50%", modelName == "50%");
        // Percentages are written as whole numbers, so one third is stored as "33%".
        menu.AppendPersistentStringMenuItem("One Third", this, "33%", modelName == "33%");
        menu.AppendPersistentStringMenuItem("One Quarter", this, "25%", modelName == "25%");
      }
    }
    /// <summary>
    /// Returns the first item of the first persistent branch when it is a string, and null
    /// otherwise, so that no preset is checked.
    /// </summary>
    private string CurrentPersistentString()
    {
      if (!PersistentData.IsEmpty && PersistentData.PathCount > 0)
      {
        var data = PersistentData.get_Branch(0);
        if (data != null && data.Count > 0)
        {
          if (data[0] is GH_String str)
          {
            return str.Value;
          }
        }
      }
      return null;
    }
  }
}
