/*
 * Supplies a Grasshopper component with one added output listing object names. If the base class
 * has parsed an incoming value (ParsedValue), that value's Names go out. Otherwise the stored
 * default names go out, or an empty list when RunningOnEC2 is set. The min and max counts, name
 * filters, hover flag and default names are edited from the context menu, saved by Write and
 * restored by Read, and published as JSON through Settings and DefaultValue. CheckConstraints ties
 * the default names to the min/max range, and SetDefaultValue replaces the defaults from a JSON
 * string.
 */
using Grasshopper.Kernel;
using ElviDex.Common.Utilities;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Rhino.Ui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel.Types;
using DalraDor.ContextMenu;
using Grasshopper.Kernel.Data;

namespace DalraDor
{
  public class SdSelectionInputComponent
    : SdInteractionInputComponent<SdSelectionInputComponent.ValueDto>
  {
    /// <summary>
    /// JSON payload of a selection, a single names array. Validate throws when names was missing or
    /// null, but an empty array passes.
    /// </summary>
    public class ValueDto : ISdJsonInputValue
    {
      [JsonProperty("names")]
      public List<string> Names
      { get; set; }
        
      public void Validate()
      {
        if (Names == null)
          throw new Exception("Names cannot be null");
      }
    }
    
    /// <summary>
    /// Serialized into the Settings JObject. Type has only a getter, so it always serializes as the
    /// fixed string "selection" next to the props object.
    /// </summary>
    protected class SettingsDto
    {
      [JsonProperty("type")]
      public string Type
      {
        get
        {
          return "selection";
        }
      }
      
      [JsonProperty("props")]
      public SettingsPropsDto Props { get; set; }
    }

    protected class SettingsPropsDto
    {
      [JsonProperty("minimumSelection")]
      public int MinimumSelection { get; set; }
      
      [JsonProperty("maximumSelection")]
      public int MaximumSelection { get; set; }
      
      [JsonProperty("nameFilter")]
      public List<string> NameFilter { get; set; }
      
      [JsonProperty("hover")]
      public bool Hover { get; set; }
    }
    
    /// <summary>
    /// Both counts start at 1, so a new component asks for exactly one object. The menu handlers
    /// below keep Min no greater than Max.
    /// </summary>
    private int MinObjectsSelected { get; set; } = 1;
    private int MaxObjectsSelected { get; set; } = 1;
    /// <summary>
    /// Name filters and default names are kept as GH_Structure trees because the multiline
    /// text-edit menu items take them directly and Write stores them as chunks.
    /// </summary>
    private GH_Structure<GH_String> NameFilters { get; set; } = new GH_Structure<GH_String>();
    private GH_Structure<GH_String> DefaultValueData { get; set; } = new GH_Structure<GH_String>();
    
    private bool Hover { get; set; } = true;

    private static string defaultNickname = "SelectInput";

    public SdSelectionInputComponent() : base("Selection Input", defaultNickname, "Allow users to select geometry in the viewer and retrieve the names of selected objects.") { }
    
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
        base.RegisterOutputParams(pManager);
      
        pManager.AddTextParameter("Names",
          "N",
          "A list of selected objects according to the name attribute of geometry displayed in the viewer.",
          GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      base.SolveInstance(DA);

      var has_stream = ParsedValue != null;
      // A parsed incoming value wins over the defaults. Index 0 is used, so this output is
      // expected to be the first one.
      DA.SetDataList(0,
        has_stream ? ParsedValue.Names : (SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2 ? new List<string>() : StructToList(DefaultValueData)));
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.Selection_Input_24;

    public override Guid ComponentGuid => GhParameterStaticComponentIds.ELVIDEX_SELECTIONINPUT_COMPONENT_ID;

    #region I/O

    /// <summary>
    /// Writes the two counts, both name trees as chunks and the hover flag, then lets the base
    /// write its own state. Read uses the same keys.
    /// </summary>
    public override bool Write(GH_IWriter writer)
    {
      writer.SetInt32("MinObjectsSelected", MinObjectsSelected);
      writer.SetInt32("MaxObjectsSelected", MaxObjectsSelected);
      
      NameFilters.Write(writer.CreateChunk("NameFilters"));
      
      DefaultValueData.Write(writer.CreateChunk("DefaultValue"));
      
      writer.SetBoolean("Hover", Hover);
      
      return base.Write(writer);
    }

    /// <summary>
    /// Each entry is read only when present, so a file missing a key leaves that property at its
    /// current value (1, 1, empty trees and hover on for a new component).
    /// </summary>
    public override bool Read(GH_IReader reader)
    {
      if (reader.ChunkExists("DefaultValue"))
        DefaultValueData.Read(reader.FindChunk("DefaultValue"));
      
      if (reader.ChunkExists("NameFilters"))
        NameFilters.Read(reader.FindChunk("NameFilters"));
      
      if (reader.ItemExists("MinObjectsSelected"))
        MinObjectsSelected = reader.GetInt32("MinObjectsSelected");
      
      if (reader.ItemExists("MaxObjectsSelected"))
        MaxObjectsSelected = reader.GetInt32("MaxObjectsSelected");
      
      if (reader.ItemExists("Hover"))
        Hover = reader.GetBoolean("Hover");
      
      return base.Read(reader);
    }

    #endregion
    
    /// <summary>
    /// Passes when there are no default names or their count lies within [Min, Max]. For example,
    /// with Min 2 and Max 3, zero names pass, one or four fail, and two pass. With show set, a
    /// failure is also displayed as an error; the result is returned either way.
    /// </summary>
    private bool CheckConstraints(bool show=true)
    {
      var nr_selected = StructToList(DefaultValueData).Count;
      
      if (nr_selected > 0)
        if (nr_selected < MinObjectsSelected || nr_selected > MaxObjectsSelected)
        {
          if (show)
            RhinoUiUtils.DisplayError($"Please provide between {MinObjectsSelected} and {MaxObjectsSelected} default object names, otherwise they will be ignored.");
          return false;
        }
      
      return true;
    }

    public override void AppendAdditionalMenuItems(ToolStripDropDown main_menu)
    {
      base.AppendAdditionalMenuItems(main_menu);

      main_menu.AddSeparator();

      // Editing the filters only marks the document modified without re-solving, because
      // NameFilters feeds Settings and not the output.
      main_menu.AddMultilineTextEditItem(
        NameFilters,
        "Name filters",
        () =>
        {
          var doc = OnPingDocument();
          if (doc != null)
            doc.IsModified = true;
        },
        "Set filter criteria for names of objects that can be selected."
        );

      main_menu.AddNumberInputSideMenu(
        "Min. objects selected",
        MinObjectsSelected,
        (val) =>
        {
          // Raising Min above Max drags Max along: Min 4 with Max 2 becomes 4/4. The default names
          // are then rechecked against the new range.
          MinObjectsSelected = (int) val;
          if (MinObjectsSelected > MaxObjectsSelected)
            MaxObjectsSelected = MinObjectsSelected;

          var doc = OnPingDocument();
          if (doc != null)
            doc.IsModified = true;

          CheckConstraints(true);
        },
        (failed_reason) => { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, failed_reason); },
        null,
        null,
        0,
        0,
        false,
        "The user will be asked to select at least this number of objects."
      );

      main_menu.AddNumberInputSideMenu(
        "Max. objects selected",
        MaxObjectsSelected,
        (val) =>
        {
          // Lowering Max below Min pulls Min down: Max 1 with Min 3 becomes 1/1.
          MaxObjectsSelected = (int) val;
          if (MinObjectsSelected > MaxObjectsSelected)
            MinObjectsSelected = MaxObjectsSelected;

          var doc = OnPingDocument();
          if (doc != null)
            doc.IsModified = true;

          CheckConstraints(true);
        },
        (failed_reason) => { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, failed_reason); },
        null,
        null,
        1,
        0,
        false,
        "The user will not be able to select more than this number of objects."
      );

      Menu_AppendItem(main_menu, "Hover", (sender, e) =>
      {
        Hover = !Hover;
          
        var doc = OnPingDocument();
        if (doc != null)
          doc.IsModified = true;
      }, true, Hover);
      
      main_menu.AddSeparator();
      
      main_menu.AddMultilineTextEditItem(
        DefaultValueData,
        "Default value",
        () =>
        {
          // Warns when the new default count is out of range, then expires the solution so
          // SolveInstance outputs the new defaults.
          CheckConstraints(true);
          ExpireSolution(true);
        },
        "Set object names that should be selected by default."
      );
      
      main_menu.AddSeparator();
      
      main_menu.AddHelpButton("https://help.elvidex.com/doc/selection-input");
    }
    
    public override JObject Settings
    {
      get
      {
        // NameFilters is converted to a plain list so the props serialize as a JSON array.
        return JObject.FromObject(new SettingsDto()
        {
          Props = new SettingsPropsDto()
          {
            MinimumSelection = MinObjectsSelected,
            MaximumSelection = MaxObjectsSelected,
            NameFilter = StructToList(NameFilters),
            Hover = Hover
          }
        });
      }
    }

    public override JObject DefaultValue
    {
      get
      {
        // Check constraints.
        if (!CheckConstraints(false))
          return null;
        
        var nr_selected = StructToList(DefaultValueData).Count;
        if (nr_selected == 0)
          return null;
        
        return JObject.FromObject(
          new ValueDto() { Names = StructToList(DefaultValueData) }
        );
      }
    }

    /// <summary>
    /// True exactly when DefaultValue would return a non-null object.
    /// </summary>
    private bool IsDefaultValueSet
    {
      get
      {
        // Check constraints.
        if (!CheckConstraints(false))
          return false;
        
        var nr_selected = StructToList(DefaultValueData).Count;
        if (nr_selected == 0)
          return false;
        
        return true;
      }
    }
    
    /// <inheritdoc />
    public override bool SetDefaultValue(string strval, bool force, bool expire)
    {
      // A non-empty string is parsed as JSON, cleaned by RemoveOrReplaceUndefined and compared
      // with the current DefaultValue. Unless force is set, an equal value returns false and
      // changes nothing.
      if (!string.IsNullOrEmpty(strval))
      {
        try
        {
          var new_val = JObject.Parse(strval);
          new_val.RemoveOrReplaceUndefined();

          if (!force && JToken.DeepEquals(new_val, DefaultValue))
            return false;

          // A missing names property makes Validate throw. That failure, like any parse failure,
          // is rethrown by the catch as ArgumentOutOfRangeException quoting the original string.
          var dto = new_val.ToObject<ValueDto>();
          dto.Validate();
          
          // Set the default value.
          DefaultValueData.Clear();
          // Names are appended in order; duplicates are kept.
          foreach (var name in dto.Names)
            DefaultValueData.Append(
              new GH_String(name)
            );
          
          
          // ExpireSolution(false) expires the component without forcing an immediate recompute.
          // True reports that the defaults changed.
          if (expire)
            ExpireSolution(false);

          return true;
        }
        catch (Exception e)
        {
          throw new ArgumentOutOfRangeException($"Could not convert value \"{strval}\" to type {typeof(ValueDto)}", e);
        }
      }
      else
      {
        // A null or empty string clears the defaults only if force is set or a valid, non-empty
        // default exists. A stored list that fails CheckConstraints counts as unset here, so
        // without force it stays in place and false is returned.
        if (force || IsDefaultValueSet)
        {
          // Set the default value.
          DefaultValueData.Clear();
          
          if (expire)
            ExpireSolution(false);

          return true;
        }
        else
          return false;
      }
    }
  }
}
