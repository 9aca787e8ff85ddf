/*
 * Wraps AppBuilderParamSettingsValueListItemData as a hidden parameter with its own icon and
 * documentation path but no SourceTargetComponents override, so the context menu builder receives
 * null for the component list.
 */
using DalraDor.Goos.AppBuilder;
using System;
using System.Drawing;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
    /// <summary>
    /// Additional data related to a specific value list item.
    /// </summary>
    public class AppBuilderParamSettingsValueListItemDataParam : AppBuilderBaseParam<AppBuilderParamSettingsValueListItemDataGoo, AppBuilderParamSettingsValueListItemData>
    {
        /// <summary>
        /// Instantiate <see cref="AppBuilderParamSettingsValueListItemDataParam"/>.
        /// </summary>
        public AppBuilderParamSettingsValueListItemDataParam()
        {
            // These assignments run after the base constructor, so they replace the name and
            // nickname it took from the model's static instance.
            Name = "ItemData";
            NickName = "I";
            // A plain assignment discards the text the base constructor appended, which is why the
            // right-click hint is written out again here.
            Description = "Additional data related to a specific value list item.\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.";
            // Keeps the parameter optional, matching the value the base constructor sets.
            Optional = true;
        }

        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("B98F0861-F2EC-427D-B273-385C631F7AA9");

        /// <inheritdoc />
        public override string DocumentationPath => "value-list-item-data";

        /// <inheritdoc />
        public override Bitmap ParameterIcon => Resources.AppBuilder_ValueListItemData_24;
    }
}
