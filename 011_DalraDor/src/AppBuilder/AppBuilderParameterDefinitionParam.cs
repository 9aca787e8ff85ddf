/*
 * Wraps AppBuilderParameterDefinition as a hidden, optional parameter that keeps the base class's
 * defaults for icon and documentation: with DocumentationPath null, the Icon getter resets
 * ParameterIcon to the beta icon and the menu builder receives a null path.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using DalraDor.Components;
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
	/// App Builder: Generic implementation of base <see cref="GH_Param{T}"/> for objects like <see cref="AppBuilderParameterDefinition"/>.
	/// </summary>
	public class AppBuilderParameterDefinitionParam : AppBuilderBaseParam<AppBuilderParameterDefinitionGoo, AppBuilderParameterDefinition>
	{
		/// <inheritdoc />
		public override Guid ComponentGuid => new Guid("9A319C97-C981-415D-A546-E96D981AA444");

		/// <summary>
		/// Same single link as the instance definition param: AppBuilderAppComponent as target with
		/// allowToBraching true.
		/// </summary>
		protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>
		{
			SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
				typeof(AppBuilderAppComponent), ComponentConnectionKind.SourceToTarget, allowToBraching: true)
		};
	}
}
