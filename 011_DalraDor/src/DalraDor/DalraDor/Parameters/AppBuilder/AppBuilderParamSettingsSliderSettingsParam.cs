/*
 * Grasshopper parameter carrying slider settings, typed by the goo and model pair given to
 * AppBuilderBaseParam. It supplies a fixed GUID, a context-menu link to the input of the control
 * parameter ref component, a documentation page key and an icon.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderParamSettingsSliderSettingsParam : AppBuilderBaseParam<AppBuilderParamSettingsSliderSettingsGoo, AppBuilderParamSettingsSliderSettings>
  {
    public override Guid ComponentGuid => new Guid("8B5D2F3A-E1C4-49A7-96F8-2D7E3B1A5C4D");

    /// <summary>
    /// Builds a new list on every read. The single entry marks the linked component as a consumer
    /// through its input.
    /// </summary>
    protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents =>
      new List<IContextMenuComponentInfo>()
      {
        SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderControlParameterRefComponent), ComponentConnectionKind.Input)
      };

    public override string DocumentationPath => "slider-settings";

    public override Bitmap ParameterIcon => Resources.AppBuilder_SliderSettings_24;
  }
}
