/*
 * Grasshopper components that talk to the ShapeWays web API. The credentials component gathers
 * client id, secret and a request timeout into an ElviDexShapeWaysCredentials object. The price
 * and categories components read that object from their C input and need a non-empty access token
 * and token type on it. The price component measures a closed mesh or solid brep in millimetres,
 * converts the measurements to metres and posts them as JSON. The categories component fetches the
 * category list, publishes it as four parallel lists and keeps the ids in
 * ElviDexShapeWaysGlobalInfo.categories. All three are marked Obsolete and hidden from the
 * toolbar.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using System.Net.Http;

using System.Threading;
using System.Threading.Tasks;

using System.Text;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json;

using System.Collections.Generic;
using System.Linq;

namespace DalraDor
{
    /// <summary>
    /// Extends the base credentials component with an optional timeout input T. It fills the
    /// credentials object itself rather than calling the base SolveInstance.
    /// </summary>
    [Obsolete]
    public class ElviDexShapeWaysCredentialsExtComponent : ElviDexShapeWaysCredentialsComponent
    {
        /// <summary>
        /// Index of input T. It is set during RegisterInputParams after the base inputs are
        /// registered, so it follows them in the input order.
        /// </summary>
        private int _idx_inp_request_timeout;

        public ElviDexShapeWaysCredentialsExtComponent()
          : base("ElviDexShapeWaysCredentialsExt", "SDShapeWaysCredentialsExt",
            "Use this component to define OAuth2 access credentials for your ShapeWays account,\n" +
            "as well as a timeout for ShapeWays API requests.\n\n" +
            "By using this component you confirm that (1) you have the rights to, or authorization to use the model, and (2) you accept the terms and conditions of ShapeWays.",
            "ElviDex", "\u200B\u200B\u200BShapeways")
        {
        }

        /// <summary>
        /// Hidden exposure keeps the component out of the toolbar while existing definitions that
        /// use it still load.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The base registration sets the inherited client-id and secret indices and the
            // credentials output index that SolveInstance uses, so it has to run first.
            base.RegisterInputParams(pManager);

            // The value is in milliseconds and later becomes HttpClient.Timeout, so the default of
            // 1500 means 1.5 seconds.
            _idx_inp_request_timeout = pManager.AddNumberParameter("ShapeWays API request timeout", "T", "Timeout in milliseconds to use for requests to the ShapeWays API (default 1500msec).", GH_ParamAccess.item, 1500);
            pManager.Param(_idx_inp_request_timeout).Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        /// <summary>
        /// Builds a new credentials object on every solve. A missing id or secret only raises a
        /// warning, and the object is still sent to the output, so components downstream must check
        /// it themselves.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ElviDexShapeWaysCredentials credentials = new ElviDexShapeWaysCredentials();

            GH_Structure<GH_String> oauth2_client_id;
            // The input is read as a tree so that extra items can be detected and reported as a
            // remark; only the first item is used.
            if (DA.GetDataTree(_idx_inp_oauth2_client_id, out oauth2_client_id))
            {
                if (oauth2_client_id.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input I (OAuth 2 client id) does not support multiple input items, the first value will be used.");
                // FirstItem(true) skips null entries, so this is null only when the tree holds no
                // usable item.
                GH_String data = oauth2_client_id.FirstItem(true);
                if (data == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "An OAuth 2 client id must be specified for input I.");
                else
                    credentials.oauth2_client_id = data.Value;
            }

            GH_Structure<GH_String> oauth2_client_secret;
            if (DA.GetDataTree(_idx_inp_oauth2_client_secret, out oauth2_client_secret))
            {
                if (oauth2_client_secret.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input S (OAuth 2 client secret) does not support multiple input items, the first value will be used.");
                GH_String data = oauth2_client_secret.FirstItem(true);
                if (data == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "An OAuth 2 client secret must be specified for input S.");
                else
                    credentials.oauth2_client_secret = data.Value;
            }

            GH_Structure<GH_Number> request_timeout;
            // If GetDataTree returns false, timeout_msec keeps whatever value a new credentials
            // object starts with.
            if (DA.GetDataTree(_idx_inp_request_timeout, out request_timeout))
            {
                if (request_timeout.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input T (request timeout) does not support multiple input items, the first value will be used.");
                GH_Number data = request_timeout.FirstItem(true);
                // A null first item falls back to the same 1500 ms as the parameter default.
                if (data == null)
                    credentials.timeout_msec = 1500;
                else
                    credentials.timeout_msec = data.Value;
            }

            DA.SetData(_idx_outp_credentials, credentials);
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{6AF5FF97-D6A5-464D-A08A-0FF48482099C}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return DalraDor.Properties.Resources.sd_shapeways_credentials_24x24; }
        }
    }

    /// <summary>
    /// Asks the price service for estimated prices of one geometry and returns three parallel
    /// lists: material id, price and currency. Every failure path clears all three outputs so that
    /// no stale values from an earlier solve remain.
    /// </summary>
    [Obsolete]
    public class ElviDexShapeWaysPriceComponent : GH_Component
    {
        /// <summary>
        /// Indices returned by the parameter managers, kept so SolveInstance reads and writes the
        /// right slots.
        /// </summary>
        private int _idx_inp_credentials;
        private int _idx_inp_mesh;
        private int _idx_inp_materials;
        private int _idx_outp_materialid;
        private int _idx_outp_price;
        private int _idx_outp_currency;

        public ElviDexShapeWaysPriceComponent()
          : base("ElviDexShapeWaysPrice", "SDShapeWaysPrice",
            "Use this component to retrieve estimated prices from ShapeWays.",
            "ElviDex", "\u200B\u200B\u200BShapeways")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idx_inp_credentials = pManager.AddGenericParameter("ShapeWays credentials", "C", "Connect the output of a ElviDexShapeWaysCredentials component.", GH_ParamAccess.item);
            _idx_inp_mesh = pManager.AddGeometryParameter("Mesh or brep (unit millimeter)", "G", "Mesh or brep for which price should be retrieved from ShapeWays, supply in unit millimeter. ", GH_ParamAccess.item);
            // The input is optional; when nothing is connected, the request leaves out the
            // material filter.
            _idx_inp_materials = pManager.AddIntegerParameter("Material ids", "M", "Material ids for which price should be retrieved. Leave empty to retrieves prices for all materials.", GH_ParamAccess.list);
            pManager.Param(_idx_inp_materials).Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idx_outp_materialid = pManager.AddIntegerParameter("Material id", "M", "Id of material as reported by ShapeWays.", GH_ParamAccess.list);
            _idx_outp_price = pManager.AddNumberParameter("Price", "P", "Price as reported by ShapeWays.", GH_ParamAccess.list);
            _idx_outp_currency = pManager.AddTextParameter("Currency", "C", "Currency as reported by ShapeWays, unit millimeter.", GH_ParamAccess.list);
        }

        /// <summary>
        /// The steps run in order: validate the credentials, validate the geometry and measure it,
        /// build the JSON request, send it synchronously, then map the reply onto the requested
        /// material order.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ElviDexShapeWaysCredentials credentials = null;
            IGH_Goo temp_credentials = null;
            // If GetData fails, the input is empty and the method exits before any casting is
            // attempted.
            if (!DA.GetData(_idx_inp_credentials, ref temp_credentials))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
                DA.SetDataList(_idx_outp_materialid, null);
                DA.SetDataList(_idx_outp_price, null);
                DA.SetDataList(_idx_outp_currency, null);
                return;
            }
            // A non-null item that cannot be cast produces this warning here and the same warning
            // again in the null check below.
            if (temp_credentials == null)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
            else if (!temp_credentials.CastTo<ElviDexShapeWaysCredentials>(out credentials))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
            if (credentials == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
                DA.SetDataList(_idx_outp_materialid, null);
                DA.SetDataList(_idx_outp_price, null);
                DA.SetDataList(_idx_outp_currency, null);
                return;
            }
            // Both a null and an empty token stop the solve, because the Authorization header
            // built later has nothing to send without one.
            if(credentials.oauth2_access_token == null || credentials.oauth2_access_token.Length == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Access token  for ShapeWays API could not be retrieved.");
                DA.SetDataList(_idx_outp_materialid, null);
                DA.SetDataList(_idx_outp_price, null);
                DA.SetDataList(_idx_outp_currency, null);
                return;
            }

            IGH_GeometricGoo geo = null;
            if (!DA.GetData(_idx_inp_mesh, ref geo))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A closed mesh or solid brep must be specified for input G.");
                DA.SetDataList(_idx_outp_materialid, null);
                DA.SetDataList(_idx_outp_price, null);
                DA.SetDataList(_idx_outp_currency, null);
                return;
            }

            double volume = 0;
            double area = 0;
            BoundingBox bbox = new BoundingBox();            

            Mesh mesh = null;
            Brep brep = null;
            // The mesh cast is tried first, so input that can cast to both types is measured as a
            // mesh.
            if(geo.CastTo<Mesh>(out mesh))
            {
                if(!mesh.IsClosed)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A closed mesh must be specified for input G.");
                    DA.SetDataList(_idx_outp_materialid, null);
                    DA.SetDataList(_idx_outp_price, null);
                    DA.SetDataList(_idx_outp_currency, null);
                    return;
                }
                // Volume is divided by 1e9 and area by 1e6 to go from millimetres to metres. A 10
                // mm cube has a volume of 1000 mm³, which becomes 1e-6, and an area of 600 mm²,
                // which becomes 6e-4.
                volume = 1e-9 * VolumeMassProperties.Compute(mesh).Volume;
                area = 1e-6 * AreaMassProperties.Compute(mesh).Area;
                bbox = mesh.GetBoundingBox(true);
            }
            else if(geo.CastTo<Brep>(out brep))
            {
                // IsSolid requires a closed brep; an open one is rejected because it has no
                // enclosed volume.
                if (!brep.IsSolid)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A solid brep must be specified for input G.");
                    DA.SetDataList(_idx_outp_materialid, null);
                    DA.SetDataList(_idx_outp_price, null);
                    DA.SetDataList(_idx_outp_currency, null);
                    return;
                }
                volume = 1E-9 * VolumeMassProperties.Compute(brep).Volume;
                area = 1E-6 * AreaMassProperties.Compute(brep).Area;
                bbox = brep.GetBoundingBox(true);
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A closed mesh or solid brep must be specified for input G.");
                DA.SetDataList(_idx_outp_materialid, null);
                DA.SetDataList(_idx_outp_price, null);
                DA.SetDataList(_idx_outp_currency, null);
                return;
            }

            // Rhino units in millimeter
            bbox.Transform(Transform.Scale(new Point3d(0,0,0), 1E-3));

            // GetDataList returns false when nothing is connected, and that case is turned into
            // null to mean "all materials".
            List<int> materialids = new List<int>();
            if(!DA.GetDataList(_idx_inp_materials, materialids))
            {
                materialids = null;
            }

            // Field names and units follow the request body the price service expects: volume,
            // area and the bounding box bounds per axis, all in metres. A box from 0 to 10 mm on X
            // gives xBoundMin 0 and xBoundMax 0.01.
            JObject request_data = new JObject();
            request_data.Add("volume", volume);
            request_data.Add("area", area);
            request_data.Add("xBoundMin", bbox.Min.X);
            request_data.Add("xBoundMax", bbox.Max.X);
            request_data.Add("yBoundMin", bbox.Min.Y);
            request_data.Add("yBoundMax", bbox.Max.Y);
            request_data.Add("zBoundMin", bbox.Min.Z);
            request_data.Add("zBoundMax", bbox.Max.Z);

            // The materials key is only added when ids were supplied, so the service prices every
            // material when the key is absent.
            if(materialids!=null)
            {
                JArray array = new JArray();
                foreach (int id in materialids)
                    array.Add(id);
                request_data.Add("materials", array);                
            }

            string request_data_string = JsonConvert.SerializeObject(request_data);
            // The token from this source goes to SendAsync. The catch blocks compare a
            // cancellation's token with it to decide which message to show.
            CancellationTokenSource timeout_source = new CancellationTokenSource();
            try
            {
                HttpClientHandler httpClientHandler = new HttpClientHandler();
                // Lets the handler accept gzip or deflate compressed replies and hand back plain
                // text to ReadAsStringAsync.
                httpClientHandler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;

                string request_reply;
                // The using block disposes the client once the reply text has been read. Parsing
                // happens outside it.
                using (var client = new HttpClient(httpClientHandler))
                {
                    var request = new HttpRequestMessage()
                    {
                        RequestUri = new Uri("https://api.shapeways.com/price/v1"),
                        Method = HttpMethod.Post,
                        Content = new StringContent(request_data_string, Encoding.UTF8, "application/json")
                    };
                    // The header value is the token type, a space and the token; a type "Bearer"
                    // with token "xyz" gives "Bearer xyz".
                    request.Headers.Add("Authorization", credentials.oauth2_access_token_type + " " + credentials.oauth2_access_token);
                    // HttpClient rejects a zero or negative Timeout with
                    // ArgumentOutOfRangeException. That exception falls into the general catch and
                    // shows up as an error warning.
                    client.Timeout = System.TimeSpan.FromMilliseconds(credentials.timeout_msec);
                    // Blocking on .Result keeps SolveInstance synchronous, but any exception from
                    // the task, timeouts included, arrives wrapped in an AggregateException.
                    var response = client.SendAsync(request, timeout_source.Token).Result;
                    // Any non-2xx status throws HttpRequestException here, so only successful
                    // replies reach the parser.
                    response.EnsureSuccessStatusCode();
                    request_reply = response.Content.ReadAsStringAsync().Result;
                }

                JObject data = JObject.Parse(request_reply);
                JToken result = data.GetValue("result");
                if (result == null)
                    throw new Exception("Unexpected reply object");
                // A reply parses correctly only if it has a "result" of "success" and a "prices"
                // object; anything else is turned into an exception and reported as a warning.
                if (result.Value<string>() != "success")
                    throw new Exception("Request was not successful");
                JToken prices = data.GetValue("prices");
                if (prices == null)
                    throw new Exception("Unexpected reply object");                

                JObject prices_object = prices.Value<JObject>();
                if (prices_object == null)
                    throw new Exception("Unexpected reply object");

                // With no filter, the output order is the order of the property names in the
                // reply, and each name must parse as an integer.
                if (materialids == null)
                    materialids = prices_object.Properties().Select(p => Convert.ToInt32(p.Name)).ToList();
                
                // The arrays are sized to the requested ids. A requested id that is missing from
                // the reply keeps slot defaults: id 0, price 0 and a null currency.
                int[] prices_materialids = new int[materialids.Count];
                double[] prices_price = new double[materialids.Count];
                string[] prices_currency = new string[materialids.Count];

                // Each property key is a material id as a string. Its value is an object with
                // "price" and "currency" fields.
                foreach (var property in prices_object)
                {
                    JToken price = property.Value;

                    // Convert.ToInt32 throws FormatException on a key that is not numeric; the
                    // general catch reports it as a warning.
                    int material_id = Convert.ToInt32(property.Key);
                    // FindIndex returns the first match. For a request of [5, 7, 5], the reply for
                    // 5 fills slot 0 and slot 2 stays at its defaults.
                    int index = materialids.FindIndex(x => x == material_id);
                    // Ids the service returns without being asked for are reported as a remark and
                    // skipped, so the arrays never grow past the requested count.
                    if (index == -1)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Received reply for material id " + material_id + " which was not requested.");
                        continue;
                    }

                    prices_materialids[index] = material_id;
                    prices_price[index] = price.Value<double>("price");

                    prices_currency[index] = price.Value<string>("currency");
                }

                DA.SetDataList(_idx_outp_materialid, prices_materialids);
                DA.SetDataList(_idx_outp_price, prices_price);
                DA.SetDataList(_idx_outp_currency, prices_currency);
            }
            catch (System.Threading.Tasks.TaskCanceledException e)
            {
                // This branch handles a cancellation thrown without a wrapper; a token match is
                // reported as the configured timeout, any other as the exception message.
                if (e.CancellationToken == timeout_source.Token)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Request timeout of " + credentials.timeout_msec + "msec was exceeded");
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Timeout retrieving prices: " + e.Message);
                DA.SetDataList(_idx_outp_materialid, null);
                DA.SetDataList(_idx_outp_price, null);
                DA.SetDataList(_idx_outp_currency, null);
            }
            catch (Exception err)
            {
                // Only the first inner exception is examined, which is enough to spot the
                // cancellation raised when the HttpClient timeout expires.
                if (err is AggregateException)
                    err = (err as AggregateException).InnerException;
                if (err is System.Threading.Tasks.TaskCanceledException)
                {
                    TaskCanceledException cancelled_err = (err as System.Threading.Tasks.TaskCanceledException);
                    // Same token check as the direct catch above, but an unmatched cancellation is
                    // reported with its full ToString text.
                    if (cancelled_err.CancellationToken == timeout_source.Token)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Request timeout of " + credentials.timeout_msec + "msec was exceeded");
                    else
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Timeout retrieving prices: " + cancelled_err.ToString());
                    DA.SetDataList(_idx_outp_materialid, null);
                    DA.SetDataList(_idx_outp_price, null);
                    DA.SetDataList(_idx_outp_currency, null);
                }
                else
                {
                    // All other failures, such as HTTP status, JSON shape and parsing errors, are
                    // reported as warnings with only the exception message.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Error retrieving prices: " + err.Message);
                    DA.SetDataList(_idx_outp_materialid, null);
                    DA.SetDataList(_idx_outp_price, null);
                    DA.SetDataList(_idx_outp_currency, null);
                }
            }
        }

        /// <summary>
        /// Grasshopper uses this id to find the component when files are saved and loaded, so it
        /// must stay the same.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{CE66F56F-E554-4E4F-8E6F-2AC7634F634D}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return DalraDor.Properties.Resources.sd_shapeways_price_24x24; }
        }
    }

    /// <summary>
    /// Fetches the category list and returns four parallel lists: id, title, level and parent id.
    /// It also stores the ids in a shared static field for other code.
    /// </summary>
    [Obsolete]
    public class ElviDexShapeWaysCategoriesComponent : GH_Component
    {
        private int _idx_inp_credentials;
        private int _idx_outp_categoryid;
        private int _idx_outp_title;
        private int _idx_outp_level;
        private int _idx_outp_parentid;

        public ElviDexShapeWaysCategoriesComponent()
          : base("ElviDexShapeWaysCategories", "SDShapeWaysCategories",
            "Use this component to retrieve available categories from ShapeWays.",
            "ElviDex", "\u200B\u200B\u200BShapeways")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Unlike the price component, credentials are read with tree access, so several items
            // can be detected and reported; only the first is used.
            _idx_inp_credentials = pManager.AddGenericParameter("ShapeWays credentials", "C", "Connect the output of a ElviDexShapeWaysCredentials component.", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idx_outp_categoryid = pManager.AddIntegerParameter("Category id", "C", "Id of category as reported by ShapeWays.", GH_ParamAccess.list);
            _idx_outp_title = pManager.AddTextParameter("Category title", "T", "Title of category as reported by ShapeWays.", GH_ParamAccess.list);
            _idx_outp_level = pManager.AddIntegerParameter("Level of category", "L", "Level of category as reported by ShapeWays.", GH_ParamAccess.list);
            _idx_outp_parentid = pManager.AddIntegerParameter("Parent id of category", "P", "Parent id of category as reported by ShapeWays.", GH_ParamAccess.list);
        }

        /// <summary>
        /// The flow matches the price component: check credentials and token, send a GET request,
        /// check the reply shape, fill the outputs. On any failure all four outputs are cleared.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ElviDexShapeWaysCredentials credentials = null;
            GH_Structure<IGH_Goo> temp_credentials;
            if (DA.GetDataTree(_idx_inp_credentials, out temp_credentials))
            {
                if (temp_credentials.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input C (Credentials) does not support multiple input items, the first value will be used.");
                IGH_Goo data = temp_credentials.FirstItem(true);
                if (data == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
                else if(!data.CastTo<ElviDexShapeWaysCredentials>(out credentials))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
            }
            // This catches every earlier failure: a missing tree, a null first item or a failed
            // cast. Each has already produced its own warning.
            if (credentials == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ShapeWays credentials must be specified for input C.");
                DA.SetDataList(_idx_outp_categoryid, null);
                DA.SetDataList(_idx_outp_title, null);
                DA.SetDataList(_idx_outp_level, null);
                DA.SetDataList(_idx_outp_parentid, null);
                return;
            }
            if (credentials.oauth2_access_token == null || credentials.oauth2_access_token.Length == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Access token  for ShapeWays API could not be retrieved.");
                DA.SetDataList(_idx_outp_categoryid, null);
                DA.SetDataList(_idx_outp_title, null);
                DA.SetDataList(_idx_outp_level, null);
                DA.SetDataList(_idx_outp_parentid, null);
                return;
            }

            CancellationTokenSource timeout_source = new CancellationTokenSource();
            try
            {
                HttpClientHandler httpClientHandler = new HttpClientHandler();
                httpClientHandler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;

                string request_reply;
                using (var client = new HttpClient(httpClientHandler))
                {
                    // The GET request has no body; the only credential data it sends is the
                    // Authorization header added below.
                    var request = new HttpRequestMessage()
                    {
                        RequestUri = new Uri("https://api.shapeways.com/categories/v1"),
                        Method = HttpMethod.Get,
                    };
                    request.Headers.Add("Authorization", credentials.oauth2_access_token_type + " " + credentials.oauth2_access_token);
                    client.Timeout = System.TimeSpan.FromMilliseconds(credentials.timeout_msec);
                    // Blocking here wraps exceptions in AggregateException, which the second catch
                    // unwraps.
                    var response = client.SendAsync(request, timeout_source.Token).Result;
                    response.EnsureSuccessStatusCode();
                    request_reply = response.Content.ReadAsStringAsync().Result;
                }

                JObject data = JObject.Parse(request_reply);
                JToken result = data.GetValue("result");
                if (result == null)
                    throw new Exception("Unexpected reply object");
                if (result.Value<string>() != "success")
                    throw new Exception("Request was not successful");
                JToken categories = data.GetValue("categories");
                if (categories == null)
                    throw new Exception("Unexpected reply object");

                // "categories" is read as a JSON object whose property values are category
                // records; the property names are not used.
                JObject category_array = categories.Value<JObject>();
                if (category_array == null)
                    throw new Exception("Unexpected reply object");

                
                // The four lists are filled in the same loop, so index i refers to the same
                // category in each output.
                List<int> categoryid = new List<int>();
                List<string> title = new List<string>();
                List<int> level = new List<int>();
                List<Nullable<int>> parentid = new List<Nullable<int>>();

                foreach (var property in category_array)
                {
                    JToken category = property.Value;
                    categoryid.Add(category.Value<int>("categoryId"));
                    title.Add(category.Value<string>("title"));
                    level.Add(category.Value<int>("level"));
                    // The parent id is read as a nullable integer, so a JSON null parent comes
                    // through as a null entry instead of a number.
                    parentid.Add(category.Value<int?>("parentId"));
                }

                DA.SetDataList(_idx_outp_categoryid, categoryid);
                DA.SetDataList(_idx_outp_title, title);
                DA.SetDataList(_idx_outp_level, level);
                DA.SetDataList(_idx_outp_parentid, parentid);

                // The static field is only replaced after a successful reply. A failed request
                // leaves the ids from the last success in place, and each new success overwrites
                // them.
                ElviDexShapeWaysGlobalInfo.categories = categoryid;
            }
            catch (System.Threading.Tasks.TaskCanceledException e)
            {
                // As in the price component, a matching token is reported as the configured
                // timeout; any other cancellation is reported with its message.
                if (e.CancellationToken == timeout_source.Token)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Request timeout of " + credentials.timeout_msec + "msec was exceeded");
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Timeout retrieving categories: " + e.Message);
                DA.SetDataList(_idx_outp_categoryid, null);
                DA.SetDataList(_idx_outp_title, null);
                DA.SetDataList(_idx_outp_level, null);
                DA.SetDataList(_idx_outp_parentid, null);
            }
            catch (Exception err)
            {
                // Unwraps the exception thrown by the blocking .Result calls so that a timeout
                // inside it is still recognised.
                if (err is AggregateException)
                    err = (err as AggregateException).InnerException;
                if (err is System.Threading.Tasks.TaskCanceledException)
                {
                    TaskCanceledException cancelled_err = (err as System.Threading.Tasks.TaskCanceledException);
                    if (cancelled_err.CancellationToken == timeout_source.Token)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Request timeout of " + credentials.timeout_msec + "msec was exceeded");
                    else
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Timeout retrieving categories: " + cancelled_err.ToString());
                    DA.SetDataList(_idx_outp_categoryid, null);
                    DA.SetDataList(_idx_outp_title, null);
                    DA.SetDataList(_idx_outp_level, null);
                    DA.SetDataList(_idx_outp_parentid, null);
                }
                else
                {
                    // Any failure that is not a cancellation ends up here, including a missing
                    // "result" or "categories" key in the reply.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Error retrieving categories: " + err.Message);
                    DA.SetDataList(_idx_outp_categoryid, null);
                    DA.SetDataList(_idx_outp_title, null);
                    DA.SetDataList(_idx_outp_level, null);
                    DA.SetDataList(_idx_outp_parentid, null);
                }
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{FA7D44E8-FA35-4BAE-BAB5-468584EFDDF0}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return DalraDor.Properties.Resources.sd_shapeways_categories_24x24; }
        }
    }
}
