/*
 * Builds one slider mark (a numeric position plus an optional text label) for the App Builder
 * slider settings. SolveInstance starts from a mark passed into input 0, or a new one, overwrites
 * its value and label from inputs 1 and 2, and then sends the mark to output 0 and its fields to
 * outputs 1 and 2. The params created by CreateTemplateParameter define which index carries which
 * field, on both the input and the output side.
 */
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Undo.Actions;
using Newtonsoft.Json;
using Rhino;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using DalraDor.Properties;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderParamSettingsSliderMarkComponent : AppBuilderBasePassThroughComponent
  {
    public AppBuilderParamSettingsSliderMarkComponent() : base("Slider Mark Item Data", "SliderMark", "Defines a mark to be displayed under a slider parameter.")
    {
    }

    public override Guid ComponentGuid => new Guid("D4E7A2B1-6F3C-48D5-9A1E-5B2C7D8F4E6A");

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    public override int TotalParamCount => 3;

    /// <summary>
    /// Index 0 carries the whole mark object so an existing mark can be fed in and edited, and
    /// indices 1 and 2 carry its fields; SolveInstance reads and writes by these same indices, so
    /// any reordering must be made in both places.
    /// </summary>
    public override IGH_Param CreateTemplateParameter(int index)
    {
      switch (index)
      {
        case 0: return new AppBuilderParamSettingsSliderMarkParam();
        case 1: return new Param_Number()
        {
          Name = "Value",
          NickName = "V",
          Description = "The value at which the mark should be displayed.",
          Optional = false,
        };
        case 2: return new Param_String()
        {
          Name = "Label",
          NickName = "L",
          Description = "The text to display under the specified value.",
          Optional = true,
        };
        default: return null;
      }
    }

    /// <summary>
    /// Index 0 is left out, so a new instance shows only the Value and Label inputs until the mark
    /// input is made visible.
    /// </summary>
    protected override int[] DefaultVisibleInputParams => [ 1, 2 ];

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      var outputGoo = new AppBuilderParamSettingsSliderMarkGoo();

      // A missing or empty mark on input 0 falls back to a fresh mark, so the field assignments
      // below always have an object to write to.
      if (TryGetInput(DA, 0, out AppBuilderParamSettingsSliderMarkGoo markGoo) && markGoo?.Value != null)
        outputGoo.Value = markGoo.Value.Clone();
      else
        outputGoo.Value = new AppBuilderParamSettingsSliderMark();

      if (TryGetInput(DA, 1, out GH_Number markValue) && markValue != null)
        outputGoo.Value.Value = markValue.Value;

      if (TryGetInput(DA, 2, out GH_String label) && label != null)
        outputGoo.Value.Label = label.Value;

      SetOutput(DA, 0, outputGoo);
      SetOutput(DA, 1, new GH_Number(outputGoo.Value.Value));
      // Label output is left unset when no label exists, rather than emitting a null string.
      if (outputGoo.Value.Label != null)
        SetOutput(DA, 2, new GH_String(outputGoo.Value.Label));
    }
  }
}
