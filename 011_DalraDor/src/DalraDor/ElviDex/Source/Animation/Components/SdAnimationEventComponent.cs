/*
 * Grasshopper component that bundles a list of animation objects into one animation event. Each
 * animation is turned into a JObject and stored under "transformations". These are followed by a
 * boolean "reset" flag and, when supplied, a "parent" string. The event comes from the IoC
 * container and is wrapped in a goo for the single output. Two empty parameter subclasses at the
 * end reuse the animation and animation-event parameter types unchanged.
 */
using Grasshopper.Kernel;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using DalraDor.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor.Animation
{
  public class SdAnimationEventComponent : GH_Component
  {
    private int _idx_inp_animations;
    private int _idx_inp_reset;
    private int _idx_inp_parent;

    protected int _idx_outp_event;

    public SdAnimationEventComponent()
      : base("Animation Event", "AnimEvent", "Create an animation event based on a list of animation objects.", "ElviDex", "\u200B\u200B\u200B\u200BAnimations")
    {

    }

    // [Hack] makes the component hidden as we can not use "Exposure" in COMPONENT_INFO in the build file since DalraDor
    // is derived (used) by another plugin - GrasshopperPresets - which adds defaults
    public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

    #region Event Callbacks

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      var param_animations = new SdAnimationParam();
      // List access delivers the whole list of animations in one solve call.
      _idx_inp_animations = pManager.AddParameter(param_animations, param_animations.Name, param_animations.NickName, param_animations.Description, GH_ParamAccess.list);

      // This input, labelled Yoyo, feeds the "reset" property.
      _idx_inp_reset = pManager.AddBooleanParameter("Yoyo", "Y", "", GH_ParamAccess.item, false);
      _idx_inp_parent = pManager.AddTextParameter("Parent", "P", "", GH_ParamAccess.item);

      // Marking Parent optional lets the component solve without a parent value.
      pManager[_idx_inp_parent].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      _idx_outp_event = pManager.AddParameter(new SdAnimationEventParam());
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      var evt = SdForGhIocContainer.Container.Resolve<ISdAnimationEvent>();

      // Animations
      List<SdAnimationGoo> list_animations = new List<SdAnimationGoo>();
      // A failed read adds an error but solving goes on, so the event still gets an empty
      // transformations collection and is output.
      if (!DA.GetDataList(_idx_inp_animations, list_animations))
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Please provide animations");

      // Each goo's Value is converted with ToJObject, so the event holds plain JSON objects rather
      // than the animation instances.
      var transformations = list_animations.Select(a => a.Value.ToJObject());
      evt.AddProperty(evt.PropertyFactory.Object("transformations", transformations));

      // Yoyo
      var reinit = false;
      DA.GetData(_idx_inp_reset, ref reinit);
      evt.AddProperty(evt.PropertyFactory.Boolean("reset", reinit));

      // Parent
      string parent = null;
      // The "parent" key is added only when a value was read; otherwise the event has no parent
      // property.
      if (DA.GetData(_idx_inp_parent, ref parent))
      {
        evt.AddProperty(evt.PropertyFactory.String("parent", parent));
      }

      // Output
      DA.SetData(_idx_outp_event, new SdAnimationEventGoo(evt));
    }

    #endregion

    #region Properties and Fields

    protected override Bitmap Icon => Resources.AnimEvent_24;

    /// <summary>
    /// Fixed identity that Grasshopper uses to match saved definitions to this component; changing
    /// it stops existing files from finding it.
    /// </summary>
    public override Guid ComponentGuid => new Guid("D337D98A-F461-479D-850A-4A0C47B48938");

    #endregion
  }

  /// <summary>
  /// Adds no members; exposes the animation parameter type under another class name.
  /// </summary>
  public class SdAnimationParamComponent : SdAnimationParam
  {

  }

  public class SdAnimationEventParamComponent : SdAnimationEventParam
  {

  }
}
