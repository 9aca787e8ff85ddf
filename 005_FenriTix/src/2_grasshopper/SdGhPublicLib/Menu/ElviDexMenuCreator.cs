/*
 * Adds a top-level "ElviDex" dropdown to Grasshopper's main menu strip and makes it available for
 * other code to fill. PriorityLoad registers the category icon and symbol, then runs OnStartup on
 * a background task so loading can proceed. OnStartup polls every 200 ms until the document editor
 * and its menu strip exist, finds or creates the dropdown on the Rhino UI thread, then publishes
 * this instance through SdTopLevelMenuServer. The Add* methods forward to the dropdown, so
 * PopulateTopLevel must have run before they are called.
 */
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Rhino;
using ElviDex.Public.Rhino.Ui;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElviDex.Public.Grasshopper.Menu
{
  /// <summary>
  /// Assembly priority class that adds a "ElviDex" menu item in Grasshopper.
  /// </summary>
  public class ElviDexMenuCreator : GH_AssemblyPriority
  {
    private ToolStripMenuItem? ElviDexMenuDropdown;

    public override GH_LoadingInstruction PriorityLoad()
    {
      Instances.ComponentServer.AddCategoryIcon("ElviDex", ElviDex.Public.Properties.Resources.sd_logo_category_tab);
      Instances.ComponentServer.AddCategorySymbolName("ElviDex", 'S');

      var task = new Task(OnStartup);
      task.Start();
      return GH_LoadingInstruction.Proceed;
    }


    private void OnStartup()
    {
      GH_DocumentEditor editor = null;
      while (editor == null || editor.MainMenuStrip == null)
      {
        editor = Instances.DocumentEditor;
        Thread.Sleep(200);
      }
      RhinoAppUtils.InvokeOnRhinoUiThread(() =>
      {
        return PopulateTopLevel(editor.MainMenuStrip);
      });

      // Assigning Creator raises SdMenuCreatorInitialized, which signals subscribers that they can
      // start adding items.
      SdTopLevelMenuServer.Creator = this;
    }

    private ToolStripMenuItem PopulateTopLevel(MenuStrip mms)
    {
      // Searches only the top-level items. An existing dropdown named "ElviDex" is reused, so the
      // menu is never added twice.
      var ssItems = mms.Items.Find("ElviDex", false);
      if (ssItems.Length == 0)
      {
        ElviDexMenuDropdown = new ToolStripMenuItem("ElviDex")
        {
          Name = "ElviDex"
        };
        mms.Invoke(
          (MethodInvoker)(() => { mms.Items.Add(ElviDexMenuDropdown); })
        );
      }
      else
      {
        ElviDexMenuDropdown = ssItems[0] as ToolStripMenuItem;
      }

      return ElviDexMenuDropdown;
    }

    public ToolStripMenuItem AddSubMenuItem(string menuItemName, bool checkOnClick = false, bool isChecked = false, EventHandler handler = null)
    {
      return ElviDexMenuDropdown.AddSubMenuItem(menuItemName, checkOnClick, isChecked, handler);
    }

    public ToolStripMenuItem AddSeparator(bool onlyIfNotEmpty = true)
    {
      return ElviDexMenuDropdown.AddSeparator(onlyIfNotEmpty);
    }

    public ToolStripMenuItem AddUrlMenuItem(string name, string url)
    {
      return ElviDexMenuDropdown.AddUrlMenuItem(name, url);
    }
  }
}
