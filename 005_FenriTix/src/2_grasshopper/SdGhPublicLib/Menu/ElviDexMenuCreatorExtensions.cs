using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElviDex.Public.Rhino.Ui;
using Grasshopper.Kernel;
using Rhino;
using ElviDex.Public.Grasshopper.Utilities;

namespace ElviDex.Public.Grasshopper.Menu
{
  public static class ElviDexMenuCreatorExtensions
  {
    /// <summary>
    /// Remove existing sub-menu items of that name, if any, and add a new menu item.
    /// </summary>
    public static ToolStripMenuItem AddSubMenuItem(
      this ToolStripDropDown menu,
      string menuItemName,
      bool checkOnClick = false,
      bool isChecked = false,
      EventHandler handler = null,
      bool enabled = true)
    {
      // remove existing items of that name
      var existingMenuItems = menu.Items.Find(menuItemName, false);
      foreach (var item in existingMenuItems)
      {
        menu.Items.Remove(item);
      }
            
      // add new item
      var loadMeshMenu = new ToolStripMenuItem(menuItemName)
      {
        Name = menuItemName,
        CheckOnClick = checkOnClick,
        Checked = isChecked,
        Enabled = enabled
      };
      if (handler != null) loadMeshMenu.Click += handler;
      menu.Items.Add(loadMeshMenu);

      return loadMeshMenu;
    }

    /// <summary>
    /// Remove existing sub-menu items of that name, if any, and add a new menu item.
    /// </summary>
    public static ToolStripMenuItem AddSubMenuItem(
      this ToolStripMenuItem item,
      string menuItemName,
      bool checkOnClick,
      bool isChecked,
      EventHandler handler)
    {
      return item.DropDown.AddSubMenuItem(menuItemName, checkOnClick, isChecked, handler);
    }

    /// <summary>
    /// Add a separator to the given menu, if it is not empty.
    /// </summary>
    public static ToolStripDropDown AddSeparator(this ToolStripDropDown menu, bool onlyIfNotEmpty = true)
    {
      var addIfEmpty = !onlyIfNotEmpty || menu.Items.Count > 0;
      var addIfDuplicate = (menu.Items.Count > 0 && menu.Items[menu.Items.Count - 1] is ToolStripSeparator);

      if (addIfEmpty && !addIfDuplicate)
        menu.Items.Add(new ToolStripSeparator());

      return menu;
    }
        
    public static ToolStripMenuItem AddSeparator(this ToolStripMenuItem item, bool onlyIfNotEmpty = true)
    {
      item.DropDown.AddSeparator(onlyIfNotEmpty);
      return item;
    }
        
    /// <summary>
    /// Add a menu item with a given url.
    /// </summary>
    public static ToolStripMenuItem AddUrlMenuItem(this ToolStripDropDown menu, string menuItemName, string url)
    {
      return menu.AddSubMenuItem(menuItemName, false, false, (_, __) => 
        RhinoUiUtils.OpenUrl(url));
    }
    

    /// <summary>
    /// Add a menu item with a given url.
    /// </summary>
    public static ToolStripMenuItem AddUrlMenuItem(this ToolStripMenuItem item, string menuItemName, string url)
    {
      item.DropDown.AddUrlMenuItem(menuItemName, url);
      return item;
    }

    
    /// <summary>
    /// Add a menu item linking to documentation on the web.
    /// </summary>
    public static ToolStripDropDown AppendDocumentationLink(
      this ToolStripDropDown menu,
      string menuItemName = "ElviDex Documentation",
      string documentationPath = null,
      string baseDocUrl = "https://help.docs.example/doc/")
    {
      if (string.IsNullOrWhiteSpace(documentationPath))
      {
        return menu;
      }

      var fullUrl = string.IsNullOrWhiteSpace(baseDocUrl)
        ? documentationPath
        : $"{baseDocUrl.TrimEnd('/')}/{documentationPath.TrimStart('/')}";

      // Add separator before and behind the documentation link
      AddSeparator(menu, true);
      var addUrlItem = AddUrlMenuItem(menu, menuItemName, fullUrl);

      // Make text bold to distinguish it from other menu items
      addUrlItem.Font = new Font(addUrlItem.Font, FontStyle.Bold);

      AddSeparator(menu, true);

      return menu;
    }

    /// <summary>
    /// Add a helper menu item, preceded by a helpers label if none exists yet.
    /// </summary>
    public static ToolStripMenuItem AppendMenuHelperItem(
      this ToolStripDropDown menu,
      string menuItemName,
      EventHandler handler,
      bool enabled = true,
      bool @checked = false)
    {
      // append a label for all the ElviDex helper menu items if none exists
      var foundLabel = menu.Items.OfType<ToolStripLabel>().Any(l => l.Text == "ElviDex Helpers:");
      if (!foundLabel)
      {
        menu.AddSeparator();
        var label = new ToolStripLabel("ElviDex Helpers:")
        {
          Font = new Font(new ToolStripLabel().Font, FontStyle.Bold)
        };
        menu.Items.Add(label);
      }

      // add the new menu item
      return menu.AddSubMenuItem(menuItemName, false, @checked, handler, enabled);
    }
        
    /// <summary>
    /// Add a menu item that instantiates a component of the given type and connects it to the given param.
    /// </summary>
    public static ToolStripMenuItem AppendSourceComponentMenuItem(
      this ToolStripDropDown menu,
      string menuItemName,
      IGH_Param param,
      IGhComponentWiring ghComponentWiring,
      Type componentType,
      bool searchForExisting = false,
      bool bypassCompatibilityCheck = false,
      Func<IGH_Component, IGH_Param, IGH_Param> customParamResolver = null,
      bool showInToolbar = true,
      bool enabled = true)
    {
      return menu.AppendMenuHelperItem(menuItemName, (s, e) =>
      {
        ghComponentWiring.InstantiateAndConnectComponent(param, componentType, searchForExisting, bypassCompatibilityCheck, customParamResolver);
      }, enabled: enabled);
    }

    /// <summary>
    /// Add a menu item that sets a single string value as persistent data of the given param.
    /// The item is enabled only if the param has no sources.
    /// Param_String / Param_GenericObject supported
    /// </summary>
    public static ToolStripMenuItem AppendPersistentStringMenuItem(
      this ToolStripDropDown menu,
      string menuItemName,
      IGH_Param param,
      string value,
      bool isChecked = false)
    {
      var menuItem = menu.AppendMenuHelperItem(menuItemName,
        PersistentDataMenuHelpers.SetPersistentString(param, "Set Persistent String"), param.SourceCount == 0, @checked: isChecked);
      menuItem.Tag = value;
      return menuItem;
    }
  }
}
