/*
 * Holds ShapeWays OAuth2 client credentials and a Grasshopper component that produces them.
 * ElviDexShapeWaysCredentials gets its access token lazily: the first read of oauth2_access_token
 * posts a client-credentials request and caches the token, its type and its expiry. Later reads
 * return the cached token without contacting the server. A failed request is logged to the Rhino
 * command line and clears all token fields, so the next read tries again. The component takes the
 * first client id and secret from its inputs, builds a fresh credentials object on every solve and
 * outputs it without making any request. The first downstream read of the token therefore starts
 * the network call.
 */
using System;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Rhino;

namespace DalraDor
{
  /// <summary>
  /// Pairs the input id and secret with a lazily fetched token; the token type and expiry only hold
  /// values after get_access_token has succeeded.
  /// </summary>
  public class ElviDexShapeWaysCredentials
  {
    #region Inputs
    private string _oauth2_client_id;
    public string oauth2_client_id { get { return _oauth2_client_id; } set { _oauth2_client_id = value; } }

    private string _oauth2_client_secret;
    public string oauth2_client_secret { get { return _oauth2_client_secret; } set { _oauth2_client_secret = value; } }
    #endregion

    #region Outputs
    private string _oauth2_access_token;
    /// <summary>
    /// Reading this property runs get_access_token, which can block on a network request until a
    /// token is cached.
    /// </summary>
    public string oauth2_access_token { get { return get_access_token(); } }

    private string _oauth2_access_token_type;
    public string oauth2_access_token_type { get { return _oauth2_access_token_type; } }

    private int _oauth2_access_token_expires_in;
    /// <summary>
    /// The expiry value from the reply; in the shown code it is only used to check the reply, where
    /// 0 counts as missing.
    /// </summary>
    public int oauth2_access_token_expires_in { get { return _oauth2_access_token_expires_in; } }
    #endregion

    /// <summary>
    /// Timeout for requests, in msec.
    /// </summary>
    private double _timeout_msec = 1500;
    /// <summary>
    /// Applied as HttpClient.Timeout for the token request and, through the printers component, for
    /// the printers request.
    /// </summary>
    public double timeout_msec { get { return _timeout_msec; } set { _timeout_msec = value; } }

    public string get_access_token()
    {
      // Returns null without any request when id or secret is missing, and returns the cached
      // token when one is non-empty.
      if (_oauth2_client_id == null || _oauth2_client_secret == null)
        return null;
      else if (_oauth2_access_token != null && _oauth2_access_token.Length > 0)
        return _oauth2_access_token;

      // A cancellation token for failing quickly.
      var cts = new CancellationTokenSource();

      try
      {
        string response_body;

        var httpHandler = new System.Net.Http.HttpClientHandler();
        httpHandler.AutomaticDecompression = System.Net.DecompressionMethods.GZip |
          System.Net.DecompressionMethods.Deflate;

        using (var client = new HttpClient(httpHandler))
        {
          client.BaseAddress = new Uri("https://api.shapeways.com/");
          // Form body built by plain concatenation, for example
          // "grant_type=client_credentials&client_id=X&client_secret=Y".
          var content = new StringContent(
            "grant_type=client_credentials" +
            "&client_id=" + _oauth2_client_id + 
            "&client_secret=" + _oauth2_client_secret,
            System.Text.Encoding.ASCII,
            "application/x-www-form-urlencoded");

          client.Timeout = System.TimeSpan.FromMilliseconds(timeout_msec);
          // Posts to "oauth2/token" relative to the base address and blocks on Result until the
          // reply or the timeout.
          var response = client.PostAsync("oauth2/token", content, cts.Token).Result;
          response.EnsureSuccessStatusCode();

          response_body = response.Content.ReadAsStringAsync().Result;
        }

        var obj = JObject.Parse(response_body);

        JToken value;

        // Each field is taken only when present; a missing one is caught by the completeness check
        // below.
        value = obj.GetValue("access_token");
        if (value != null)
          _oauth2_access_token = value.ToString();
        
        value = obj.GetValue("token_type");
        if (value != null)
          _oauth2_access_token_type = value.ToString();

        value = obj.GetValue("expires_in");
        if (value != null)
          _oauth2_access_token_expires_in = value.ToObject<int>();

        // A reply missing any of the three fields, or with expires_in of 0, is treated as a
        // failure and handled by the general catch.
        if(_oauth2_access_token == null || _oauth2_access_token_type == null || _oauth2_access_token_expires_in == 0)
          throw new System.Exception("Unexpected reply object");
      }
      catch(TaskCanceledException TCE)
      {
        if (TCE.CancellationToken == cts.Token)
          RhinoApp.Write("ElviDexShapeWaysCredentials: Request timeout of " + timeout_msec.ToString() + "msec was exceeded when retrieving access token" + System.Environment.NewLine);
        else
          RhinoApp.Write("ElviDexShapeWaysCredentials: Timeout retrieving access token: " + TCE.Message + System.Environment.NewLine);

        // Clearing all three fields leaves no partial token cached, so the next read requests a
        // new one.
        _oauth2_access_token = null;
        _oauth2_access_token_type = null;
        _oauth2_access_token_expires_in = 0;
      }
      catch(Exception e)
      {
        // Task failures from Result arrive as AggregateException; the first inner exception
        // decides which message is logged.
        if (e is AggregateException)
          e = (e as AggregateException).InnerException;

        if(e is TaskCanceledException)
        {
          var tce = e as TaskCanceledException;

          if (tce.CancellationToken == cts.Token)
            RhinoApp.Write("ElviDexShapeWaysCredentials: Request timeout of " + timeout_msec.ToString() + "msec was exceeded when retrieving access token" + System.Environment.NewLine);
          else
            RhinoApp.Write("ElviDexShapeWaysCredentials: Timeout retrieving access token: " + tce.ToString() + System.Environment.NewLine);

          _oauth2_access_token = null;
          _oauth2_access_token_type = null;
          _oauth2_access_token_expires_in = 0;
        }
        else
        {
          RhinoApp.Write("ElviDexShapeWaysCredentials: Exception when retrieving access token: " + e.Message + System.Environment.NewLine);

          _oauth2_access_token = null;
          _oauth2_access_token_type = null;
          _oauth2_access_token_expires_in = 0;
        }
      }

      // The new token on success, or null after any failure.
      return _oauth2_access_token;
    }
  }

  /// <summary>
  /// Implements a component that specifies ShapeWays OAuth2 credentials.
  /// </summary>
  public class ElviDexShapeWaysCredentialsComponent : GH_Component
  {
    #region Indices
    /// <summary>
    /// Indices assigned during registration; protected so derived components built through the
    /// second constructor can use them.
    /// </summary>
    protected int _idx_inp_oauth2_client_id;
    protected int _idx_inp_oauth2_client_secret;
    
    protected int _idx_outp_credentials;
    #endregion

    /// <summary>
    /// Constructs a new instance.
    /// </summary>
    public ElviDexShapeWaysCredentialsComponent()
      : base("ElviDexShapeWaysCredentials", "SDShapeWaysCredentials",
          "Use this component to define OAuth2 access credentials for your ShapeWays account." + 
          "\n\n" +
          "By using this component you confirm that (1) you have the rights to, or authorization to use the model, and (2) you accept the terms and conditions of ShapeWays.",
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
    /// Lets a derived component supply its own name, nickname, description and category.
    /// </summary>
    public ElviDexShapeWaysCredentialsComponent(string name, string nickname, string description, string category, string subCategory)
      : base(name, nickname, description, category, subCategory)
    {
    }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // Tree access lets the solver count the items so it can note when more than one is supplied.
      _idx_inp_oauth2_client_id = pManager.AddTextParameter("OAuth 2 client id", "I", "Copy the OAuth 2 client id displayed in your ShapeWays account for the app you configured for ElviDex.", GH_ParamAccess.tree);
      _idx_inp_oauth2_client_secret = pManager.AddTextParameter("OAuth 2 client secret", "S", "Copy the OAuth 2 client secret displayed in your ShapeWays account for the app you configured for ElviDex.", GH_ParamAccess.tree);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      _idx_outp_credentials = pManager.AddGenericParameter("ShapeWays credentials", "C", "Feed this output into other components that require access to the ShapeWays API.", GH_ParamAccess.item);
    }

    /// <summary>
    /// Solves this component.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // A new object on every solve means no token is carried over; the first consumer to read the
      // token fetches it again.
      var credentials = new ElviDexShapeWaysCredentials();

      GH_Structure<GH_String> goo_oauth2_client_id;
      if (DA.GetDataTree(_idx_inp_oauth2_client_id, out goo_oauth2_client_id))
      {
        if (goo_oauth2_client_id.DataCount > 1)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input I (OAuth 2 client id) does not support multiple input items, the first value will be used.");

        var oauth2_client_id_string = goo_oauth2_client_id.get_FirstItem(true);

        // With no usable first item the property stays null, so get_access_token later returns
        // null without a request.
        if (oauth2_client_id_string == null)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "An OAuth 2 client id must be specified for input I.");
        else
          credentials.oauth2_client_id = oauth2_client_id_string.Value;
      }

      GH_Structure<GH_String> goo_oauth2_client_secret;
      if (DA.GetDataTree(_idx_inp_oauth2_client_secret, out goo_oauth2_client_secret))
      {
        if (goo_oauth2_client_secret.DataCount > 1)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input S (OAuth 2 client secret) does not support multiple input items, the first value will be used.");

        var oauth2_client_secret_string = goo_oauth2_client_secret.get_FirstItem(true);

        if (oauth2_client_secret_string == null)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "An OAuth 2 client secret must be specified for input S.");
        else
          credentials.oauth2_client_secret = oauth2_client_secret_string.Value;
      }

      // The object is output even when id or secret is missing; consumers detect this through an
      // empty token.
      DA.SetData(_idx_outp_credentials, credentials);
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
      get { return new Guid("{BD33FD8A-CCF4-4196-85A3-3A31EF3D81C9}"); }
    }

    /// <summary>
    /// Icon of this component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.sd_shapeways_credentials_24x24; } }
  }
}
