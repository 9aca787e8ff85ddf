/*
 * Builds the settings object for an App Builder value list: its type, whether it is searchable, a
 * display limit and per-item data keyed by name. SolveInstance starts from settings on input 0 or
 * from new ones, and overrides each field whose input supplied data. Item data is stored in a
 * dictionary whose key holds the name. Each stored copy has its Name cleared, and the name is put
 * back from the key when items are sent to output 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Undo.Actions;
using Newtonsoft.Json;
using Rhino;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using DalraDor.Properties;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderParamSettingsValueListSettingsComponent : AppBuilderBasePassThroughComponent
  {
    public AppBuilderParamSettingsValueListSettingsComponent() : base("Value List Settings", "ValueListSettings", "Create settings for value list parameters.")
    {
    }

    public override Guid ComponentGuid => new Guid("B1D94C2F-7E53-4A6B-8F20-C93E5D1A7B84");

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    public override int TotalParamCount => 5;

    public override IGH_Param CreateTemplateParameter(int index)
    {
      switch (index)
      {
        // Unlike the other inputs here, only index 0 is marked optional explicitly; the type
        // param's optional state comes from its own class.
        case 0: return new AppBuilderParamSettingsValueListSettingsParam() { Optional = true };
        case 1: return new AppBuilderValueListTypeParam();
        case 2: return new Param_Boolean()
        {
          Name = "Searchable",
          NickName = "Se",
          Description = "Whether the value list supports searching/filtering.",
          Access = GH_ParamAccess.item,
          Optional = true,
        };
        case 3: return new Param_Integer()
        {
          Name = "Limit",
          NickName = "L",
          Description = "Maximum number of items to display in the value list.",
          Access = GH_ParamAccess.item,
          Optional = true,
        };
        case 4: return new AppBuilderParamSettingsValueListItemDataParam()
        {
          Access = GH_ParamAccess.list,
        };
        default: return null;
      }
    }

    protected override int[] DefaultVisibleInputParams => [ 1, 2, 3, 4 ];

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      var outputGoo = new AppBuilderParamSettingsValueListSettingsGoo();

      if (TryGetInput(DA, 0, out AppBuilderParamSettingsValueListSettingsGoo inputGoo) && inputGoo?.Value != null)
        outputGoo.Value = inputGoo.Value.Clone();
      else
        outputGoo.Value = new AppBuilderParamSettingsValueListSettings();

      if (TryGetInput(DA, 1, out GH_String type))
      {
        // An unparsable type string is reported with the parser's message and stops the solve
        // before any output is set.
        if (!AppBuilderValueListTypeParam.TryParseTypeEnum(type.Value, out var valueListType, out var errorMessage))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, errorMessage);
          return;
        }
        outputGoo.Value.Type = valueListType;
      }

      if (TryGetInput(DA, 2, out GH_Boolean searchable))
        outputGoo.Value.Searchable = searchable.Value;

      if (TryGetInput(DA, 3, out GH_Integer limit))
        outputGoo.Value.Limit = limit.Value;

      if (TryGetInputList(DA, 4, out List<AppBuilderParamSettingsValueListItemDataGoo> itemDataGoos))
      {
        // A single warning covers any number of null or invalid items; those items are then
        // dropped by the Where filter below.
        if (!itemDataGoos.All(t => t != null && t.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some data items are invalid and will be skipped.");

        var itemDatas = itemDataGoos
          .Where(t => t != null && t.IsValid)
          .Select(t => t.Value)
          .ToList();

        // The factory instance exists only to call Create. Each item is copied by round-tripping
        // it through its JSON string, so the dictionary does not hold the incoming item objects.
        AppBuilderParamSettingsValueListItemData factory = new AppBuilderParamSettingsValueListItemData();
        Dictionary<string, AppBuilderParamSettingsValueListItemData> dict = new Dictionary<string, AppBuilderParamSettingsValueListItemData>();
        foreach (var itemData in itemDatas)
        {
          // The first item with a given name wins. For example, items named A, B and A give a
          // dictionary with keys A and B, plus one duplicate warning for the second A.
          if (dict.ContainsKey(itemData.Name))
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Duplicate item data found for name '{itemData.Name}'. Only the first one will be kept.");
          else
          {
            var copy = factory.Create(itemData.ToJsonString(), out string _);
            copy.Name = null; // Avoid name duplication since we are using the dictionary key as the name.
            dict[itemData.Name] = copy;
          }
        }

        outputGoo.Value.ItemData = dict;
      }

      SetOutput(DA, 0, outputGoo);
      // Unlike the slider components, the type, searchable flag and limit are sent out
      // unconditionally, even when no input set them.
      SetOutput(DA, 1, outputGoo.Value.Type.GetEnumMemberValue());
      SetOutput(DA, 2, outputGoo.Value.Searchable);
      SetOutput(DA, 3, outputGoo.Value.Limit);
      if (outputGoo.Value.ItemData != null)
      {
        var itemData = outputGoo.Value.ItemData
          .Select(kvp =>
          {
            var goo = new AppBuilderParamSettingsValueListItemDataGoo();
            // The stored copy is cloned before its Name is set, so restoring the name from the key
            // does not write into the dictionary entry, which keeps its cleared Name.
            var itemData = kvp.Value.Clone();
            itemData.Name = kvp.Key; // Restore name from dictionary key
            goo.Value = itemData;
            return goo;
          })
          .ToList();
        SetOutputList(DA, 4, itemData);
      }
    }
  }
}
