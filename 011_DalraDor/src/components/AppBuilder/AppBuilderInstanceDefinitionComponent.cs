/*
 * Builds an App Builder instance definition from a session id, an optional name, and lists of
 * parameter values, transformations and output actions. Each list input is reduced to its
 * non-null, valid items, with one warning if any are dropped. Parameter values are also restricted
 * to those whose SessionId is empty or equals this instance's session id. They are then keyed by
 * parameter name into a dictionary of JSON tokens. Transformations are converted to float arrays,
 * and any collection that ends up empty is stored as null on the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderInstanceDefinitionComponent : AppBuilderBaseActionComponent
  {
    public AppBuilderInstanceDefinitionComponent()
      : base( "Define Instance", "Instance", "Define instance of a session that should be rendered in the App Builder application." )
    {
    }

    public override Guid ComponentGuid => new Guid( "5A014244-E0CD-41B5-A33B-812A4AE7E4EC" );

    protected override void RegisterInputParams( GH_InputParamManager pManager )
    {
      pManager.AddTextParameter( "SessionId", "SId", "Id of a session defined in a theme file. Alternatively, a ElviDex model slug can be used.", GH_ParamAccess.item );
      pManager.AddTextParameter( "Name", "N", "The name of the instance.", GH_ParamAccess.item );
      pManager[ 1 ].Optional = true;
      pManager.AddParameter( new AppBuilderActionPropsSetParameterValueParam(), "Parameter Values", "P", "List of parameter values to set. In case you want to create multiple instances of a session using different parameter values, use multiple components.", GH_ParamAccess.list );
      pManager[ 2 ].Optional = true;
      pManager.AddTransformParameter( "Transformations", "T", "List of transformations. Defaults to the identity transformation. This allows to create multiple instances using the same parameter values.", GH_ParamAccess.list );
      pManager[ 3 ].Optional = true;
      pManager.AddParameter( new AppBuilderOutputActionGenericParam(), "Output Actions", "OA", "List of output actions. This allows to collect data from outputs of instances.", GH_ParamAccess.list );
      pManager[ 4 ].Optional = true;
    }

    protected override void RegisterOutputParams( GH_OutputParamManager pManager )
    {
      pManager.AddParameter( new AppBuilderInstanceDefinitionParam(), "Instance", "I", "A ElviDex model instance. The session referenced by the instance must be defined in the App's theme.", GH_ParamAccess.item );
    }

    protected override void SolveInstance( IGH_DataAccess DA )
    {
      // get input
      GH_String sessionId_ = null;
      // No check is made for a missing session id; when it is null, only parameter values with an
      // empty SessionId survive the filter below.
      string sessionId = DA.GetData<GH_String>( 0, ref sessionId_ ) ? sessionId_.Value : null;

      GH_String name_ = null;
      string name = DA.GetData<GH_String>( 1, ref name_ ) ? name_.Value : null;

      var parameterValues_ = new List<AppBuilderActionPropsSetParameterValueGoo>();
      var parameterValues = new List<AppBuilderActionPropsSetParameterValue>();
      if (DA.GetDataList( 2, parameterValues_ ))
      {
        // A single warning covers any number of skipped items.
        if (!parameterValues_.All( w => w != null && w.IsValid ))
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Some parameter values are invalid and will be skipped." );
        }
        parameterValues = parameterValues_.Where( w => w != null && w.IsValid ).Select( g => g.Value ).ToList();
      }
      // An empty or null SessionId means the value applies to whatever session this instance uses;
      // for session "a", values tagged "a" or "" are kept and values tagged "b" are dropped.
      if (!parameterValues.All( w => string.IsNullOrEmpty( w.Parameter.SessionId ) || w.Parameter.SessionId == sessionId ))
      {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Skipping parameter values whose SessionId does not match." );
        parameterValues = parameterValues.Where( w => string.IsNullOrEmpty( w.Parameter.SessionId ) || w.Parameter.SessionId == sessionId ).ToList();
      }
      // Keys are parameter names, so two values for the same Name make ToDictionary throw. A
      // string value is wrapped as a JValue; when Value is null, the source's JObject is used
      // instead.
      var parameterValuesObj = parameterValues.ToDictionary( p => p.Parameter.Name, p => p.Value == null ?
        (JToken)p.Source.ToJObject() :
        new JValue( p.Value ) );

      var transformations_ = new List<GH_Transform>();
      var transformations = new List<Transform>();
      if (DA.GetDataList( 3, transformations_ ))
      {
        if (!transformations_.All( w => w != null && w.IsValid ))
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Some transformations are invalid and will be skipped." );
        }
        transformations = transformations_.Where( w => w != null && w.IsValid ).Select( g => g.Value ).ToList();
      }

      var actions_ = new List<AppBuilderOutputActionGenericGoo>();
      var actions = new List<AppBuilderOutputActionGeneric>();
      if (DA.GetDataList( 4, actions_ ))
      {
        if (!actions_.All( w => w != null && w.IsValid ))
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Some output actions are invalid and will be skipped." );
        }
        actions = actions_.Where( w => w != null && w.IsValid ).Select( g => g.Value ).ToList();
      }

      // set output
      var output = new AppBuilderInstanceDefinitionGoo();
      // The Count > 0 checks leave ParameterValues, Transformations and OutputActions null instead
      // of empty when nothing usable was supplied.
      output.Value = new AppBuilderInstanceDefinition()
      {
        SessionId = sessionId,
        Name = name,
        ParameterValues = parameterValuesObj.Count > 0 ? parameterValuesObj : null,
        Transformations = transformations.Count > 0 ? transformations.ConvertTransformationsToFloatArrays() : null,
        OutputActions = actions.Count > 0 ? actions : null
      };
      DA.SetData( 0, output );
    }

    /// <summary>
    /// Places the component in the seventh exposure group of its ribbon panel.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.septenary;
  }
}
