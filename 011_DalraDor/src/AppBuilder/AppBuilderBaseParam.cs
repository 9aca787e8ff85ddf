using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using ElviDex.Public.Grasshopper.Menu;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalraDor.Components.AppBuilder;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// Generic base param component implementation.
    /// </summary>
    /// <typeparam name="Tgoo">Wrapper type for <typeparamref name="Tdata"/>.</typeparam>
    /// <typeparam name="Tdata">Data type.</typeparam>
    public abstract class AppBuilderBaseParam<Tgoo, Tdata> : GH_PersistentParam<Tgoo>, ISdParam
        where Tgoo : GH_Goo<Tdata>
        where Tdata : IAppBuilderObject<Tdata>, new()
    {
        private static readonly Tdata StaticInstance = new Tdata();

        /// <summary>
        /// Instantiate <see cref="AppBuilderBaseParam{Tgoo,Tdata}"/>.
        /// </summary>
        public AppBuilderBaseParam() : base(StaticInstance.AppBuilderTypeName,
            StaticInstance.AppBuilderTypeNickName,
            StaticInstance.AppBuilderTypeDescription,
            "ElviDex", "\u200BApp Builder")
        {
            Optional = true;
            Description += "\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.";
        }

        /// <inheritdoc />
        public virtual string DocumentationPath => null;

        /// <inheritdoc />
        public string GetDocumentationPath()
        {
            return DocumentationPath;
        }

        protected override GH_GetterResult Prompt_Plural(ref List<Tgoo> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref Tgoo value)
        {
            return GH_GetterResult.cancel;
        }

        protected override void Menu_AppendPromptMore(ToolStripDropDown menu)
        {
            
        }

        protected override void Menu_AppendPromptOne(ToolStripDropDown menu)
        {
            
        }

        /// <summary>
        /// Source and target components that can be used when producing a pass-through component
        /// (See <see cref="DalraDor.Components.PassThroughComponentHelpers">PassThroughComponentHelpers</see>).
        /// </summary>
        protected virtual IEnumerable<IContextMenuComponentInfo> SourceTargetComponents { get; } = null;

        /// <inheritdoc />
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            SdForGhIocContainer.GhParamContextMenuBuilder.BuildMenu(this, menu, typeof(Tdata), SourceTargetComponents,
                GetDocumentationPath(),
                customCompatibilityCheck: PassThroughComponentHelpers.CheckPassThroughCompatibility,
                customParamResolver: PassThroughComponentHelpers.ResolvePassThroughParam);
        }

        /// <summary>
        /// Icon of the Grasshopper Param. Defaults to the generic beta icon.
        /// </summary>
        public virtual Bitmap ParameterIcon { get; protected set; } = Resources.sd_beta_icon_24x24;

        /// <summary>
        /// Icon of the Grasshopper Param. Falls back to the generic beta icon, if there is no DocumentationPath.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                if (string.IsNullOrEmpty(DocumentationPath))
                {
                    ParameterIcon = Resources.sd_beta_icon_24x24;
                }

                return ParameterIcon;
            }
        }

        /// <inheritdoc />
        public override GH_Exposure Exposure => GH_Exposure.hidden;
    }
}
