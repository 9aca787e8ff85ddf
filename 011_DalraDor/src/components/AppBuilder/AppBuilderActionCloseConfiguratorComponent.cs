/*
 * Builds an App Builder "close configurator" action: the component takes no inputs, and each solve
 * wraps a new action with empty properties in a goo and writes it to its single output.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderActionCloseConfiguratorComponent : AppBuilderBaseActionComponent
  {
    public AppBuilderActionCloseConfiguratorComponent()
      : base("Close Configurator Action", "CloseConfigurator", "Create an App Builder \"Close configurator\" action. This action will only work when running the app inside an eCommerce integration for App Builder, e.g. for Shopify or WooCommerce.")
    { }

    public override Guid ComponentGuid => new Guid("8027A902-05F7-42BD-AF69-EAF798F8C052");

    /// <summary>
    /// No inputs are registered, so the output never depends on upstream data.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    { }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderActionCloseConfiguratorParam(),
        "Action", "A",
        "An App Builder \"Close configurator\" action that can be used for an action control.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // A fresh goo and model are created on every solve, so no state is shared between solutions
      // or with results handed out earlier.
      var outputGoo = new AppBuilderActionCloseConfiguratorGoo();

      outputGoo.Value = new AppBuilderActionCloseConfigurator
      {
        Properties = new AppBuilderActionPropsCloseConfigurator(),
      };

      DA.SetData(0, outputGoo);
    }
  }
}
