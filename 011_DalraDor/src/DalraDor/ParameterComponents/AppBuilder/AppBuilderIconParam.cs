/*
 * A string parameter for an icon name, whose context menu adds a link to a list of the available
 * names.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using ElviDex.Public.Grasshopper.Menu;
using System;
using System.Windows.Forms;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderIconParam : Param_String
  {
    public override Guid ComponentGuid => new Guid("76AB3DD0-B4A7-46DB-9C8F-FD78F3261585");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    /// Menu label, reused in the description so the two match.
    /// </summary>
    private string IconsListMenuName;

    public AppBuilderIconParam() : base()
    {
      IconsListMenuName = "View Icons List";

      Name = "Icon";
      NickName = "I";
      Description = $"Right-click and select '{IconsListMenuName}' to see all of the available names.";

      Category = "ElviDex";
      SubCategory = GhSelectSubCategorySwitch.AppBuilder();

      Optional = true;
    }

    public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
    {
      base.AppendAdditionalMenuItems(menu);
      // Adds the menu item that opens the external icon list.
      menu.AppendDocumentationLink(IconsListMenuName,"https://tablericons.com/");
    }
  }
}
