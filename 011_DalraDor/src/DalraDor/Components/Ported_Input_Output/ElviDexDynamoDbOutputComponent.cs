/*
 * Writes a JSON object as an item into an AWS DynamoDB table. Each solve reads the object and the
 * table name and gets a DynamoDB client from the static IoC container. It loads the table
 * description, which is cached per name in this instance, and checks that every key attribute of
 * the table is present in the object with a string or numeric value. It then converts the whole
 * object to a DynamoDB Document and puts it synchronously. The component has no outputs: success
 * is silent, and each failure becomes a runtime message.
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
    /// Unlike the input component, this one takes the client factory from the container on every
    /// solve rather than resolving it in the constructor.
    /// </summary>
    public class ElviDexDynamoDbOutputComponent : GH_Component
    {
        /// <summary>
        /// Grasshopper indices of the input and output parameters
        /// </summary>
        private int _idx_inp_object, _idx_inp_tablename;

        /// <summary>
        /// Cache the tables
        /// </summary>
        private Dictionary<string, Table> _tables = new Dictionary<string, Table>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ElviDexDynamoDbOutputComponent()
          : base("ElviDexDynamoDbOutput", 
                "SDDynamoDbOutput",
              "Output JSON data to an AWS DynamoDB table.",
              "ElviDex", 
              "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
        {

        }

        #region Override stuff from GH_Component

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Register all input parameters with Grasshopper
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // JSON object which should be put to DynamoDB
            _idx_inp_object = pManager.AddGenericParameter("Object", "O", "JSON object which should be put to DynamoDB, connect the output of a ElviDexJSONConstruct component.", GH_ParamAccess.item);

            // DynamoDB table name.
            _idx_inp_tablename = pManager.AddTextParameter("TableName", "T", "Name of the DynamoDB table to which the JSON object should be put.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Register all output parameters with Grasshopper
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // nothing to do here
        }
        #endregion

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // get the parameter values from grasshopper
            // - JSON object from converter component
            JToken JSONObject = null;
            // A missing input and a JSON null token are both treated as having no object.
            if (!DA.GetData(_idx_inp_object, ref JSONObject))
                JSONObject = null;

            if (JSONObject == null || JSONObject.Type == JTokenType.Null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please specify a JSON object to put to DynamoDB, connect the output of a ElviDexJSONConstruct component.");
                return;
            }

            string table_name = null;
            if (!DA.GetData(_idx_inp_tablename, ref table_name))
                table_name = null;

            // A null or empty table name is an error; the other checks only warn.
            if (table_name == null || table_name.Length == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Please specify a DynamoDB table name.");
                return;
            }

            // get the table from AWS
            IAmazonDynamoDB client_dynamodb;
            try
            {
                // A null client and a thrown exception lead to the same warning, with the
                // exception text appended in the second case.
                client_dynamodb = (IAmazonDynamoDB)SdForGhIocContainer.AwsClientFactoryPublic.GetDynamoDBv2Client(null);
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
            // LoadTable runs once per table name in each component instance; after that, the
            // cached Table and the client it was loaded with are reused. A failed load is not
            // cached.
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

            foreach (var key in table.Keys)
            {
                // Keys are only validated here, not collected. Each key name is resolved as a JSON
                // path from the object root and must exist before anything is written.
                var key_object = JSONObject.SelectToken(key.Key);
                if (key_object == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Key \"" + key.Key + "\" not contained in JSON object.");
                    return;
                }

                // A binary key attribute makes the component refuse the object.
                if (key.Value.Type != DynamoDBEntryType.String && key.Value.Type != DynamoDBEntryType.Numeric)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "This component only supports string and numeric keys, but no binary keys.");
                    return;
                }

                if (key.Value.Type == DynamoDBEntryType.String)
                {
                    try
                    {
                        // The converted value is discarded; all that matters is that conversion
                        // succeeds with a non-null string.
                        var key_value = key_object.Value<string>();
                        if (key_value == null) throw new Exception();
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
                        // A token that cannot be converted to double, such as an object or an
                        // array, throws and is reported as not numeric.
                        double? key_value = key_object.Value<double>();
                        if (key_value == null) throw new Exception();
                    }
                    catch (Exception)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Key \"" + key.Key + "\" is not numeric.");
                        return;
                    }
                }
            }

            //
            // put the item to the DynamoDB table
            //

            Document item = Document.FromJson(JSONObject.ToString(ElviDex.Newtonsoft.Json.Formatting.None));

            // The item built above is the whole object, compactly serialised, so attributes beyond
            // the keys are written too. PutItem replaces any existing item with the same keys, and
            // ReturnValues.None asks for no old values back.
            PutItemOperationConfig config = new PutItemOperationConfig()
            {
                ReturnValues = ReturnValues.None
            };

            try
            {
                // RunSync blocks until the put finishes; a failure only warns, since there is no
                // output to clear.
                SdForGhIocContainer.AsyncHelper.RunSync(() => table.PutItemAsync(item, config));
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Putting object to DynamoDB failed: " + e.Message);
            }
        }

        protected override Bitmap Icon => Properties.Resources.sd_aws_logo_24x24;

        /// <summary>
        /// Saved definitions refer to the component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{BA2274C1-D9F9-486C-9A71-19653EE65D0D}");
    }
}
