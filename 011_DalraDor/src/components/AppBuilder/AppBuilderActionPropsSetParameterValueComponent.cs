/*
 * Turns a parameter name, an optional session id and either a value or a source into one App
 * Builder set-parameter-value object. SolveInstance reads inputs 0 to 3 in the order
 * RegisterInputParams adds them. It converts the value input to a string according to its
 * Grasshopper type: colours become hex, numbers use invariant format, booleans become lowercase
 * and JSON tokens become compact text. It then requires a value or a source and builds the output
 * object. When both are present, the value wins and the source is dropped with a warning.
 */
using System;
using System.Globalization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static ElviDex.Newtonsoft.Json.Linq.Extensions;
using DalraDor.Goos;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderActionPropsSetParameterValueComponent : AppBuilderBaseActionComponent
  {
    public AppBuilderActionPropsSetParameterValueComponent()
      : base( "Parameter Value", "ParameterValue", "Create an App Builder parameter value object that can be used with the \"Set parameter values\" action etc." )
    {
    }

    public override Guid ComponentGuid => new Guid( "B41333EA-12E0-48B6-8FB1-162B7D8BC1F0" );

    protected override void RegisterInputParams( GH_InputParamManager pManager )
    {
      pManager.AddTextParameter( "Name", "N", "The name of the parameter.", GH_ParamAccess.item );
      pManager.AddTextParameter( "SessionId", "SId", "Id of the session the referenced parameter belongs to. No need to set this unless your App uses dynamic parameters or multiple models.", GH_ParamAccess.item );
      // The indexer counts parameters in the order they were added, so index 1 is the SessionId
      // input just registered; the Optional flags must stay in step with that order.
      pManager[ 1 ].Optional = true;
      pManager.AddGenericParameter( "Value", "V", "The value to set. Either value or source must be provided.", GH_ParamAccess.item );
      pManager[ 2 ].Optional = true;
      pManager.AddParameter( new AppBuilderParameterValueSourceGenericParam(), "Source", "S", "Parameter value source (like screenshot, model state, etc). Optionally provide this instead of value.", GH_ParamAccess.item );
      pManager[ 3 ].Optional = true;
    }

    protected override void RegisterOutputParams( GH_OutputParamManager pManager )
    {
      pManager.AddParameter( new AppBuilderActionPropsSetParameterValueParam(), "Parameter Value", "P", "An App Builder parameter value object that can be used with the \"Set parameter values\" action etc.", GH_ParamAccess.item );
    }

    protected override void SolveInstance( IGH_DataAccess DA )
    {
      // get input
      GH_String name_ = null;
      // A missing name leaves name null; no error is raised for it here, so the output can carry a
      // null parameter name.
      string name = DA.GetData<GH_String>( 0, ref name_ ) ? name_.Value : null;

      GH_String sessionId_ = null;
      string sessionId = DA.GetData<GH_String>( 1, ref sessionId_ ) ? sessionId_.Value : null;

      IGH_Goo value_ = null;
      string value = null;
      if (DA.GetData( 2, ref value_ ))
      {
        if (value_ is GH_Colour col)
        {
          var color = col.Value;
          // "x2" writes each byte as two lowercase hex digits, and alpha goes last, so opaque red
          // (255,0,0,255) becomes "0xff0000ff".
          var alpha = color.A.ToString( "x2" );
          var rgb = color.R.ToString( "x2" ) + color.G.ToString( "x2" ) + color.B.ToString( "x2" );
          value = $"0x{rgb}{alpha}";
        }
        else if (value_ is GH_Number gh_num)
        {
          // Invariant culture keeps a dot as the decimal separator whatever the machine locale is,
          // so 1.5 gives "1.5" and never "1,5".
          value = gh_num.Value.ToString( CultureInfo.InvariantCulture );
        }
        else if (value_ is GH_Boolean gh_bool)
        {
          value = gh_bool.Value ? "true" : "false";
        }
        else if (value_ is GH_ObjectWrapper wrapper)
        {
          // The standard Newtonsoft JToken and the ElviDex-namespaced JToken are separate types,
          // so each needs its own branch with its own enum and Formatting type.
          if (wrapper.Value is Newtonsoft.Json.Linq.JToken jt)
          {
            // Objects and arrays are written on one line without indentation, booleans become
            // "true"/"false", and any other scalar is read as a string, so an integer token 3
            // becomes "3".
            value = jt.Type switch
            {
              JTokenType.Object or JTokenType.Array => jt.ToString( Formatting.None ),
              JTokenType.Boolean => jt.Value<bool>() ? "true" : "false",
              _ => jt.Value<string>(),
            };
          }
          else if (wrapper.Value is ElviDex.Newtonsoft.Json.Linq.JToken jJt)
          {
            value = jJt.Type switch
            {
              ElviDex.Newtonsoft.Json.Linq.JTokenType.Object or ElviDex.Newtonsoft.Json.Linq.JTokenType.Array => jJt.ToString( ElviDex.Newtonsoft.Json.Formatting.None ),
              ElviDex.Newtonsoft.Json.Linq.JTokenType.Boolean => jJt.Value<bool>() ? "true" : "false",
              _ => jJt.Value<string>(),
            };
          }
          else
          {
            // A wrapper holding null yields a null value, which leads to the error below unless a
            // source is connected.
            value = wrapper.Value?.ToString();
          }
        }
        else
        {
          // For any other goo, a script value that is a Newtonsoft JToken gets the same conversion
          // as above; every other case falls back to the goo's own ToString.
          if (value_.ScriptVariable() != null)
          {
            var script_value = value_.ScriptVariable();
            if (script_value is JToken jt)
            {
              value = jt.Type switch
              {
                JTokenType.Object or JTokenType.Array => jt.ToString( Formatting.None ),
                JTokenType.Boolean => jt.Value<bool>() ? "true" : "false",
                _ => jt.Value<string>(),
              };
            }
            else
            {
              // This uses the goo's ToString, not the ToString of the script value it unwrapped.
              value = value_.ToString();
            }
          }
          else
          {
            value = value_.ToString();
          }
        }
      }

      AppBuilderParameterValueSourceGenericGoo source_ = null;
      AppBuilderParameterValueSourceGeneric source = DA.GetData<AppBuilderParameterValueSourceGenericGoo>( 3, ref source_ ) ? source_.Value : null;

      // An empty string still counts as a value; only null from both inputs stops the solve, and
      // in that case no output is set.
      if (value == null && source == null)
      {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Either a value or a source must be provided." );
        return;
      }
      if (value != null && source != null)
      {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Value and source have been provided, source will be ignored." );
      }

      // create object
      var output = new AppBuilderActionPropsSetParameterValueGoo();
      // Source is stored only when value is null, which matches the warning above that the source
      // is ignored.
      output.Value = new AppBuilderActionPropsSetParameterValue()
      {
        Parameter = new AppBuilderActionParameterRef()
        {
          Name = name,
          SessionId = sessionId
        },
        Value = value,
        Source = value != null ? null : source
      };

      // set output
      DA.SetData( 0, output );
    }
  }
}
