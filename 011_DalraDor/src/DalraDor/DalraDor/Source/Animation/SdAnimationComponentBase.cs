/*
 * Base for Grasshopper components that build an animation object. It registers five shared inputs
 * (wait, duration, repeat, yoyo, easing) and one animation output. SolveInstanceBase reads those
 * inputs, checks them, and stores each one as a named property on an ISdAnimation taken from the
 * IoC container. Derived components call SolveInstanceBase and handle the returned object
 * themselves, because the method writes no output.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using DalraDor.Properties;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor.Animation
{
  public abstract class SdAnimationComponentBase : GH_Component
  {
    #region Input Indices

    /// <summary>
    /// Slot positions returned by the input manager. They are assigned in RegisterInputParams and
    /// read back in SolveInstanceBase, so they only hold valid values after registration.
    /// </summary>
    private int _idx_inp_wait;
    private int _idx_inp_duration;
    private int _idx_inp_repeat;
    private int _idx_inp_yoyo;
    private int _idx_inp_easing;

    #endregion

    #region Output Indices

    /// <summary>
    /// Protected so derived components can write the animation to this output; SolveInstanceBase
    /// itself never sets it.
    /// </summary>
    protected int _idx_outp_animation;

    #endregion

    /// <summary>
    /// Whitelist for the Easing input, checked with List.Contains, so matching is exact and
    /// case-sensitive: "linear.none" is rejected and replaced by "Linear.None".
    /// </summary>
    protected List<string> EasingAllowedValues = new List<string> { "Linear.None", "Quadratic.In", "Quadratic.Out", "Quadratic.InOut", "Cubic.In", "Cubic.Out", "Cubic.InOut", "Quartic.In", "Quartic.Out", "Quartic.InOut", "Quintic.In", "Quintic.Out", "Quintic.InOut", "Sinusoidal.In", "Sinusoidal.Out", "Sinusoidal.InOut", "Exponential.In", "Exponential.Out", "Exponential.InOut", "Circular.In", "Circular.Out", "Circular.InOut", "Elastic.In", "Elastic.Out", "Elastic.InOut", "Back.In", "Back.Out", "Back.InOut", "Bounce.In", "Bounce.Out", "Bounce.InOut" };

    public SdAnimationComponentBase(string name, string nickname, string description)
      : base(name, nickname, description, "ElviDex", "\u200B\u200B\u200B\u200BAnimations")
    {

    }

    // [Hack] makes the component hidden as we can not use "Exposure" in COMPONENT_INFO in the build file since DalraDor
    // is derived (used) by another plugin - GrasshopperPresets - which adds defaults
    public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

    #region Event Callbacks

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // The defaults registered here match the local fallbacks in SolveInstanceBase: wait 0,
      // duration 5000, no repeat, no yoyo, Linear.None.
      _idx_inp_wait = pManager.AddIntegerParameter("Wait", "W", "", GH_ParamAccess.item, 0);
      _idx_inp_duration = pManager.AddIntegerParameter("Duration", "D", "", GH_ParamAccess.item, 5000);
      _idx_inp_repeat = pManager.AddBooleanParameter("Repeat", "R", "", GH_ParamAccess.item, false);
      _idx_inp_yoyo = pManager.AddBooleanParameter("Yoyo", "Y", "", GH_ParamAccess.item, false);
      _idx_inp_easing = pManager.AddTextParameter("Easing", "E", "", GH_ParamAccess.item, "Linear.None");
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      _idx_outp_animation = pManager.AddParameter(new SdAnimationParam());
    }

    /// <summary>
    /// Returns the filled animation, or null when the duration is not positive, so callers must
    /// check for null. Properties are added in the order delay, duration, repeat, yoyo, easing.
    /// </summary>
    protected ISdAnimation SolveInstanceBase(IGH_DataAccess DA)
    {
      var anim = SdForGhIocContainer.Container.Resolve<ISdAnimation>();

      // Wait
      int wait = 0;
      if (DA.GetData(_idx_inp_wait, ref wait))
      {
        // A negative wait only warns: -200 becomes 0 and solving continues.
        if (wait < 0)
        {
          // Don't stop, default to 0
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Wait must be >= 0");
          wait = 0;
        }
      }
      // The Wait input is stored under the key "delay".
      anim.AddProperty(anim.PropertyFactory.Integer("delay", wait));

      // Duration
      int duration = 5000;
      if (DA.GetData(_idx_inp_duration, ref duration))
      {
        // Unlike wait, a bad duration stops the solve: a duration of 0 adds an error and returns
        // null, and the object already holding "delay" is dropped.
        if (duration <= 0)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Duration must be > 0");
          return null;
        }
      }
      anim.AddProperty(anim.PropertyFactory.Integer("duration", duration));

      // Repeat
      bool repeat = false;
      DA.GetData(_idx_inp_repeat, ref repeat);
      anim.AddProperty(anim.PropertyFactory.Boolean("repeat", repeat));

      // Yoyo
      bool yoyo = false;
      DA.GetData(_idx_inp_yoyo, ref yoyo);
      anim.AddProperty(anim.PropertyFactory.Boolean("yoyo", yoyo));

      // Easing
      string easing = "Linear.None";
      // If the easing input cannot be read, the default stays and no warning appears. An unknown
      // name triggers a warning that lists every allowed value.
      if (DA.GetData(_idx_inp_easing, ref easing))
      {
        if (!EasingAllowedValues.Contains(easing))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Easing must be one of:\n" + string.Join("\n", EasingAllowedValues) + "\nDefaulting to \"Linear.None\"");
          easing = "Linear.None";
        }
      }
      anim.AddProperty(anim.PropertyFactory.String("easing", easing));

      return anim;
    }

    #endregion

    #region Properties and Fields

    /// <summary>
    /// Components built on this base show no icon unless a subclass overrides this.
    /// </summary>
    protected override Bitmap Icon => null;

    #endregion
  }
}
