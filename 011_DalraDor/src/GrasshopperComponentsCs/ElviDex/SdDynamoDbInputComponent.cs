/*
 * Reads one item from an AWS DynamoDB table and outputs it as a JSON object. SolveInstance takes a
 * JSON object and a table name and gets a client from the injected AWS client factory. It then
 * loads the table description, or reuses it from a per-instance cache, and copies each of the
 * table's key attributes out of the input JSON to build the lookup key. The item is fetched with a
 * consistent read, run synchronously, and parsed back into a JObject for the single output. Every
 * failure stops the solve with a runtime message and leaves the output unset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
using Grasshopper.Kernel;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Aws.ClientFactory;
using ElviDex.Public.Grasshopper.Components;

namespace DalraDor
{
    [Obsolete("DynamoDB support has been dropped")]
    public class OBSOLETE_20240409_ElviDexDynamoDbInputComponent : GH_Component
    {
        /// <summary>
        /// Parameter indices returned by the managers during registration; SolveInstance relies on
        /// them, and Grasshopper registers parameters before any solve.
        /// </summary>
        int _idx_inp_object;
        int _idx_inp_tablename;

        int _idx_outp_object;

        /// <summary>
        /// Tables already described, keyed by exact table name. The cache lives as long as the
        /// component instance and is never cleared, so once a name has been looked up, later solves
        /// skip LoadTable.
        /// </summary>
        private Dictionary<string, Table> _tables = new Dictionary<string, Table>();

        public OBSOLETE_20240409_ElviDexDynamoDbInputComponent()
            : base(
          "ElviDexDynamoDbInput",
          "SDDynamoDbInput",
          "Input JSON data from an AWS DynamoDB table.",
          "ElviDex",
          "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs")
        {
            // The factory is resolved once per instance from the shared container, and every solve
            // asks it for a client.
            AwsClientFactoryPublic = SdForGhIocContainer.Container.Resolve<IAwsClientFactoryPublic>();
        }

        #region Services
        private IAwsClientFactoryPublic AwsClientFactoryPublic { get; set; }
        /// <summary>
        /// Hidden exposure keeps the component off the component toolbar.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        #endregion

        #region Input and output

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            _idx_inp_object = pManager.AddGenericParameter(
                "Object", 
                "O",
                "JSON object containing the keys for retrieving an item from DynamoDB.", 
                GH_ParamAccess.item);

            _idx_inp_tablename = pManager.AddTextParameter(
                "TableName", 
                "T",
                "Name of the DynamoDB table from which the JSON object should be read.", 
                GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            _idx_outp_object = pManager.AddGenericParameter(
                "Object",
                "O",
                "JSON object resulting from DynamoDB, feed into ElviDexJSONAccess and ElviDexJSONConvert components.",
                GH_ParamAccess.item);
        }

        #endregion

        /// <summary>
        /// Each early return leaves the output empty for this solve. The input checks run before
        /// any AWS call, so nothing reaches the network until both inputs are valid.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get the input JSON Object
            JToken obj = null;
            if (!DA.GetData(_idx_inp_object, ref obj))
            {
                obj = null;
            }
            // A JSON null token coming through the generic input is treated the same as no input
            // at all.
            if (obj != null && obj.Type == JTokenType.Null)
            {
                obj = null;
            }
            if (obj == null)
            {
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Error,
                    "Please specify a JSON object to put to DynamoDB, connect the output of a ElviDexJSONConstruct component.");
                return;
            }

            // Get the table name
            string tablename = null;
            if (!DA.GetData(_idx_inp_tablename, ref tablename))
            {
                tablename = null;
            }
            // An empty name counts as missing, but this case gives only a warning, unlike the
            // missing object.
            if (tablename == null || tablename.Length == 0)
            {
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning,
                    "Please specify a DynamoDB table name.");
                return;
            }

            // Get DynamoDB client
            IAmazonDynamoDB client;
            try
            {
                // The factory result is cast with as, so a client of another type becomes null and
                // is reported below instead of throwing.
                client = AwsClientFactoryPublic.GetDynamoDBv2Client() as IAmazonDynamoDB;
                if (client == null)
                {
                    this.AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Error,
                        "Error getting client for DynamoDB. Please configure local AWS profile DalraDor.");
                    return;
                }
            }
            catch (Exception err)
            {
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Error,
                    "Error getting client for DynamoDB. Please configure local AWS profile DalraDor. " + err.Message);
                return;
            }

            // Get the table
            Table table = null;
            // Only the first solve for a given name describes the table over the network; later
            // solves reuse that result.
            if (!_tables.ContainsKey(tablename))
            {
                try
                {
                    table = (Table)Table.LoadTable(client, tablename);
                    if (table == null)
                    {
                        this.AddRuntimeMessage(
                            GH_RuntimeMessageLevel.Error,
                            "Error describing DynamoDB table \"" + tablename + "\". Please configure local AWS profile DalraDor.");
                        return;
                    }
                }
                catch (Exception err)
                {
                    this.AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Error,
                        "Error describing DynamoDB table \"" + tablename + "\". Please configure local AWS profile DalraDor. " + err.Message);
                    return;
                }
                // The table is stored only after a successful load, so a name that failed is
                // retried on the next solve.
                _tables[tablename] = table;
            }
            else
                table = _tables[tablename];

            // Get json keys content
            var keys = new Dictionary<string, DynamoDBEntry>();
            // table.Keys holds the table's key attributes, and each name is used as a JSON path
            // into the input. For example, key "id" with input {"id":"a1"} yields "a1". A single
            // missing key aborts the whole lookup.
            foreach (var key in table.Keys)
            {
                JToken val = obj.SelectToken(key.Key);
                if (val == null)
                {
                    this.AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Error,
                        "Key \"" + key.Key + "\" not contained in JSON object.");
                    return;
                }
                // Binary key types are rejected before conversion, so only one of the two branches
                // below can apply.
                if (key.Value.Type != DynamoDBEntryType.String &&
                    key.Value.Type != DynamoDBEntryType.Numeric)
                {
                    this.AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Error,
                        "This component only supports string and numeric keys, but no binary keys.");
                    return;
                }
                if (key.Value.Type == DynamoDBEntryType.String)
                {
                    try
                    {
                        // Value<String> gives null for a JSON null token; that case and any
                        // conversion exception end in the same error.
                        String tmp = val.Value<String>();
                        if (tmp == null) throw new Exception();
                        keys.Add(key.Key, tmp);
                    }
                    catch (Exception)
                    {
                        this.AddRuntimeMessage(
                            GH_RuntimeMessageLevel.Error,
                            "Key \"" + key.Key + "\" is not a string.");
                        return;
                    }
                }
                if (key.Value.Type == DynamoDBEntryType.Numeric)
                {
                    try
                    {
                        // Value<Double> throws when the token cannot be converted, for example the
                        // string "abc", which is then reported as not numeric.
                        Double? tmp = val.Value<Double>();
                        if (tmp == null) throw new Exception();
                        keys.Add(key.Key, tmp);
                    }
                    catch (Exception)
                    {
                        this.AddRuntimeMessage(
                            GH_RuntimeMessageLevel.Error,
                            "Key \"" + key.Key + "\" is not numeric.");
                        return;
                    }
                }
            }

            // Get object from DynamoDB
            var config = new GetItemOperationConfig();
            // A consistent read returns the latest written value of the item rather than a
            // possibly stale copy.
            config.ConsistentRead = true;
            Document item;
            try
            {
                // The asynchronous fetch is run synchronously, so the solve blocks until DynamoDB
                // answers or throws.
                item = SdForGhIocContainer.AsyncHelper.RunSync(()=>table.GetItemAsync(keys, config));
            }
            catch (Exception err)
            {
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Error,
                    "Getting object from DynamoDB failed: " + err.Message);
                return;
            }
            // If no exception is thrown but the document is null, no item matches the given keys.
            if (item == null)
            {
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Error,
                    "Getting object from DynamoDB failed: item not found.");
                return;
            }

            // Deliver output
            DA.SetData(_idx_outp_object,
                JObject.Parse(item.ToJson()));
        }

        protected override Bitmap Icon => Properties.Resources.sd_aws_logo_24x24;

        /// <summary>
        /// Fixed identifier under which saved Grasshopper documents reference this component;
        /// changing it stops existing files from finding it.
        /// </summary>
        public override Guid ComponentGuid =>
            new Guid("{2FFD4C9A-578A-4C00-9487-55656BFDD219}");

    }
}
