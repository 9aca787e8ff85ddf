/*
 * Grasshopper parameter that holds ElviDexSavedStateGoo items and adds three submenus to its
 * context menu: load inputs, load outputs and open in the platform. Each submenu lists the same
 * valid saved states, at most MaxMenuItems of them, by name. A load click passes LoadInputsOutputs
 * to the resolved IAsyncHelper's RunSync. That method asks the floating parameters service to
 * create an input or output group, reports the outcome as runtime messages on this parameter and
 * schedules a canvas redraw. An open click builds the model preview URL from the state's ModelSlug
 * and adds the state's Id as a query.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using CyroNor.Goo;
using CyroNor.Models;
using CyroNor.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using ElviDex.Common.Threading;
using ElviDex.Public.Rhino.Ui;

namespace CyroNor.Parameters
{
    public class ElviDexSavedStateParameter : GH_Param<ElviDexSavedStateGoo>
    {
        /// <summary>
        /// One cap shared by all three submenus, so they always list the same states.
        /// </summary>
        private const int MaxMenuItems = 10;

        public ElviDexSavedStateParameter()
            : base(new GH_InstanceDescription("ElviDex Saved State", "SdSavedState",
                "Collection of ElviDex saved states. Local use only!", "Params", "Primitive")) { }

        public override Guid ComponentGuid => new("6b68c26e-ac36-4818-89d9-926d1c48972a");
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => Properties.Resources.sd_savedstate_icon_24x24;

        /// <summary>
        /// Append the ElviDex saved state parameter specific items.
        /// </summary>
        /// <param name="menu"></param>
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            
            // An empty parameter adds no separator and no submenus.
            if (!m_data.Any())
                return;

            Menu_AppendSeparator(menu);

            ToolStripMenuItem openSavedState = new() { Text = "Load Saved State inputs", ToolTipText = "Creation of saved state inputs runs in background." };
            ToolStripMenuItem loadSavedStateOutput = new() { Text = "Load Saved State outputs", ToolTipText = "Creation of saved state outputs runs in background." };

            // The list is built once, so the loop and OpenInPlatformMenuItem see the same states
            // in the same order.
            List<ElviDexSavedState> savedStates = 
                m_data.Where(x => x is { IsValid: true })
                    .Select(x => x.Value)
                    .Take(MaxMenuItems)
                    .ToList();

            // Resolved once per menu build and captured by every load handler.
            var asyncHelper = CyroNorContainer.Container.Resolve<IAsyncHelper>();
            foreach (ElviDexSavedState savedState in savedStates)
            {
                // The flag picks the group kind: true goes to the inputs group creation and false
                // to the outputs one.
                openSavedState.DropDownItems.Add(savedState.Name).Click += (s, e) => asyncHelper.RunSync(() => LoadInputsOutputs(savedState, true));
                loadSavedStateOutput.DropDownItems.Add(savedState.Name).Click += (s, e) => asyncHelper.RunSync(() => LoadInputsOutputs(savedState, false));
            }

            menu.Items.Add(openSavedState);
            menu.Items.Add(loadSavedStateOutput);
            menu.Items.Add(OpenInPlatformMenuItem(savedStates));
        }

        /// <summary>
        /// The group title is the state name plus the lowercased kind. For example, Name "Base"
        /// with inputs true gives the title "Base inputs".
        /// </summary>
        private async Task LoadInputsOutputs(ElviDexSavedState savedState, bool inputs)
        {
            string which = inputs ? "Inputs" : "Outputs";
            try
            {
                var title = $"{savedState.Name} {which.ToLower()}";
                var fpService = CyroNorContainer.Container.Resolve<ISdGhFloatingParametersService>();
                var result = inputs ?
                        await fpService.CreateFloatingParameterInputGroup(savedState, title)
                        : await fpService.CreateFloatingParameterOutputGroup(savedState, title);

                // On failure a summary warning is added, and then each service message is
                // forwarded, using its key as the message level and its value as the text.
                if (!result.Success)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{which} group for ElviDex saved state '{savedState.Name}' not created.");
                    result.Messages.ForEach(kvp => AddRuntimeMessage(kvp.Key, kvp.Value));
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"{which} group for ElviDex saved state '{savedState.Name}' created.");
                }
                // Schedules a canvas redraw after 1 ms so that the new messages and any created
                // group appear.
                Instances.ActiveCanvas.ScheduleRegen(1);
            }
            catch (Exception ex)
            {
                // Any exception is turned into a warning on this parameter and does not reach the
                // menu click handler.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, ex.Message);
            }
        }

        /// <summary>
        /// Returns a menu item to open the ElviDex saved states in the ElviDex platform
        /// </summary>
        /// <param name="savedStates">Saved states to be opened</param>
        /// <returns>Menu item</returns>
        private ToolStripMenuItem OpenInPlatformMenuItem(List<ElviDexSavedState> savedStates)
        {
            var services = CyroNorContainer.Container.Resolve<ISdGhExternalServicesFacade>();
            var frontendUrl = services.PlatformClient.GetPlatformFrontendUrl();
            ToolStripMenuItem openInPlatformMenuItem = new()
            {
                Text = "Open in ElviDex platform",
            };
            foreach (ElviDexSavedState savedState in savedStates)
            {
                openInPlatformMenuItem.DropDownItems.Add(savedState.Name).Click += (s, e) =>
                {
                    // A state with no ModelSlug makes its entry do nothing when clicked.
                    var modelSlug = savedState?.ModelSlug;
                    if (!string.IsNullOrEmpty(modelSlug))
                        RhinoUiUtils.OpenUrl(services.TalvoNor.UrlService.GetUrl(ElviDex.SDK.Util.PlatformPageTypeEnum.Preview, modelSlug) + "?saved-state=" + savedState.Id);
                };
            }
            return openInPlatformMenuItem;
        }
    }
}
