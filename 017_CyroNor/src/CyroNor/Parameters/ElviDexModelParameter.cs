/*
 * Grasshopper parameter that holds ElviDexModelGoo items and adds an "Open in ElviDex platform"
 * submenu to its context menu. Each valid model gets an entry, titled by the model, that opens the
 * model's preview page built from its slug. The services facade is resolved once, when the menu is
 * built, and every click handler captures it together with its own model.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using CyroNor.Goo;
using CyroNor.Models;
using CyroNor.Service.Interfaces;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
using ElviDex.Public.Rhino.Ui;

namespace CyroNor.Parameters
{
    /// <summary>
    /// A parameter to store ElviDex models. Used within Grasshopper components afterwards.
    /// </summary>
    public class ElviDexModelParameter : GH_Param<ElviDexModelGoo>
    {
        public ElviDexModelParameter()
            : base(new GH_InstanceDescription("ElviDex Model", "SdModel", "Collection of ElviDex models. Local use only!", "Params", "Primitive")) { }

        public override Guid ComponentGuid => new ("501102df-7c64-41fc-b964-c7901beabe4a");
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override Bitmap Icon => Properties.Resources.sd_model_icon_24x24;

        /// <summary>
        /// Append the ElviDex model parameter specific items.
        /// </summary>
        /// <param name="menu"></param>
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            // The base items are appended first, so the model entries follow the standard
            // parameter menu.
            base.AppendAdditionalMenuItems(menu);
            
            // An empty parameter gets neither a separator nor the submenu.
            if (!m_data.Any())
                return;

            Menu_AppendSeparator(menu);

            var services = CyroNorContainer.Container.Resolve<ISdGhExternalServicesFacade>();
            var frontendUrl = services.PlatformClient.GetPlatformFrontendUrl();

            ToolStripMenuItem openInPlatformMenuItem = new()
            {
                Text = "Open in ElviDex platform",
            };

            // Items that are null or have no value are filtered out. Take(10) caps the entries, so
            // 15 valid models list only the first 10 in data order.
            var models =
                m_data.Where(x => x is { IsValid: true })
                .Select(x => x.Value)
                .Take(10);

            foreach (ElviDexModel model in models)
            {
                // Each handler captures its own model, and a model with a null or empty Slug makes
                // its entry do nothing when clicked.
                openInPlatformMenuItem.DropDownItems.Add(model.Title).Click += (s, e) =>
                {
                    var modelSlug = model.Slug;
                    if (!string.IsNullOrEmpty(modelSlug))
                        RhinoUiUtils.OpenUrl(services.TalvoNor.UrlService.GetUrl(ElviDex.SDK.Util.PlatformPageTypeEnum.Preview,modelSlug));
                };
            }
            // The submenu is added even when every item was filtered out, and then it has no
            // entries.
            menu.Items.Add(openInPlatformMenuItem);
        }
    }
}
