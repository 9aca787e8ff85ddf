/*
 * Reads one item from an AWS DynamoDB table and outputs it as a JSON object. Each solve takes a
 * JSON object and a table name and gets a DynamoDB client from the injected factory. It loads the
 * table description, which is cached per name in this instance, and pulls the table's key
 * attribute values out of the JSON object. It then fetches the item with a consistent read and
 * parses the result back into a JObject. A missing input, a failed lookup or an absent item stops
 * the solve with a runtime message and leaves the output empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
using Grasshopper.Kernel;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Aws.ClientFactory;

namespace DalraDor
{
    /// <summary>
    /// Hidden Grasshopper component that turns a JSON object holding key values into the full
    /// stored item.
    /// </summary>
    public class ElviDexDynamoDbInputComponent : GH_Component
    {
        /// <summary>
        /// Grasshopper indices of the input and output parameters
        /// </summary>
        private int _idx_inp_object, _idx_inp_tablename;
        /// <summary>
        /// Set by RegisterOutputParams and used by SolveInstance to place the result.
        /// </summary>
        private int _idx_outp_object;

        /// <summary>
        /// Cache the tables
        /// </summary>
        private Dictionary<string, Table> _tables = new Dictionary<string, Table>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ElviDexDynamoDbInputComponent()
          : base("ElviDexDynamoDbInput", 
                "SDDynamoDbInput",
              "Input JSON data from an AWS DynamoDB table.",
              "ElviDex", 
              "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs")
        {
            // The factory is resolved once here, so the IoC container must already be configured
            // when Grasshopper creates the component.
            AwsClientFactoryPublic = SdForGhIocContainer.Container.Resolve<IAwsClientFactoryPublic>();
        }

        IAwsClientFactoryPublic AwsClientFactoryPublic { get; set; }

        #region Override stuff from GH_Component

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Register all input parameters with Grasshopper
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // JSON object containing the keys for retrieving an item from DynamoDB.
            _idx_inp_object = pManager.AddGenericParameter("Object", "O", "JSON object containing the keys for retrieving an item from DynamoDB.", GH_ParamAccess.item);

            // DynamoDB table name.
            _idx_inp_tablename = pManager.AddTextParameter("TableName", "T", "Name of the DynamoDB table from which the JSON object should be read.", GH_ParamAccess.item);
        }


        /// <summary>
        /// Register all output parameters with Grasshopper
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // JSON object from DynamoDB.
            _idx_outp_object = pManager.AddGenericParameter("Object", "O", "JSON object resulting from DynamoDB, feed into ElviDexJSONAccess and ElviDexJSONConvert components.", GH_ParamAccess.item);
        }
        #endregion

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // get the parameter values from grasshopper
            // - JSON object containing the keys to retrieve the item from DynamoDB
            JToken JSONObject = null;
            // GetData returns false when nothing usable is connected; resetting to null makes the
            // check below treat that the same as a missing object.
            if (!DA.GetData(_idx_inp_object, ref JSONObject))
                JSONObject = null;

            // A JSON null token also counts as missing, since every key lookup on it would fail.
            if (JSONObject == null || JSONObject.Type == JTokenType.Null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please specify a JSON object to put to DynamoDB, connect the output of a ElviDexJSONConstruct component.");
                return;
            }

            string table_name = null;
            if (!DA.GetData(_idx_inp_tablename, ref table_name))
                table_name = null;

            // An empty name is rejected as well; unlike a missing object, it is reported as an
            // error rather than a warning.
            if (table_name == null || table_name.Length == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Please specify a DynamoDB table name.");
                return;
            }

            // get the table from AWS
            IAmazonDynamoDB client_dynamodb;
            try
            {
                // A client is requested on every solve; a null client and a thrown exception both
                // end the solve with a hint about the local profile.
                client_dynamodb = (IAmazonDynamoDB)AwsClientFactoryPublic.GetDynamoDBv2Client(null);
                if (client_dynamodb == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Error getting client for DynamoDB. Please configure local AWS profile DalraDor.");
                    return;
                }
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Error getting client for DynamoDB. Please configure local AWS profile DalraDor. " + e.Message);
                return;
            }

            Table table = null;
            // Table descriptions are cached by name for the lifetime of this component, so only
            // the first solve for a name calls LoadTable. A cached Table keeps using the client it
            // was loaded with, not the one fetched above. A failed load is not cached and is tried
            // again on the next solve.
            if (!_tables.ContainsKey(table_name))
            {
                try
                {
                    table = Table.LoadTable(client_dynamodb, table_name);
                    if (table == null)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Error describing DynamoDB table \"" + table_name + "\". Please configure local AWS profile DalraDor.");
                        return;
                    }
                }
                catch (Exception e)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Error describing DynamoDB table \"" + table_name + "\". Please configure local AWS profile DalraDor. " + e.Message);
                    return;
                }

                // cache the table
                _tables[table_name] = table;
            }
            else
                table = _tables[table_name];


            //
            // check if the table's keys exist in the object
            //

            Dictionary<string, DynamoDBEntry> keys = new Dictionary<string, DynamoDBEntry>();
            // Builds the GetItem key from every key attribute of the table. Example: keys id
            // (string) and ts (number) with the object {"id":"a","ts":3} give {id: "a", ts: 3.0}.
            foreach (var key in table.Keys)
            {
                // The key name is used as a JSON path from the root of the object; if any key is
                // missing, the whole read is aborted.
                var key_object = JSONObject.SelectToken(key.Key);
                if (key_object == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Key \"" + key.Key + "\" not contained in JSON object.");
                    return;
                }

                // Binary keys are refused before any value is converted.
                if (key.Value.Type != DynamoDBEntryType.String && key.Value.Type != DynamoDBEntryType.Numeric)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "This component only supports string and numeric keys, but no binary keys.");
                    return;
                }

                if (key.Value.Type == DynamoDBEntryType.String)
                {
                    try
                    {
                        // A failed conversion and a null value both end in the catch below and
                        // report the key as not a string.
                        var nextKey = key_object.Value<string>();
                        if (nextKey == null) throw new Exception();
                        keys.Add(key.Key, nextKey);
                        continue;
                    }
                    catch (Exception)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Key \"" + key.Key + "\" is not a string.");
                        return;
                    }
                }

                if (key.Value.Type == DynamoDBEntryType.Numeric)
                {
                    try
                    {
                        // Value<double> converts the token to a number; a token that cannot be
                        // converted, such as an object or an array, throws and is reported as not
                        // numeric.
                        double? nextKey = key_object.Value<double>();
                        if (nextKey == null) throw new Exception();
                        keys.Add(key.Key, nextKey);
                        continue;
                    }
                    catch (Exception)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Key \"" + key.Key + "\" is not numeric.");
                        return;
                    }

                }
            }

            //
            // get the item from the DynamoDB table
            //

            GetItemOperationConfig config = new GetItemOperationConfig()
            {
                ConsistentRead = true
            };

            Document item;

            try
            {
                // RunSync blocks the solve until the async GetItem finishes, so Grasshopper waits
                // on the network call; ConsistentRead asks DynamoDB for the latest committed
                // version of the item.
                item = SdForGhIocContainer.AsyncHelper.RunSync(() => table.GetItemAsync(keys, config));
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Getting object from DynamoDB failed: " + e.Message);
                return;
            }

            // The SDK returns null rather than throwing when no item has the given keys.
            if (item == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No object found in DynamoDB for the given keys.");
                return;
            }

            // The Document is serialised to JSON text and parsed again, so downstream components
            // get a plain JObject.
            DA.SetData(_idx_outp_object, JObject.Parse(item.ToJson()));
        }

        protected override Bitmap Icon => Properties.Resources.sd_aws_logo_24x24;

        /// <summary>
        /// Saved definitions refer to the component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{2FFD4C9A-578A-4C00-9487-55656BFDD219}");
    }
}
