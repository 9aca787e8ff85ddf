/*
 * Builds a session instance definition for the App Builder from a session id, an optional name,
 * optional parameter values and optional transformations. Invalid list items are dropped with a
 * warning rather than failing the solve. Parameter values tied to a different session are also
 * dropped. The survivors are keyed by parameter name. Empty collections are stored as null, and
 * transformations are converted to float arrays before the result is packed into a goo. The
 * component is marked obsolete and hidden, so it stays loadable for existing definitions without
 * appearing in the toolbar.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ElviDex.Newtonsoft.Json.Linq;
using DalraDor.Models.AppBuilder;
using DalraDor.Goos.AppBuilder;
using DalraDor.ParameterComponents;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// <see cref="AppBuilderBaseActionComponent"/> which defines an instance of a session that should be rendered in the App Builder application.
  /// The session is referenced by its ID, and the instance can include parameter values and transformations.
  /// An optional custom name for the instance can be provided.
  /// </summary>
  [Obsolete("This component is obsolete. Please use the latest \"Define Instance\" component instead.")]
  public class OBSOLETE_251031_AppBuilderInstanceDefinitionComponent : AppBuilderBaseActionComponent
  {
    public OBSOLETE_251031_AppBuilderInstanceDefinitionComponent() : base(
      "Define Instance",
      "Instance",
      "Define instance of a session that should be rendered in the App Builder application.")
    { }

    public override Guid ComponentGuid => new Guid("090E194E-3446-4372-B011-EB5801B6E9AF");

    #region Parameters

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("SessionId", "SId",
        "Id of the session that should be instantiated. The session must be defined in the App's theme.", GH_ParamAccess.item);
      pManager.AddTextParameter("Name", "N", "The name of the instance.", GH_ParamAccess.item);
      // Only the name is made optional here. When it is absent, GetData fails and the name stays
      // null.
      pManager[1].Optional = true;
      pManager.AddParameter(new AppBuilderActionPropsSetParameterValueParam(),
        "Parameter Values", "P",
        "List of parameter values to set. In case you want to create multiple instances of a session using different "
        + "parameter values, use multiple components.", GH_ParamAccess.list);
      pManager[2].Optional = true;
      pManager.AddTransformParameter("Transformations", "T",
        "List of transformations. Defaults to the identity transformation. This allows to create multiple instances using the same parameter values.", GH_ParamAccess.list);
      pManager[3].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderInstanceDefinitionParam(), "Instance", "I",
        "A ElviDex model instance. The session referenced by the instance must be defined in the App's theme.",
        GH_ParamAccess.item);
    }

    #endregion

    #region Methods

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      #region Inputs

      GH_String ghSessionId = null;
      // A failed read leaves sessionId null instead of throwing. That null then takes part in the
      // session-id filter below.
      string sessionId = DA.GetData(0, ref ghSessionId) ? ghSessionId.Value : null;

      GH_String ghName = null;
      string name = DA.GetData(1, ref ghName) ? ghName.Value : null;

      // Get list of parameter values
      List<AppBuilderActionPropsSetParameterValueGoo> ghSetParameterValuesGoo = new List<AppBuilderActionPropsSetParameterValueGoo>();
      List<AppBuilderActionPropsSetParameterValue> setParameterValues = new List<AppBuilderActionPropsSetParameterValue>();
      // GetDataList returns false when nothing is connected, leaving setParameterValues as an
      // empty list.
      if (DA.GetDataList(2, ghSetParameterValuesGoo))
      {
        // This only warns; the actual removal of null or invalid goos happens in the next
        // statement.
        if (!ghSetParameterValuesGoo.All(w => w != null && w.IsValid))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some parameter values are invalid and will be skipped.");
        }
        setParameterValues = ghSetParameterValuesGoo.Where(w=>w != null && w.IsValid).Select(g => g.Value).ToList();
      }

      // Check Parameter SessionIds
      if (!setParameterValues.All(w => string.IsNullOrEmpty(w.Parameter.SessionId) || w.Parameter.SessionId == sessionId))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Skipping parameter values whose SessionId does not match.");
        // A value with a null or empty SessionId counts as belonging to any session. With
        // sessionId "A", values tagged "A" or "" are kept and "B" is dropped. If sessionId is
        // null, every value carrying a non-empty SessionId is dropped.
        setParameterValues = setParameterValues.Where(w=>string.IsNullOrEmpty(w.Parameter.SessionId) || w.Parameter.SessionId == sessionId).ToList();
      }

      // Entries are keyed by parameter name, so two values for the same name make ToDictionary
      // throw. A null Value falls back to the Source serialized as a JObject; otherwise the Value
      // is wrapped in a JValue.
      Dictionary<string, JToken> parameterValues = setParameterValues.ToDictionary(p => p.Parameter.Name, p => (p.Value == null) ? p.Source.ToJObject() : (JToken)new JValue(p.Value));

      // Get list of transformation
      List<GH_Transform> ghTransformations = new List<GH_Transform>();
      List<Rhino.Geometry.Transform> transformations = new List<Rhino.Geometry.Transform>();
      if (DA.GetDataList(3, ghTransformations))
      {
        if (!ghTransformations.All(w => w != null && w.IsValid))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some transformations are invalid and will be skipped.");
        }
        // Mirrors the parameter-value handling: null or invalid transforms are skipped after the
        // warning above.
        transformations = ghTransformations.Where(w => w != null && w.IsValid).Select(g => g.Value).ToList();
      }

      #endregion

      #region Logic

      AppBuilderInstanceDefinitionGoo model = new AppBuilderInstanceDefinitionGoo();
      // Empty dictionaries and lists are replaced by null, so the model never carries an empty
      // ParameterValues or Transformations collection.
      model.Value = new AppBuilderInstanceDefinition()
      {
        SessionId = sessionId,
        Name = name,
        ParameterValues = parameterValues.Count > 0 ? parameterValues : null,
        Transformations = transformations.Count > 0 ? SdForGhIocContainer.RhTransformUtilities.ConvertTransformationsToFloatArrays(transformations) : null
      };

      #endregion

      #region Outputs

      // The output is always set once the inputs are read, even when the session id is null.
      DA.SetData(0, model);

      #endregion
    }

    protected override Bitmap Icon => Properties.Resources.sd_beta_icon_24x24;

    #endregion

    /// <summary>
    /// Hidden exposure removes the component from the toolbar while existing definitions still
    /// resolve it by its GUID.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;
  }
}
