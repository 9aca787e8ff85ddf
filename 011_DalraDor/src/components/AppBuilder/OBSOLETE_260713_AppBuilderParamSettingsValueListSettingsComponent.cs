/*
 * Produces value list settings made of a visualization type parsed from text and an optional map
 * from item name to extra item data. The constructor attaches a fixed list of type strings to the
 * Type input. SolveInstance stops with a warning when no type text is given. It then keeps only
 * valid item data, stores each record without its name under that name as key, and sets the
 * settings goo on the output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component creating settings for a ValueList
  /// </summary>
  [Obsolete("This component is obsolete.")]
  public class OBSOLETE_260713_AppBuilderParamSettingsValueListSettingsComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Creates an instance of the component.
    /// </summary>
    public OBSOLETE_260713_AppBuilderParamSettingsValueListSettingsComponent() : base("Value List Settings", "ValueListSettings", "Create settings for value list parameters.")
    {
      // This attaches these fixed strings as selectable options for input 0, the Type text input.
      AddValueListOptions(0, new() { "dropdown", "buttonflex", "buttongroup", "carousel", "chipgroup", "color", "fullwidthcards", "grid", "imagedropdown" }, null);
    }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override System.Guid ComponentGuid => new System.Guid("E0F86E4B-DB8C-416D-AA57-B52638E7EB63");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Type", "T", "Visualization type for the value list.", GH_ParamAccess.item);
      pManager.AddParameter(new AppBuilderParamSettingsValueListItemDataParam(), "ItemData", "I", "Optional additional data related to the value list items.", GH_ParamAccess.list);
      pManager[1].Optional = true;
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderParamSettingsValueListSettingsParam(), "Settings", "S", "Settings to apply to a value list parameter.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String typeGh = null;
      string type = DA.GetData<GH_String>(0, ref typeGh) ? typeGh.Value : null;
      if (string.IsNullOrEmpty(type))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Provide a valid type.");
        return;
      }

      List<AppBuilderParamSettingsValueListItemDataGoo> itemData = new List<AppBuilderParamSettingsValueListItemDataGoo>();
      List<Models.AppBuilder.AppBuilderParamSettingsValueListItemData> g = null;
      // The list stays null when GetDataList returns false, and that leaves itemDataMap null
      // instead of an empty dictionary.
      if (DA.GetDataList(1, itemData))
      {
        if (!itemData.All(t => t != null && t.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some data items are invalid and will be skipped.");
        g = itemData.Where(t => t != null && t.IsValid).Select(t => t.Value).ToList();
      }

      var l = new Models.AppBuilder.AppBuilderParamSettingsValueListItemData();
      Dictionary<string, Models.AppBuilder.AppBuilderParamSettingsValueListItemData> itemDataMap = null;
      if (g != null)
      {
        itemDataMap = new Dictionary<string, Models.AppBuilder.AppBuilderParamSettingsValueListItemData>();
        foreach (var i in g)
        {
          // Duplicates are kept on a first-come basis. For names A, B, A the map keeps the first A
          // and B, and the second A adds one remark.
          if (itemDataMap.ContainsKey(i.Name))
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Duplicate item data found for name '{i.Name}'. Only the first one will be kept.");
            continue;
          }
          // The map stores what Create returns for the record's JSON rather than the record
          // itself, and the out value is discarded. The key is taken from the input record's Name.
          var temp = l.Create(i.ToJsonString(), out var _);
          temp.Name = null; // remove the 'name' since it identifies the item on the LHS
          itemDataMap[i.Name] = temp;
        }
      }

      // Dropdown is only the starting value. When parsing fails, the error text becomes a remark
      // and valueListType holds whatever TryParseTypeEnum wrote to its out argument.
      var valueListType = Models.AppBuilder.AppBuilderValueListType.Dropdown;
      if (!string.IsNullOrEmpty(type) && !AppBuilderValueListTypeParam.TryParseTypeEnum(type, out valueListType, out string errorMsg))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, errorMsg);
      }

      var s = new AppBuilderParamSettingsValueListSettingsGoo
      {
        Value = new Models.AppBuilder.AppBuilderParamSettingsValueListSettings
        {
          Type = valueListType,
          ItemData = itemDataMap,
        },
      };
      // ItemData can be null here, when no item data arrived, as well as a populated map.
      DA.SetData(0, s);
    }
  }
}
