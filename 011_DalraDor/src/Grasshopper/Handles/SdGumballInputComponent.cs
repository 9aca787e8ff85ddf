using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using ElviDex.Newtonsoft.Json;
using ElviDex.Public.Model;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Rhino.Misc;
using ElviDex.Common.Utilities;
using ElviDex.Public.Grasshopper;
using Rhino.Geometry;

namespace DalraDor
{
    /// <summary>
    /// Component to provide a Gumball input for users in the viewer.
    /// </summary>
    public class SdGumballInputComponent : SdInteractionInputComponent<SdGumballInputComponent.ValueDto>
    {

        // User - editable structures to set name and transform values for local test of Gumball component
        private GH_Structure<GH_String> NameFilters
        {
            get;
            set;
        } = new GH_Structure<GH_String>();

        /// <summary>
        /// Kept index-aligned with LocalTestTransforms: entry i of one pairs with entry i of the
        /// other.
        /// </summary>
        private GH_Structure<GH_String> LocalTestData
        {
            get;
            set;
        } = new GH_Structure<GH_String>();

        private GH_Structure<GH_Transform> LocalTestTransforms
        {
            get;
            set;
        } = new GH_Structure<GH_Transform>();

        // Settings
        SettingsPropsAxesDto EnableTranslationAxes { get; } = new SettingsPropsAxesDto { X = true, Y = true, Z = true };
        /// <summary>
        /// Translation and rotation start with all axes on, and scaling with all axes off. Read
        /// keeps these when the file has no matching keys.
        /// </summary>
        SettingsPropsAxesDto EnableRotationAxes { get; } = new SettingsPropsAxesDto { X = true, Y = true, Z = true };
        SettingsPropsAxesDto EnableScalingAxes { get; } = new SettingsPropsAxesDto { X = false, Y = false, Z = false };

        // Local variable, initialized with default value from settings.
        private bool Hover { get; set; } = true;

        // List of axes as strings for the combo box.
        readonly List<string> AxesStrings = new List<string>() { "X", "Y", "Z" };
        /// <summary>
        /// Static because the base constructor call cannot use instance members.
        /// </summary>
        static string defaultNickname = "GumballInput";

        // Utilities
        IRhTransformUtilities RhTransformUtilities;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SdGumballInputComponent()
          : base("Gumball Input", defaultNickname, "Allow users to select geometry in the viewer and transform it using a Gumball.")
        {
            // Resolved once here because both SolveInstance and SetDefaultValue need it to turn
            // 16-number arrays into transforms.
            RhTransformUtilities = SdForGhIocContainer.Container.Resolve<IRhTransformUtilities>();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
          base.RegisterInputParams(pManager);
        }
        
        /// <summary>
        /// Register all output parameters.
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
            // Output 0 holds the names and output 1 the matching transforms. SolveInstance writes
            // to these indices by position.
            pManager.AddTextParameter("Names", "N", "A list of transformed objects according to the name attribute of geometry displayed in the viewer.", GH_ParamAccess.list);
            pManager.AddTransformParameter("Transforms", "T", "List of transformations corresponding to the transformed objects.", GH_ParamAccess.list);
        }

        /// <summary>
        /// Computational contents for this Gumball component.
        /// </summary>
        /// <param name="DA"></param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            base.SolveInstance(DA);

            // Check if value is available for the model tree, test local otherwise.
            bool availability = ParsedValue != null;

            // Local default values
            List<string> names = new List<string>();
            // An empty array, so the outputs are empty lists rather than null when no data
            // applies.
            Transform[] transformations = new Transform[0];

            // The local test data is used only when no parsed value is present and the component
            // is not running on EC2. Otherwise, with no value, both outputs stay empty.
            if (!availability && !SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2)
            {
                // Using these values, because they should always be there.
                names = StructToList(LocalTestData);
                transformations = StructToList(LocalTestTransforms).ToArray();
                // Names and transforms must match one-to-one. The one exception is an empty
                // transform list, which is filled with identities below.
                if (names.Count != transformations.Length && transformations.Length != 0)
                    throw new Exception("Local test data must have the same length for names and transformations");

                // Example: 3 names and 0 transforms give 3 identity transforms, so the two outputs
                // always have the same count.
                if (names.Count > 0 && transformations.Length == 0)
                {
                    // Sized from names so that every name gets an identity transform.
                    transformations = new Transform[names.Count];
                    for (int i = 0; i < names.Count; i++)
                        transformations[i] = Transform.Identity;
                }
            }

            // Write to output.
            DA.SetDataList(0, availability ? ParsedValue.Names : names);
            // Names and transforms are written from the same source in both branches, so their
            // order and count stay paired.
            DA.SetDataList(1, availability ? RhTransformUtilities.ConvertDoubleArrayArrayToTransformations(ParsedValue.Transformations, false) : transformations);
        }

        /// <summary>
        /// Component icon.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
              return Properties.Resources.Gumball_Input_24;
            }
        }
        /// <summary>
        /// Globally unique identifier which is used internally and must stay unique
        /// when changing the component behavior.
        /// </summary>
        public override Guid ComponentGuid => GhParameterStaticComponentIds.ELVIDEX_GUMBALLINPUT_COMPONENT_ID;

        /// <summary>
        /// Write to local storage in Grasshopper document.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns>True on success, False on failure.</returns>
        public override bool Write(GH_IWriter writer)
        {
            // These chunk and item names must match the ones Read looks for, or the saved settings
            // are lost on reopen.
            EnableTranslationAxes.Write(writer.CreateChunk("EnableTranslationAxes"));
            EnableRotationAxes.Write(writer.CreateChunk("EnableRotationAxes"));
            EnableScalingAxes.Write(writer.CreateChunk("EnableScalingAxes"));

            NameFilters.Write(writer.CreateChunk("NameFilters"));
            LocalTestData.Write(writer.CreateChunk("LocalTestData"));
            LocalTestTransforms.Write(writer.CreateChunk("LocalTestTransforms"));

            writer.SetBoolean("Hover", Hover);

            // The base class writes its own state after the component's own chunks.
            return base.Write(writer);
        }

        /// <summary>
        /// Read from local storage in Grasshopper document.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>True on success, False on failure.</returns>
        public override bool Read(GH_IReader reader)
        {
            if (reader.ChunkExists("LocalTestTransforms"))
                LocalTestTransforms.Read(reader.FindChunk("LocalTestTransforms"));

            if (reader.ChunkExists("LocalTestData"))
                LocalTestData.Read(reader.FindChunk("LocalTestData"));

            if (reader.ChunkExists("NameFilters"))
                NameFilters.Read(reader.FindChunk("NameFilters"));

            if (reader.ItemExists("Hover"))
                Hover = reader.GetBoolean("Hover");

            // Older files store one boolean per mode rather than per axis, so each flag is copied
            // to all three axes. These reads must come before the per-axis chunks below, so that a
            // file holding both keeps the per-axis values.
            if (reader.ItemExists("EnableScaling"))
                EnableScalingAxes.X = EnableScalingAxes.Y = EnableScalingAxes.Z = reader.GetBoolean("EnableScaling");
            if (reader.ItemExists("EnableRotation"))
                EnableRotationAxes.X = EnableRotationAxes.Y = EnableRotationAxes.Z = reader.GetBoolean("EnableRotation");
            if (reader.ItemExists("EnableTranslation"))
                EnableTranslationAxes.X = EnableTranslationAxes.Y = EnableTranslationAxes.Z = reader.GetBoolean("EnableTranslation");

            // Per-axis chunks are read last and override the legacy single flags above. When
            // neither key is present, the defaults from the property initializers stay.
            if (reader.ChunkExists("EnableScalingAxes"))
                EnableScalingAxes.Read(reader.FindChunk("EnableScalingAxes"));
            if (reader.ChunkExists("EnableRotationAxes"))
                    EnableRotationAxes.Read(reader.FindChunk("EnableRotationAxes"));
            if (reader.ChunkExists("EnableTranslationAxes"))
                    EnableTranslationAxes.Read(reader.FindChunk("EnableTranslationAxes"));

            // The base class reads its own state after the component's own fields have been
            // restored.
            return base.Read(reader);
        }

        /// <summary>
        /// Create right-click menu in Grasshopper.
        /// </summary>
        /// <param name="main_menu"></param>
        public override void AppendAdditionalMenuItems(ToolStripDropDown main_menu)
        {
            base.AppendAdditionalMenuItems(main_menu);

            // Separator
            ContextMenu.ToolStripDropDownExtension.AddSeparator(main_menu);

            // User-editable inputs
            ContextMenu.ToolStripDropDownExtension.AddMultilineTextEditItem(main_menu, NameFilters, "Name filters", () => { var doc = OnPingDocument(); if (doc != null) doc.IsModified = true; }, "Set filter criteria for names of objects that can be transformed.");
            // Axis changes expire the solution. The name filter and Hover edits above and below
            // only mark the document as modified.
            ContextMenu.ToolStripDropDownExtension.AddComboBoxSideMenu(main_menu, "Translation handles", AxesStrings, EnableTranslationAxes.GetStringList(), (selected, value) => { EnableTranslationAxes.SetFromString(selected, value); ExpireSolution(true); }, "Show translation handles for the Gumball.");
            ContextMenu.ToolStripDropDownExtension.AddComboBoxSideMenu(main_menu, "Rotation handles", AxesStrings, EnableRotationAxes.GetStringList(), (selected, value) => { EnableRotationAxes.SetFromString(selected, value); ExpireSolution(true); }, "Show rotation handles for the Gumball.");
            ContextMenu.ToolStripDropDownExtension.AddComboBoxSideMenu(main_menu, "Scaling handles", AxesStrings, EnableScalingAxes.GetStringList(), (selected, value) => { EnableScalingAxes.SetFromString(selected, value); ExpireSolution(true); }, "Show scaling handles for the Gumball.");
            ContextMenu.ToolStripDropDownExtension.AddButton(main_menu, "Hover", (sender, e) => { Hover = !Hover; var doc = OnPingDocument(); if (doc != null) doc.IsModified = true; }, "Highlight hovered objects that can be transformed.", @checked: Hover);

            // Separator
            ContextMenu.ToolStripDropDownExtension.AddSeparator(main_menu);

            // User-editable local test data
            ContextMenu.ToolStripDropDownExtension.AddMultilineTextEditItem(main_menu, LocalTestData, "Local test data", () => { 
                // Editing the names discards all earlier transforms and puts in one identity per
                // entry. DataCount counts items across all branches, so the counts match even with
                // several branches.
                LocalTestTransforms.Clear(); 
                for (int i = 0; i < LocalTestData.DataCount; i++) 
                    LocalTestTransforms.Append(new GH_Transform(Transform.Identity)); 
                ExpireSolution(true); }, "Set transformed object names for local testing. This data won't be used if the model runs on ElviDex.");

            // Separator
            ContextMenu.ToolStripDropDownExtension.AddSeparator(main_menu);

            // Help button
            ContextMenu.ToolStripDropDownExtension.AddHelpButton(main_menu, "https://help.example/doc/gumball-input");
        }

        /// <summary>
        /// Utility to check if a settings object has at least one axis enabled.
        /// </summary>
        /// <param name="settingsPropsAxesDto"> The axes settings to check. </param>
        /// <returns></returns>
        private bool IsSomeAxisEnabled(SettingsPropsAxesDto settingsPropsAxesDto)
        {
            // Used to derive the single enable flags from the per-axis settings. Example: scaling
            // with X, Y and Z all false gives enableScaling false.
            return settingsPropsAxesDto.X || settingsPropsAxesDto.Y || settingsPropsAxesDto.Z;
        }

        /// <summary>
        /// Get the Gumball settings as JSON.
        /// </summary>
        public override JObject Settings => JObject.FromObject(new SettingsDto
        {
            Props = new SettingsPropsDto
            {
                EnableRotation = IsSomeAxisEnabled(EnableRotationAxes),
                EnableRotationAxes = EnableRotationAxes,
                EnableScaling = IsSomeAxisEnabled(EnableScalingAxes),
                EnableScalingAxes = EnableScalingAxes,
                EnableTranslation = IsSomeAxisEnabled(EnableTranslationAxes),
                EnableTranslationAxes = EnableTranslationAxes,
                NameFilter = StructToList(NameFilters),
                Hover = Hover
            }
        });

        /// <summary>
        /// Write default the value.
        /// </summary>
        public override JObject DefaultValue => null;

        /// <summary>
        /// This method is called by the super class when it reads a new default
        /// value string from somewhere (from being right-clicked in the Grasshopper canvas).
        /// </summary>
        /// <param name="strval">
        /// The default value string for the input component.
        /// </param>
        /// <param name="force">
        /// Wether to force the assignment of the given default value or not
        /// (independently whether the new value differs from the current one or not).
        /// </param>
        /// <param name="expire">
        /// Wether to expire the solution of this component if the
        /// new default value differs from the current one.
        /// </param>
        /// <returns>
        /// True if the default value was assigned to the parameter, false otherwise
        /// (read the comments in the source code for detailled explanations).
        /// </returns>
        public override bool SetDefaultValue(string strval, bool force, bool expire)
        {
          if (!string.IsNullOrEmpty(strval))
          {
            try
            {
              // Throws on malformed JSON, and the catch below rewraps that error.
              JObject t = JObject.Parse(strval);
              SdNewtonsoftJsonUtils.RemoveOrReplaceUndefined(t, false);

              // Check if the passed default value (in its string representation) is equal to the current one.
              // This is necessary to avoid a problem with the solving because this function is
              // called e.g. each time the Grasshopper window loses or gets focus.
              if (!force && JToken.DeepEquals(t, DefaultValue))
                // return without touching the model input because returning true
                // would trigger a call to ExpireSolution() in the super class (SdJsonInputComponentBase)
                // which we want to avoid here.
                return false;

                // At this point we know that we have to do something because either the passed
                // default value string differs from the one we currently have or the new
                // default value should be used anyway (= "force is true")

                // We try to convert the passed default value (in its string representation) back into its C# object representation.
                ValueDto value = t.ToObject<ValueDto>();
              // Validate the value
              value.Validate();
              // Write to fields for user-updatable lists
              LocalTestData.Clear();
              // Names are copied in order so that position i matches transform i.
              foreach (var t1 in value.Names)
              {
                  LocalTestData.Append(new GH_String(t1));
              }
              // This runs only after Validate, so every array has 16 elements and there is one per
              // name. That keeps LocalTestData and LocalTestTransforms index-aligned.
              var transforms = RhTransformUtilities.ConvertDoubleArrayArrayToTransformations(value.Transformations, false);
              LocalTestTransforms.Clear();
              foreach (var transform in transforms)
              {
                  LocalTestTransforms.Append(new GH_Transform(transform));
              }

              // If expire is true we call ExpireSolution() here already because this value is not set by
              // the user but by the json document parsing when the components in the
              // Grasshopper canvas are created. If we do not set True as an argument to ExpireSolution()
              // here, some problems would appear when the plugin initializes and
              // calls UpdateGeometry for the first time.
              // If expire is false, this call originated from the user and the callee will take care of calling ExpireSolution().
              if (expire) ExpireSolution(false);


              // Returning true lets the caller decide whether to expire the solution when expire
              // is false.
              return true;
            }
            catch (Exception e)
            {
              // Every failure in the try block is rethrown with the offending string attached.
              // This includes bad JSON, Validate errors and conversion errors.
              throw new ArgumentOutOfRangeException(string.Format("Could not convert value \"{0}\" to type {1}", strval, typeof(ValueDto)), e);
            }
          }
          else
          {
            // If the execution reaches here, we deal with an empty string (""), which resets the local test data.

            // Write to fields for user-updatable lists.
            if (force || LocalTestData.Count() > 0)
            {
              // Both structures are cleared together so names and transforms stay aligned.
              LocalTestData.Clear();
              LocalTestTransforms.Clear();

              // When expire is false, the caller handles expiring the solution, as in the
              // non-empty branch.
              if (expire) ExpireSolution(false);

              return true;
            }
                        
            // Nothing was stored and the reset was not forced, so the state is unchanged.
            return false;
          }
        }

        #region DTOs

        /// <summary>
        /// Data transfer object for the JSON converters.
        /// </summary>
        public class ValueDto : ISdJsonInputValue
        {
            [JsonProperty("names")]
            public List<string> Names { get; set; }

            [JsonProperty("transformations")]
            public double[][] Transformations { get; set; }

            /// <summary>
            /// Throws if either list is null, if the counts differ, or if any transformation does
            /// not have exactly 16 numbers. SetDefaultValue relies on this before it converts the
            /// arrays to transforms.
            /// </summary>
            public void Validate()
            {
                // Check for nullity of values
                if (Names == null)
                    throw new Exception("Names cannot be null");
                if (Transformations == null)
                    throw new Exception("Transformations cannot be null");

                // Check length of values
                if (Transformations.Length != Names.Count)
                    throw new Exception(string.Format("Names and Transformations must have the same length"));

                // Check length of transformations
                foreach (var t in Transformations)
                {
                  // Each transformation is a flat array of 16 numbers for a 4x4 matrix. An empty
                  // list of names with an empty list of transformations passes.
                  if (t.Length != 16)
                        throw new Exception(string.Format("Each transformation must have 16 elements"));
                }
            }
        }

        /// <summary>
        /// Used to create JSON string for settings.
        /// </summary>
        protected class SettingsDto
        {
            /// <summary>
            /// Gumball
            /// </summary>
            [JsonProperty("type")]
            public string Type => "gumball";

            /// <summary>
            /// Collection of properties.
            /// </summary>
            [JsonProperty("props")]
            public SettingsPropsDto Props { get; set; }
        }

        /// <summary>
        /// The properties of the settings.
        /// </summary>
        protected class SettingsPropsDto
        {
            [JsonProperty("enableRotation")]
            public bool EnableRotation { get; set; }

            [JsonProperty("enableRotationAxes")]
            public SettingsPropsAxesDto EnableRotationAxes { get; set; }

            [JsonProperty("enableScaling")]
            public bool EnableScaling { get; set; }

            [JsonProperty("enableScalingAxes")]
            public SettingsPropsAxesDto EnableScalingAxes { get; set; }

            [JsonProperty("enableTranslation")]
            public bool EnableTranslation { get; set; }

            [JsonProperty("enableTranslationAxes")]
            public SettingsPropsAxesDto EnableTranslationAxes { get; set; }

            [JsonProperty("nameFilter")]
            public List<string> NameFilter { get; set; }
            
            [JsonProperty("hover")]
            public bool Hover { get; set; }

        }

        /// <summary>
        /// Data transfer object for the axes settings.
        /// </summary>
        protected class SettingsPropsAxesDto
        {
            /// <summary>
            /// X
            /// </summary>
            [JsonProperty("x")]
            public bool X { get; set; }

            /// <summary>
            /// Y
            /// </summary>
            [JsonProperty("y")]
            public bool Y { get; set; }

            /// <summary>
            /// Z
            /// </summary>
            [JsonProperty("z")]
            public bool Z { get; set; }

            /// <summary>
            /// Write to Grasshopper archive.
            /// </summary>
            public bool Write(GH_IWriter writer)
            {
                writer.SetBoolean("X", X);
                writer.SetBoolean("Y", Y);
                writer.SetBoolean("Z", Z);
                return true;
            }

            /// <summary>
            /// Read from Grasshopper archive.
            /// </summary>
            public bool Read(GH_IReader reader)
            {
                // Missing items keep their current value, so a partial chunk does not reset the
                // other axes.
                if (reader.ItemExists("X")) X = reader.GetBoolean("X");
                if (reader.ItemExists("Y")) Y = reader.GetBoolean("Y");
                if (reader.ItemExists("Z")) Z = reader.GetBoolean("Z");
                return true;
            }

            /// <summary>
            /// Convert to string list.
            /// </summary>
            /// <returns></returns>
            public List<string> GetStringList()
            {
                // The order X, Y, Z matches AxesStrings, which the combo box shows.
                List<string> list = new List<string>();
                if (X) list.Add("X");
                if (Y) list.Add("Y");
                if (Z) list.Add("Z");
                return list;
            }

            /// <summary>
            /// Set values from string list.
            /// </summary>
            /// <param name="selected"></param>
            /// <param name="value"></param>
            public void SetFromString(bool selected, string value)
            {
                // Strings other than "X", "Y" or "Z" leave all axes unchanged.
                if (value == "X") X = selected;
                if (value == "Y") Y = selected;
                if (value == "Z") Z = selected;
            }
        }

        #endregion DTOs
    }
}
