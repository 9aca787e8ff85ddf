using Grasshopper.Kernel.Data;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System;
using System.Windows.Forms;
using System.Linq;

namespace ElviDex.Public.Grasshopper.Menu
{
  /// <summary>
  /// Utility methods used to assist in creating GhaParameter context menu.
  /// A subclass of GH_PersistentParameter will need a different implementation.
  /// </summary>
  public static class PersistentDataMenuHelpers
  {
    /// <summary>
    /// Gets a click handler that modifies the param's persistent data if the param has no sources,
    /// sets the value from the menu item, expires the solution.
    /// </summary>
    public static EventHandler SetPersistentString(IGH_Param param, string undoRecordName = "Set Persistent String")
    {
      void SetValue(object sender, EventArgs e)
      {
        if(param.SourceCount > 0)
          return;

        if(!(sender is ToolStripMenuItem item && item.Tag is string tag))
          return;

        param.RecordUndoEvent(undoRecordName);

        if(param is Param_String paramString)
        {
          SetPersistentString(paramString.PersistentData, tag);
        }
        else if (param is Param_GenericObject paramGeneric)
        {
          SetPersistentString(paramGeneric.PersistentData, tag);
        }

        param.ExpireSolution(true);
      }

      return SetValue;
    }

    /// <summary>
    /// Only [0][0] will be checked for null or emptiness
    /// Param_String / Param_GenericObject supported
    /// </summary>
    public static string? GetCurrentPersistentString(IGH_Param param)
    {
      if (param is Param_String paramString)
      {
        return GetPersistentString(paramString.PersistentData);
      }
      else if (param is Param_GenericObject paramGeneric)
      {
        return GetPersistentString(paramGeneric.PersistentData);
      }

      return null;
    }

    static void SetPersistentString<T>(GH_Structure<T> data, string val) where T : IGH_Goo
    {
      data.Clear();
      data.Append((T)(IGH_Goo)new GH_String(val));
    }

    static string? GetPersistentString<T>(GH_Structure<T>? data) where T : IGH_Goo
    {
      if (data is null || data.IsEmpty || data.PathCount <= 0)
        return null;

      var branch = data.get_Branch(0);
      if (branch is null || branch.Count <= 0)
        return null;

      if (branch[0] is GH_String ghString)
        return ghString.Value;

      return null;
    }
  }
}
