/*
 * Builds one web-app container from a required name plus optional tab and widget lists and sends
 * it out as a single container item. A name that does not parse to a known container type still
 * produces a container but raises a warning. Null or invalid tabs and widgets are dropped with a
 * warning. A missing tabs or widgets input leaves that list null rather than empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
    public class AppBuilderBuildContainerComponent : AppBuilderBaseComponent
    {
        public AppBuilderBuildContainerComponent() : base("Build Container", "BuildContainer", "Build a container for the web application, including a list of tabs and/or widgets.") { }

        public override Guid ComponentGuid => new Guid("7DEA51AC-6787-4DCC-9D42-0C2288E883FB");
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "A name for the container. Use \"left\", \"right\", \"top\" and \"bottom\" to influence the default template.", GH_ParamAccess.item);
            pManager.AddParameter(new AppBuilderTabParam(), "Tabs", "T", "A list of tabs to structure the container.", GH_ParamAccess.list);
            pManager.AddParameter(new AppBuilderWidgetGenericParam(), "Widgets", "W", "A list of widgets to include directly in the container. If tabs are defined, those widgets will be included in all tabs.", GH_ParamAccess.list);

            // make the tabs and widgets parameters optional
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AppBuilderContainerParam(), "Container", "C", "A container that can be used to build a web application.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String ghName = null;
            // Without a name the component returns early and sets no output.
            if (!DA.GetData(0, ref ghName))
                return;

            // check name
            var name = ghName.Value;
            // Empty names skip this check; any other name that parses as the enum's none value is
            // kept as entered but flagged.
            if (!string.IsNullOrEmpty(name) && JsonUtils.Parse<AppBuilderContainerTypeEnum>(name) == AppBuilderContainerTypeEnum.none)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"The container name \"{name}\" is not one of the predefined ones (\"left\", \"right\", \"top\" and \"bottom\").");

            // check tabs
            var ghTabs = new List<AppBuilderTabGoo>();
            // Stays null when the input supplies no data, so the container receives null instead
            // of an empty list.
            List<AppBuilderTab> tabs = null;
            if (DA.GetDataList(1, ghTabs))
            {
                // check for invalid goos
                if (!ghTabs.All(t => t != null && t.IsValid))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Some tabs are invalid and will be skipped.");

                tabs = ghTabs
                    .Where(t => t != null && t.IsValid)
                    .Select(t => t.Value)
                    .ToList();
            }

            // check widgets
            var ghWidgets = new List<AppBuilderWidgetGenericGoo>();
            // Follows the same null-when-absent rule as the tabs list.
            List<IAppBuilderWidget> widgets = null;
            if (DA.GetDataList(2, ghWidgets))
            {
                // check for invalid goos
                if (!ghWidgets.All(w => w != null && w.IsValid))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Some widgets are invalid and will be skipped.");

                // Only non-null, valid goos pass; for example, four widgets with one invalid give
                // a list of three.
                widgets = ghWidgets
                    .Where(w => w != null && w.IsValid)
                    .Select(w => w.Value)
                    .ToList();
            }

            // check that there's either a tab or a widget
            if ((tabs == null || tabs.Count == 0) && (widgets == null || widgets.Count == 0))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"The container is empty, no tabs or widgets defined.");

            // create goo
            var goo = new AppBuilderContainerGoo();
            // The container is still produced when empty or unnamed-type; the warnings above are
            // the only signal.
            goo.Value = new AppBuilderContainer()
            {
                Name = name,
                Tabs = tabs,
                Widgets = widgets
            };

            // Output index 0 is the single container parameter registered above.
            DA.SetData(0, goo);
        }
    }
}
