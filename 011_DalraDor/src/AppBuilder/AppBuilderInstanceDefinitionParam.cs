/*
 * Wraps AppBuilderInstanceDefinition as a hidden, optional parameter with base-class naming and no
 * documentation path, so GetDocumentationPath hands null to the menu builder and the base Icon
 * getter falls back to the beta icon.
 */
using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using System;
using System.Collections.Generic;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using DalraDor.Models.AppBuilder;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
	/// App Builder: Generic implementation of base <see cref="GH_Param{T}"/> for objects like <see cref="AppBuilderInstanceDefinition"/>.
	/// </summary>
	public class AppBuilderInstanceDefinitionParam : AppBuilderBaseParam<AppBuilderInstanceDefinitionGoo, AppBuilderInstanceDefinition>
	{
		/// <inheritdoc />
		public override Guid ComponentGuid => new Guid("ADF089A1-4A5A-45A8-B9A1-81EDC0941C68");

		/// <summary>
		/// Single menu entry linking this param to AppBuilderAppComponent, with allowToBraching set
		/// to true.
		/// </summary>
		protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>
		{
			SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
				typeof(AppBuilderAppComponent), ComponentConnectionKind.SourceToTarget, allowToBraching: true)
		};
	}
}
