/*
 * Builds the settings object for an App Builder slider: optional min/max overrides, a snapping
 * step, a list of marks and a flag that limits values to those marks. SolveInstance starts from
 * settings passed into input 0 or from new ones, and applies each connected input in index order.
 * Marks are checked against the min and max that exist at that point, so those two must be applied
 * first. Every field that ends up with a value is mirrored on the output with the same index as
 * its input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
  public class AppBuilderParamSettingsSliderSettingsComponent : AppBuilderBasePassThroughComponent
  {
    public AppBuilderParamSettingsSliderSettingsComponent() : base("Slider Settings", "SliderSettings", "Create settings for slider parameters.")
    {
    }

    public override Guid ComponentGuid => new Guid("C1F5B8A3-2D4E-47C6-8E9F-3A6B5C1D7E2F");

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    public override int TotalParamCount => 6;

    public override IGH_Param CreateTemplateParameter(int index)
    {
      switch (index)
      {
        case 0: return new AppBuilderParamSettingsSliderSettingsParam();
        case 1: return new Param_Number()
        {
          Name = "Min",
          NickName = "Min",
          Description = "Overrides the minimum value of the slider. Must be larger than the minimum defined in the slider input.",
          Optional = true,
        };
        case 2: return new Param_Number()
        {
          Name = "Max",
          NickName = "Max",
          Description = "Overrides the maximum value of the slider. Must be smaller than the maximum defined in the slider input.",
          Optional = true,
        };
        case 3: return new Param_Number()
        {
          Name = "Step",
          NickName = "S",
          Description = "Force the slider to snap its values according to this number, starting from its minimum.",
          Optional = true,
        };
        case 4:
          var marksParam = new AppBuilderParamSettingsSliderMarkParam()
          {
            Description = "A list of marks to display under the slider control. Marks can be created using the Slider Mark Item Data component.",
            Optional = true,
            Access = GH_ParamAccess.list,
          };
          // Appends "s" to whatever Name the mark param class sets by default, so this list input
          // reads as a plural of the single mark input.
          marksParam.Name = marksParam.Name + "s";
          return marksParam;
        case 5: return new Param_Boolean()
        {
          Name = "RestrictToMarks",
          NickName = "R",
          Description = "Whether slider values should be restricted to the list of specified Marks. If true, the Step input is ignored.",
          Optional = true,
        };
        default: return null;
      }
    }

    protected override int[] DefaultVisibleInputParams => [ 1, 2, 3, 4, 5 ];

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      var outputGoo = new AppBuilderParamSettingsSliderSettingsGoo();

      if (TryGetInput(DA, 0, out AppBuilderParamSettingsSliderSettingsGoo inputGoo) && inputGoo?.Value != null)
        outputGoo.Value = inputGoo.Value.Clone();
      else
        outputGoo.Value = new AppBuilderParamSettingsSliderSettings();

      if (TryGetInput(DA, 1, out GH_Number min) && min != null)
        outputGoo.Value.Min = min.Value;

      if (TryGetInput(DA, 2, out GH_Number max) && max != null)
        outputGoo.Value.Max = max.Value;

      if (TryGetInput(DA, 3, out GH_Number step) && step != null)
      {
        // A zero or negative step is rejected, and the method returns before any SetOutput call,
        // so the component produces no output at all on this error.
        if (step.Value <= 0)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Step value must be greater than 0.");
          return;
        }
        outputGoo.Value.Step = step.Value;
      }

      // When this list is connected, it replaces the whole Marks list, including marks inherited
      // from input 0. If every mark is filtered out, Marks becomes an empty list rather than
      // keeping the old marks. When the list is not connected, inherited marks are kept without
      // any range check.
      if (TryGetInputList(DA, 4, out List<AppBuilderParamSettingsSliderMarkGoo> markGoos))
      {
        var skipsInvalid = false;
        List<AppBuilderParamSettingsSliderMark> marks = new List<AppBuilderParamSettingsSliderMark>(markGoos.Count);
        List<string> outsideMinMax = [];
        foreach (var m in markGoos)
        {
          if (m == null || !m.IsValid)
          {
            skipsInvalid = true;
            continue;
          }

          // Both bounds are exclusive for rejection, so a mark lying exactly on Min or Max is
          // kept. For example, with Min 0 and Max 10, a mark at 12 labelled End is dropped and
          // reported as 12 ("End").
          if (outputGoo.Value.Min.HasValue && m.Value.Value < outputGoo.Value.Min.Value)
          {
            outsideMinMax.Add($"{m.Value.Value} (\"{m.Value.Label}\")");
            continue;
          }
          if (outputGoo.Value.Max.HasValue && m.Value.Value > outputGoo.Value.Max.Value)
          {
            outsideMinMax.Add($"{m.Value.Value} (\"{m.Value.Label}\")");
            continue;
          }

          marks.Add(m.Value.Clone());
        }

        // Invalid and out-of-range marks each raise one warning for the whole list, not one per
        // mark; the range warning joins every rejected entry with commas.
        if (skipsInvalid)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some marks are invalid and will be skipped.");

        if (outsideMinMax.Count > 0)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, @$"The following marks are outside the specified min/max range and will be ignored: {string.Join(", ", outsideMinMax)}.");

        outputGoo.Value.Marks = marks;
      }

      if (TryGetInput(DA, 5, out GH_Boolean restrictToMarks) && restrictToMarks != null)
        outputGoo.Value.RestrictToMarks = restrictToMarks.Value;

      SetOutput(DA, 0, outputGoo);
      // The nullable fields are sent out only when they have a value, so unset overrides leave
      // their outputs empty instead of emitting defaults.
      if (outputGoo.Value.Min.HasValue)
        SetOutput(DA, 1, new GH_Number(outputGoo.Value.Min.Value));
      if (outputGoo.Value.Max.HasValue)
        SetOutput(DA, 2, new GH_Number(outputGoo.Value.Max.Value));
      if (outputGoo.Value.Step.HasValue)
        SetOutput(DA, 3, new GH_Number(outputGoo.Value.Step.Value));
      if (outputGoo.Value.Marks != null)
      {
        // Each stored mark is wrapped in a new goo for the list output; the wrapper shares the
        // mark object stored in the settings.
        var marks = outputGoo.Value.Marks.Select(m => new AppBuilderParamSettingsSliderMarkGoo { Value = m }).ToList();
        SetOutputList(DA, 4, marks);
      }
      if (outputGoo.Value.RestrictToMarks.HasValue)
        SetOutput(DA, 5, new GH_Boolean(outputGoo.Value.RestrictToMarks.Value));
    }
  }
}
