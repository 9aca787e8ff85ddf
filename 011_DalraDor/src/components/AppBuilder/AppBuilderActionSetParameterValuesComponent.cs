/*
 * Collects a list of parameter-value items into one App Builder "set parameter values" action.
 * Null or invalid items are dropped with a single warning. The remaining values are wrapped in the
 * action's properties and output as one goo.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderActionSetParameterValuesComponent : AppBuilderBaseActionComponent
  {
    public AppBuilderActionSetParameterValuesComponent()
      : base("Set Parameter Values Action", "SetParameterValues", "Create an App Builder \"Set parameter values\" action.")
    { }

    public override Guid ComponentGuid => new Guid("9A4942B9-B6DB-4A00-84AD-094CC946AE47");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderActionPropsSetParameterValueParam(),
        "Parameter Values", "P",
        "List of parameter values to set.",
        GH_ParamAccess.list);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderActionSetParameterValuesParam(),
        "Action", "A",
        "An App Builder \"Set parameter values\" action that can be used for an action control.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<AppBuilderActionPropsSetParameterValueGoo> inputValues = new List<AppBuilderActionPropsSetParameterValueGoo>();
      // Starts as an empty list, so the action carries a non-null list even when no input data
      // arrives.
      List<AppBuilderActionPropsSetParameterValue> values = new List<AppBuilderActionPropsSetParameterValue>();
      if (DA.GetDataList(0, inputValues))
      {
        // Warns once if any item is null or invalid; for example, three inputs with one invalid
        // give one warning and two kept values.
        if (!inputValues.All(w => w != null && w.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some parameter values are invalid and will be skipped.");
        // The same null-and-validity test is repeated here, so the warning and the kept items
        // agree.
        values = inputValues.Where(w => w != null && w.IsValid).Select(g => g.Value).ToList();
      }

      var outputGoo = new AppBuilderActionSetParameterValuesGoo();

      outputGoo.Value = new AppBuilderActionSetParameterValues
      {
        Properties = new AppBuilderActionPropsSetParameterValues
        {
          ParameterValues = values,
        },
      };

      DA.SetData(0, outputGoo);
    }
  }
}
