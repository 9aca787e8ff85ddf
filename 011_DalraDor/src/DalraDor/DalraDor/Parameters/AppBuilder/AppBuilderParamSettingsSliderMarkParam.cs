/*
 * Grasshopper parameter carrying slider mark items, typed by the goo and model pair given to
 * AppBuilderBaseParam. It adds only identity and presentation: a fixed GUID, a context-menu link
 * to the slider settings component's input, a documentation page key and an icon.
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
  public class AppBuilderParamSettingsSliderMarkParam : AppBuilderBaseParam<AppBuilderParamSettingsSliderMarkGoo, AppBuilderParamSettingsSliderMark>
  {
    /// <summary>
    /// Saved definitions find this parameter by its GUID, so changing it breaks files that already
    /// contain it.
    /// </summary>
    public override Guid ComponentGuid => new Guid("3A6C8E1F-7D2B-4F9A-B5E3-1C8D4A7F6E2B");

    protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents =>
      new List<IContextMenuComponentInfo>()
      {
        SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderParamSettingsSliderSettingsComponent), ComponentConnectionKind.Input)
      };

    public override string DocumentationPath => "slider-mark-item-data";

    public override Bitmap ParameterIcon => Resources.AppBuilder_SliderMarkItemData_24;
  }
}
