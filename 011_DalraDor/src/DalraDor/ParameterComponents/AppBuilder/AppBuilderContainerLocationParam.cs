/*
 * An input parameter for a container location that accepts a container name string, a 3D point or
 * a screen point, each kind switched on or off by a flag. A shared enum parser maps names to
 * container types. Whenever a flag changes, UpdateCachedStrings rebuilds the description and the
 * invalid-type message from the flags. After data is collected, each item is checked against the
 * flags and the parser, and errors or a warning are added without repeats. The flags are saved
 * with the document, and the context menu offers preset names, a Rhino point pick or a screen
 * point source component.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Menu;
using ElviDex.SDK.Util;
using DalraDor.Components.AppBuilder;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderContainerLocationParam : Grasshopper.Kernel.Parameters.Param_GenericObject
  {
    private string _cachedErrorInvalidType;

    /// <summary>
    /// Set once in the static constructor: the base format with the valid options already filled
    /// in, and a {0} placeholder left for the rejected name.
    /// </summary>
    public static readonly string ErrorInvalidNameFormat;
    private const string ErrorInvalidNameFormatBase = "The container name \"{0}\" is not one of the predefined ones ({1}).";
    public const string ErrorMissingLocation = "Provide a location.";

    /// <summary>
    /// Shared by all instances and created in the static constructor.
    /// </summary>
    private static readonly EnumParser<AppBuilderContainerTypeEnum> _parser;


    #region Overrides

    public override Guid ComponentGuid => new("03AA3295-8B00-4475-B3B0-F44CB8DF87B7");
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    public AppBuilderContainerLocationParam() : base()
    {
      // The flags are assigned through their backing fields so that the setters don't rebuild the
      // strings three times. The single UpdateCachedStrings call below fills Description and
      // ErrorInvalidType once.
      _allowSetString = true;
      _allowSet3DPoint = true;
      _allowSetScreenPoint = true;
      NoStandardLocationWarning = "The location is set to a custom name which is not supported by the ElviDex AppBuilder frontend. You can use custom names in custom made frontends.";


      Name = "Location";
      NickName = "L";

      Category = "ElviDex";
      SubCategory = GhSelectSubCategorySwitch.AppBuilder();

      Optional = true;
      UpdateCachedStrings();
    }
    #endregion


    #region Properties

    private bool _allowSetString;
    private bool _allowSet3DPoint;
    private bool _allowSetScreenPoint;
    private string NoStandardLocationWarning;

    /// <summary>
    /// Each setter returns early when the value is unchanged and otherwise rebuilds the cached
    /// strings, so the help text and the error text follow the flags.
    /// </summary>
    public bool AllowSetString
    {
      get => _allowSetString;
      set
      {
        if (_allowSetString == value) return;
        _allowSetString = value;
        UpdateCachedStrings();
      }
    }
    public bool AllowSet3DPoint
    {
      get => _allowSet3DPoint;
      set
      {
        if (_allowSet3DPoint == value) return;
        _allowSet3DPoint = value;
        UpdateCachedStrings();
      }
    }
    public bool AllowSetScreenPoint
    {
      get => _allowSetScreenPoint;
      set
      {
        if (_allowSetScreenPoint == value) return;
        _allowSetScreenPoint = value;
        UpdateCachedStrings();
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns null when the parser has no description for the type. UpdateCachedStrings then
    /// treats that point kind as disallowed.
    /// </summary>
    public static string GetEnumsDescription(AppBuilderContainerTypeEnum type)
    {
      return _parser.EnumDescriptionsDict.TryGetValue(type, out string value) ? value : null;
    }

    public string ErrorInvalidType => _cachedErrorInvalidType;

    /// <summary>
    /// Builds the help text in three parts: the allowed container names, the allowed point kinds,
    /// and a note that points create floating containers. It then builds the invalid-type error
    /// from the same flags.
    /// </summary>
    private void UpdateCachedStrings()
    {
      var anchor3dName = GetEnumsDescription(AppBuilderContainerTypeEnum.Anchor3d);
      var anchor2dName = GetEnumsDescription(AppBuilderContainerTypeEnum.Anchor2d);
      // A point kind counts only when its flag is on and the parser describes it.
      var has3dPoint = AllowSet3DPoint && anchor3dName != null;
      var hasScreenPoint = AllowSetScreenPoint && anchor2dName != null;
      var allowsStringContainerNames = AllowSetString;

      var locationString = "Location of the container.";
      var validOptions = new List<string>();
      if (allowsStringContainerNames)
      {
        // Anchor types are points rather than names, so they are left out of the string options.
        foreach (var kvp in _parser.ValidEnumDescriptionsDict)
        {
          switch (kvp.Key)
          {
            case AppBuilderContainerTypeEnum.Anchor3d:
            case AppBuilderContainerTypeEnum.Anchor2d:
              continue;
            default:
              validOptions.Add(kvp.Value);
              break;

          }
        }
      }
      string validOptionsString;
      // Joins quoted names with commas and a final "and", so A, B, C gives "A", "B" and "C". A
      // single name is only quoted, and no names give an empty string.
      if (validOptions.Count > 1)
      {
        var valids = validOptions.Select(x => $"\"{x}\"").ToList();
        validOptionsString = string.Join(", ", valids.Take(valids.Count - 1)) + " and " + valids.Last();
      }
      else if (validOptions.Count == 1)
      {
        validOptionsString = $"\"{validOptions.First()}\"";
      }
      else
      {
        validOptionsString = string.Empty;
      }

      var hasContainerNames = !string.IsNullOrEmpty(validOptionsString);
      if (hasContainerNames)
      {
        locationString += " Options are " + validOptionsString;
      }
      // When there are names, the point kinds continue the same sentence after a comma; otherwise
      // they start their own "Option is/Options are" sentence. With names but no points, only a
      // closing period is added. With neither, the text stays "Location of the container.".
      if (hasContainerNames && (has3dPoint || hasScreenPoint))
      {
        if (has3dPoint && hasScreenPoint)
        {
          locationString += $", a {anchor3dName}, or a {anchor2dName}.";
        }
        else if (has3dPoint)
        {
          locationString += $", or a {anchor3dName}.";
        }
        else if (hasScreenPoint)
        {
          locationString += $", or a {anchor2dName}.";
        }
      }
      else if (has3dPoint || hasScreenPoint)
      {
        if (has3dPoint && hasScreenPoint)
        {
          locationString += $" Options are a {anchor3dName}, or a {anchor2dName}.";
        }
        else if (has3dPoint)
        {
          locationString += $" Option is a {anchor3dName}.";
        }
        else if (hasScreenPoint)
        {
          locationString += $" Option is a {anchor2dName}.";
        }
      }
      else
      {
        if (hasContainerNames)
        {
          locationString += ".";
        }
      }

      // Depends only on which point kinds count, not on the names.
      if (has3dPoint && hasScreenPoint)
      {
        locationString += $" {anchor3dName}s and {anchor2dName}s will create floating containers on top of the viewer.";
      }
      else if (has3dPoint)
      {
        locationString += $" {anchor3dName}s will create floating containers on top of the viewer.";
      }
      else if (hasScreenPoint)
      {
        locationString += $" {anchor2dName}s will create floating containers on top of the viewer.";
      }

      Description = locationString + $"\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.";

      // Lists each accepted kind. With nothing allowed it falls back to "a valid input", so the
      // message is never empty.
      var list = new List<string>();
      if (allowsStringContainerNames)
      {
        list.Add("a string");
      }
      if (has3dPoint)
      {
        list.Add("a " + anchor3dName);
      }
      if (hasScreenPoint)
      {
        list.Add("a " + anchor2dName);
      }
      if (list.Count == 0)
      {
        list.Add("a valid input");
      }
      // With a string and both point kinds allowed, the result is "Location must be a string, a
      // <3D description>, or a <2D description>.". With only strings it is "Location must be a
      // string.".
      if (list.Count > 1)
      {
        _cachedErrorInvalidType = $"Location must be {string.Join(", ", list.GetRange(0, list.Count - 1))}, or {list[list.Count - 1]}.";
      }
      else
      {
        _cachedErrorInvalidType = $"Location must be {list[0]}.";
      }
    }

    /// <summary>
    /// Runs before the first instance is built, so _parser exists when the constructor first calls
    /// UpdateCachedStrings.
    /// </summary>
    static AppBuilderContainerLocationParam()
    {
      _parser = new(AppBuilderContainerTypeEnum.Unknown, "and");
      // Passing "{0}" as the first argument leaves a {0} placeholder in the result, so the name
      // can be filled in later while the option list is fixed now.
      ErrorInvalidNameFormat = string.Format(ErrorInvalidNameFormatBase, "{0}", _parser.ValidOptionsString);
    }


    /// <summary>
    /// Hands the parser the unformatted base format and the missing-location text. The matched type
    /// and any error come back through the out parameters.
    /// </summary>
    public static bool TryParseLocationEnum(string locationStr, out AppBuilderContainerTypeEnum locationEnum, out string errorMessage)
    {
      return _parser.TryParse(locationStr, ErrorInvalidNameFormatBase, ErrorMissingLocation, out locationEnum, out errorMessage);
    }

    /// <summary>
    /// Output parameters are not checked. hasInvalidType limits the invalid-type error for
    /// disallowed item kinds to one message, and errorMessages keeps any parser error or warning
    /// text from being added twice.
    /// </summary>
    protected override void OnVolatileDataCollected()
    {
      base.OnVolatileDataCollected();
      if (Kind == GH_ParamKind.output)
      {
        return;
      }
      var hasInvalidType = false;
      var errorMessages = new HashSet<string>();
      foreach (var goo in VolatileData.AllData(true))
      {
        if (goo is GH_String stringGoo && stringGoo.Value != null)
        {
          if (!AllowSetString)
          {
            if (!hasInvalidType)
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ErrorInvalidType);
              hasInvalidType = true;
            }
            continue;
          }
          // A non-empty name that the parser rejects is only warned about, as a custom name for
          // custom frontends. An empty string gets the parser's error instead.
          if (!TryParseLocationEnum(stringGoo.Value, out var locationAnchorType, out var errorMessage))
          {
            if (!string.IsNullOrEmpty(stringGoo.Value))
            {
              if (errorMessages.Add(NoStandardLocationWarning))
              {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, NoStandardLocationWarning);
              }
            }
            else if (errorMessages.Add(errorMessage))
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, errorMessage);
            }
            continue;
          }

          // The parser can match anchor names given as strings, so these are rejected when their
          // point kind is off.
          if ((locationAnchorType == AppBuilderContainerTypeEnum.Anchor3d && !AllowSet3DPoint)
            || (locationAnchorType == AppBuilderContainerTypeEnum.Anchor2d && !AllowSetScreenPoint))
          {
            if (errorMessages.Add(ErrorInvalidType))
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ErrorInvalidType);
            }
          }
        }
        else if (goo is GH_Point)
        {
          if (!AllowSet3DPoint && !hasInvalidType)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ErrorInvalidType);
            hasInvalidType = true;
          }
        }
        else if (goo is AppBuilderScreenPointGoo)
        {
          if (!AllowSetScreenPoint && !hasInvalidType)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ErrorInvalidType);
            hasInvalidType = true;
          }
        }
        else if (!hasInvalidType)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ErrorInvalidType);
          hasInvalidType = true;
        }
      }
    }

    #endregion


    #region Read/Write

    /// <summary>
    /// Writes the three flags before the base data, under the same keys that Read looks for.
    /// </summary>
    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      //  Write settings
      writer.SetBoolean("AllowSetString", AllowSetString);
      writer.SetBoolean("AllowSet3DPoint", AllowSet3DPoint);
      writer.SetBoolean("AllowSetScreenPoint", AllowSetScreenPoint);

      return base.Write(writer);
    }

    /// <summary>
    /// Keys that are absent leave the constructor defaults in place. Assigning through the
    /// properties rebuilds the cached strings.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
      //  Read settings
      if (reader.ItemExists("AllowSetString"))
        AllowSetString = reader.GetBoolean("AllowSetString");
      if (reader.ItemExists("AllowSet3DPoint"))
        AllowSet3DPoint = reader.GetBoolean("AllowSet3DPoint");
      if (reader.ItemExists("AllowSetScreenPoint"))
        AllowSetScreenPoint = reader.GetBoolean("AllowSetScreenPoint");
      return base.Read(reader);
    }

    #endregion


    #region Menu

    private IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>()
    {
      SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderStaticContainerComponent), ComponentConnectionKind.Source, showInToolbar: false),
      SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderFloatingContainerComponent), ComponentConnectionKind.Source, showInToolbar: false),
      SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderContainerMobileFallbackComponent), ComponentConnectionKind.Source, showInToolbar: false),
    };

    /// <summary>
    /// Adds the shared quick-set entries for wiring source components. For input parameters only,
    /// it then adds one item for each valid container type that the flags allow.
    /// </summary>
    public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
    {
      base.AppendAdditionalMenuItems(menu);

      //  Quick set menus
      SdForGhIocContainer.GhParamContextMenuBuilder.BuildMenu(this, menu, null, SourceTargetComponents);


      if (Kind != GH_ParamKind.input)
      {
        return;
      }

      var modelName = PersistentDataMenuHelpers.GetCurrentPersistentString(this);

      foreach (var kvp in _parser.ValidEnumDescriptionsDict)
      {
        var type = kvp.Key;
        var description = kvp.Value;
        if (type == AppBuilderContainerTypeEnum.Anchor3d)
        {
          if (AllowSet3DPoint)
          {
            // Enabled only while nothing is wired in, because the picked point is stored as
            // persistent data.
            menu.AppendMenuHelperItem($"Set {description}", Menu_SetPointClicked, SourceCount == 0);
          }
        }
        else if (type == AppBuilderContainerTypeEnum.Anchor2d)
        {
          if (AllowSetScreenPoint)
          {
            // Screen points come from wiring in an AppBuilderScreenPointComponent as a source, not
            // from persistent data.
            menu.AppendSourceComponentMenuItem($"Set {description}", this, SdForGhIocContainer.GhComponentWiring, typeof(AppBuilderScreenPointComponent), showInToolbar: false, enabled: true);
          }
        }
        else
        {
          if (!AllowSetString)
          {
            continue;
          }

          // The stored value is the lowercased enum member name, while the menu shows the
          // description. The item is checked when this value matches the current persistent
          // string.
          var containerName = type.ToString().ToLower();
          menu.AppendPersistentStringMenuItem(description, this, containerName, modelName == containerName);
        }
      }
    }

    /// <summary>
    /// Lets the user pick a point in Rhino and stores it as the parameter's only persistent value.
    /// </summary>
    private void Menu_SetPointClicked(object sender, EventArgs e)
    {
      if (SourceCount > 0) return;

      var ghEditor = Grasshopper.Instances.DocumentEditor;
      if (ghEditor == null) return;

      var p3d = new Rhino.Input.Custom.GetPoint();
      p3d.SetCommandPrompt("Set 3D point for container location");
      var res = p3d.Get();
      // Called before the result check, so the editor is restored even when the pick is cancelled.
      ghEditor.FadeIn();
      if (res != Rhino.Input.GetResult.Point) return;

      // The undo record is taken before clearing so the previous value can be restored.
      // ExpireSolution(true) then recomputes with the new point.
      RecordUndoEvent("Set Location Point");
      PersistentData.Clear();
      PersistentData.Append(new GH_Point(p3d.Point()));
      ExpireSolution(true);
    }

    #endregion
  }
}
