/*
 * Wraps AppBuilderParamSettingsValueListSettings as a hidden, optional parameter named from the
 * model's static instance, with a dedicated icon and the "value-list-settings" documentation path
 * that the base class passes to the context menu builder.
 */
using DalraDor.Goos.AppBuilder;
using System;
using System.Collections.Generic;
using System.Drawing;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// Value list settings param component implementation.
    /// </summary>
    public class AppBuilderParamSettingsValueListSettingsParam : AppBuilderBaseParam<AppBuilderParamSettingsValueListSettingsGoo, AppBuilderParamSettingsValueListSettings>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("9DB1B99D-CC94-4BF7-9AA0-5D652390B294");

        /// <inheritdoc />
        public override string DocumentationPath => "value-list-settings";
        /// <summary>
        /// Links this param to AppBuilderControlParameterRefComponent only; unlike the App
        /// component links, allowToBraching is not passed here. The list is recreated on every
        /// read.
        /// </summary>
        protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>
        {
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderControlParameterRefComponent), ComponentConnectionKind.SourceToTarget)
        };

        /// <inheritdoc />
        public override Bitmap ParameterIcon => Resources.AppBuilder_ValueListSettings_24;
    }
}
