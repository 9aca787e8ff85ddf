/*
 * Fetches the list of available ShapeWays printers and turns it into three parallel Grasshopper
 * outputs: id, title and a build-volume box. SolveInstance takes the first item of the credentials
 * input and casts it to ElviDexShapeWaysCredentials. It then reads oauth2_access_token, which can
 * run the token request itself, and sends an authorized GET to the printers endpoint, blocking
 * until the reply arrives. The JSON reply must report "success" and carry a "printers" array, or
 * an exception is thrown. Every failure path clears all three outputs and leaves a runtime message
 * instead of letting the exception escape.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DalraDor
{
  /// <summary>
  /// Implements a component that retrieves information on available ShapeWays 3D printers.
  /// </summary>
  [Obsolete]
  public class ElviDexShapeWaysPrintersComponent : GH_Component
  {
    /// <summary>
    /// Parameter indices assigned during registration and read back in SolveInstance, so
    /// registration must run before any solve.
    /// </summary>
    private int _idx_inp_credentials;
    private int _idx_outp_printerid;
    private int _idx_outp_title;
    private int _idx_outp_boundingboxdiagonal;

    /// <summary>
    /// Constructs a new instance.
    /// </summary>
    public ElviDexShapeWaysPrintersComponent()
      : base("ElviDexShapeWaysPrinters", "SDShapeWaysPrinters",
          "Use this component to retrieve available printers from ShapeWays.",
          "ElviDex", "\u200B\u200B\u200BShapeways")
    {
    }

    ///<exclude />
    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.hidden; // remove to make component visible
      }
    }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // Tree access lets the solver count every incoming item, although only the first is used.
      _idx_inp_credentials = pManager.AddGenericParameter("ShapeWays credentials", "C", "Connect the output of a ElviDexShapeWaysCredentials component.", GH_ParamAccess.tree);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // The three outputs are parallel lists: entry i of each comes from the same printer in the
      // reply.
      _idx_outp_printerid = pManager.AddIntegerParameter("Printed id", "P", "Id of printer as reported by ShapeWays.", GH_ParamAccess.list);
      _idx_outp_title = pManager.AddTextParameter("Material title", "T", "Title of printer as reported by ShapeWays.", GH_ParamAccess.list);
      _idx_outp_boundingboxdiagonal = pManager.AddBoxParameter("Max bounding box (mm)", "B", "Maximum bounding box as reported by ShapeWays, unit millimeter.", GH_ParamAccess.list);
    }

    /// <summary>
    /// Solves this component.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      #region Read credentials
      // Stays null unless a first item exists and casts successfully, so the null check below
      // catches every bad-input case.
      ElviDexShapeWaysCredentials credentials = null;

      GH_Structure<IGH_Goo> goo_credentials;
      if (DA.GetDataTree(_idx_inp_credentials, out goo_credentials))
      {
        if (goo_credentials.DataCount > 1)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input C (Credentials) does not support multiple input items, the first value will be used.");

        // Only the first item of the whole tree is considered, whatever branch it sits in.
        var goo = goo_credentials.get_FirstItem(true);

        if (goo == null)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
        else if (!goo.CastTo<ElviDexShapeWaysCredentials>(out credentials))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
      }

      // Both early-exit branches set all three outputs to null so no stale lists remain from an
      // earlier solve.
      if (credentials == null)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");

        DA.SetDataList(_idx_outp_printerid, null);
        DA.SetDataList(_idx_outp_title, null);
        DA.SetDataList(_idx_outp_boundingboxdiagonal, null);
        return;
      }
      else if (credentials.oauth2_access_token == null || credentials.oauth2_access_token.Length == 0)
      {
        // Reaching this branch means the getter above returned null or empty, either because id or
        // secret was missing or because the token request failed and was logged by the credentials
        // object.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Access token  for ShapeWays API could not be retrieved.");

        DA.SetDataList(_idx_outp_printerid, null);
        DA.SetDataList(_idx_outp_title, null);
        DA.SetDataList(_idx_outp_boundingboxdiagonal, null);
        return;
      }
      #endregion

      // A cancellation token for failing quickly.
      var cts = new CancellationTokenSource();

      try
      {
        string response_body;

        // Response bodies compressed with gzip or deflate are unpacked transparently before
        // ReadAsStringAsync sees them.
        var httpHandler = new System.Net.Http.HttpClientHandler();
        httpHandler.AutomaticDecompression = System.Net.DecompressionMethods.GZip |
          System.Net.DecompressionMethods.Deflate;

        using (var client = new System.Net.Http.HttpClient(httpHandler))
        {
          var message = new System.Net.Http.HttpRequestMessage();
          message.RequestUri = new Uri("https://api.shapeways.com/printers/v1");
          message.Method = System.Net.Http.HttpMethod.Get;
          // Header value is the token type, a space, then the token; for example type "bearer" and
          // token "abc" give "bearer abc". The token type is only filled once the token getter has
          // run, which the check above guarantees.
          message.Headers.Add("Authorization", credentials.oauth2_access_token_type + " " + credentials.oauth2_access_token);

          // The timeout comes from the credentials object, 1500 ms unless changed.
          client.Timeout = System.TimeSpan.FromMilliseconds(credentials.timeout_msec);
          // Result blocks the solver thread; failures inside the task arrive wrapped in an
          // AggregateException and are unwrapped in the second catch.
          var response = client.SendAsync(message, cts.Token).Result;
          // A non-success HTTP status throws here and ends in the general catch as a warning.
          response.EnsureSuccessStatusCode();

          response_body = response.Content.ReadAsStringAsync().Result;
        }

        // Invalid JSON, or JSON that is not an object, throws and is reported through the general
        // catch.
        var obj = JObject.Parse(response_body);

        JToken value;

        value = obj.GetValue("result");
        if (value == null)
          throw new Exception("Unexpected reply object");

        // Only the exact string "success" is accepted; any other value aborts the whole request.
        string reply_result = value.Value<string>();

        if (reply_result != "success")
          throw new Exception("Request was not successful");

        value = obj.GetValue("printers");
        if (value == null)
          throw new Exception("Unexpected reply object");

        var printers = value.Value<JArray>();
        if (printers == null)
          throw new Exception("Unexpected reply object");

        var outp_printerid = new List<int>();
        var outp_title = new List<string>();
        var outp_boundingboxdiagonal = new List<Box>();

        // Each array element appends exactly one entry to each of the three lists, keeping their
        // indices aligned.
        foreach (var printer in printers)
        {
          outp_printerid.Add(printer.Value<int>("printerId"));
          outp_title.Add(printer.Value<string>("title"));

          Interval xBound = new Interval();
          Interval yBound = new Interval();
          Interval zBound = new Interval();

          // Each bound from the reply is multiplied by 10: xBoundMin 0 and xBoundMax 25 give an X
          // interval of 0 to 250.
          xBound.T0 = 10 * printer.Value<double>("xBoundMin");
          xBound.T1 = 10 * printer.Value<double>("xBoundMax");

          yBound.T0 = 10 * printer.Value<double>("yBoundMin");
          yBound.T1 = 10 * printer.Value<double>("yBoundMax");

          zBound.T0 = 10 * printer.Value<double>("zBoundMin");
          zBound.T1 = 10 * printer.Value<double>("zBoundMax");

          // The box is axis-aligned on the world XY plane and spans the three scaled intervals.
          outp_boundingboxdiagonal.Add(new Box(Plane.WorldXY, xBound, yBound, zBound));
        }

        DA.SetDataList(_idx_outp_printerid, outp_printerid);
        DA.SetDataList(_idx_outp_title, outp_title);
        DA.SetDataList(_idx_outp_boundingboxdiagonal, outp_boundingboxdiagonal);
      }
      catch(TaskCanceledException e)
      {
        // The message depends on whether the cancellation came from the token passed to SendAsync
        // or from some other source.
        if (e.CancellationToken == cts.Token)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Request timeout of " + credentials.timeout_msec.ToString() + "msec was exceeded");
        else
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Timeout retrieving printers: " + e.Message);

        DA.SetDataList(_idx_outp_printerid, null);
        DA.SetDataList(_idx_outp_title, null);
        DA.SetDataList(_idx_outp_boundingboxdiagonal, null);
      }
      catch(Exception e)
      {
        // Only the first inner exception is kept, so it can be tested for cancellation just like
        // the direct catch above.
        if (e is AggregateException)
          e = (e as AggregateException).InnerException;

        if(e is TaskCanceledException)
        {
          var tce = e as TaskCanceledException;

          if (tce.CancellationToken == cts.Token)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Request timeout of " + credentials.timeout_msec.ToString() + "msec was exceeded");
          else
            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Timeout retrieving printers: " + tce.ToString());

          DA.SetDataList(_idx_outp_printerid, null);
          DA.SetDataList(_idx_outp_title, null);
          DA.SetDataList(_idx_outp_boundingboxdiagonal, null);
        }
        else
        {
          // Non-timeout failures, such as HTTP errors, parse errors or a non-success reply, are
          // raised as warnings rather than remarks.
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Error retrieving printers: " + e.Message);

          DA.SetDataList(_idx_outp_printerid, null);
          DA.SetDataList(_idx_outp_title, null);
          DA.SetDataList(_idx_outp_boundingboxdiagonal, null);
        }
      }
    }

    //
    // From here, override properties based on given IGH_InstanceDescription base class
    //

    /// <summary>
    /// Every component must have a unique (Guid) identifier,
    /// you can create new ones online here: http://www.guidgenerator.com/
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("{223AD749-5276-4AF1-8C3D-AF701BD2F8F6}"); }
    }

    /// <summary>
    /// Icon of this component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.sd_shapeways_printer_24x24; } }
  }
}
