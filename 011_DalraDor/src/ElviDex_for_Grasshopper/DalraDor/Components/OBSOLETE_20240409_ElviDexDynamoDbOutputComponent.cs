/*
 * Writes one JSON object as an item into a named AWS DynamoDB table. SolveInstance reads the JSON
 * token and the table name, then gets a DynamoDB client from a shared container factory. It loads
 * the table description, caching it per table name in this component instance, and checks that
 * every key attribute of the table exists in the JSON with a string or numeric value. It then puts
 * the item synchronously. The component has no outputs; each problem is reported as a runtime
 * message and ends the solution early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Parameters;
using System.Xml;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Grasshopper.Kernel.Types;

using Amazon;
using Amazon.DynamoDBv2.DocumentModel;
using ElviDex.SDK.Util;

namespace DalraDor {
  [Obsolete("DynamoDB support has been dropped")]
  public class OBSOLETE_20240409_ElviDexDynamoDbOutputComponent : GH_Component {

    #region Members
    int _idx_inp_object;
    int _idx_inp_tablename;

    /// <summary>
    /// Holds table descriptions per name. An entry is added only after a successful LoadTable, so
    /// failed loads are retried on the next solution, and a cached description is reused for the
    /// lifetime of the component instance.
    /// </summary>
    Dictionary<string, Table> _tables = new Dictionary<string, Table>();
    #endregion

    #region Constructors
    public OBSOLETE_20240409_ElviDexDynamoDbOutputComponent()
      : base("ElviDexDynamoDbOutput", "SDDynamoDbOutput", "Output JSON data to an AWS DynamoDB table.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs") {
    }
    #endregion

    #region Properties
    public override GH_Exposure Exposure {
      get {
        return GH_Exposure.hidden;
      }
    }
    #endregion

    #region Override methods

    protected override void RegisterInputParams(GH_InputParamManager pManager) {
      // Item access means each SolveInstance run handles one JSON object and table name pair and
      // puts one item.
      _idx_inp_object = pManager.AddGenericParameter("Object", "O", "JSON object which should be put to DynamoDB, connect the output of a ElviDexJSONConstruct component.", GH_ParamAccess.item);
      _idx_inp_tablename = pManager.AddTextParameter("TableName", "T", "Name of the DynamoDB table to which the JSON object should be put.", GH_ParamAccess.item);
    }

    /// <summary>
    /// No outputs are registered; the only effect is the write to DynamoDB.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
    /// to store data in output parameters.</param>
    protected override void SolveInstance(IGH_DataAccess DA) {
      JToken jobj = null;
      if (!DA.GetData(_idx_inp_object, ref jobj))
        jobj = null;
      else {
        // A JSON null token counts the same as a missing input.
        if (jobj.Type == JTokenType.Null)
          jobj = null;
      }

      if (jobj == null) {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Please specify a JSON object to put to DynamoDB, connect the output of a ElviDexJSONConstruct component.");
        return;
      }

      string tablename = null;
      if (!DA.GetData(_idx_inp_tablename, ref tablename))
        tablename = null;

      // An empty name is treated as missing and gives a warning, not an error.
      if (tablename == null || tablename.Length == 0) {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please specify a DynamoDB table name.");
        return;
      }


      // Get DynamoDbv2Client
      Amazon.DynamoDBv2.IAmazonDynamoDB client;
      try {
        // The client is fetched again on every solution; a null result or an exception stops with
        // an error before any table lookup.
        client = (Amazon.DynamoDBv2.IAmazonDynamoDB)SdForGhIocContainer.AwsClientFactoryPublic.GetDynamoDBv2Client(null);
        if (client == null) {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error getting client for DynamoDB. Please configure local AWS profile DalraDor.");
          return;
        }
      }
      catch (Exception e) {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error getting client for DynamoDB. Please configure local AWS profile DalraDor. " + e.Message);
        return;
      }

      Table table = null;
      if (!_tables.ContainsKey(tablename)) {
        // Describe table if we haven't yet
        try {
          // LoadTable fetches the table description, including its key schema, which the key
          // checks below rely on.
          table = (Table)Table.LoadTable(client, tablename);

          if (table == null) {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error describing DynamoDB table \"" + tablename + "\". Please configure local AWS profile DalraDor.");
            return;
          }
        }
        catch (Exception e) {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error describing DynamoDB table \"" + tablename + "\". Please configure local AWS profile DalraDor. " + e.Message);
          return;
        }

        _tables[tablename] = table;
      }
      else
        table = _tables[tablename];





      // Check for table keys
      foreach (KeyValuePair<string, KeyDescription> kvp in table.Keys) {
        // SelectToken treats the key name as a JSON path; a plain name finds the top-level
        // property of that name.
        JToken value = jobj.SelectToken(kvp.Key);

        if (value == null) {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Key \"" + kvp.Key + "\" not contained in JSON object.");
          return;
        }

        // Keys of any type other than string or numeric, such as binary keys, end the run with an
        // error.
        if (kvp.Value.Type != DynamoDBEntryType.String && kvp.Value.Type != DynamoDBEntryType.Numeric) {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This component only supports string and numeric keys, but no binary keys.");
          return;
        }

        if (kvp.Value.Type == DynamoDBEntryType.String) {
          try {
            // A null string is turned into an exception so that both cases share the same error
            // message.
            if (value.Value<string>() == null)
              throw new Exception();
          }
          catch (Exception) {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Key \"" + kvp.Key + "\" is not a string.");
            return;
          }
        }
        else if (kvp.Value.Type == DynamoDBEntryType.Numeric) {
          try {
            double? test = value.Value<double>();
            if (!test.HasValue) { throw new Exception(); }
          }
          catch (Exception) {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Key \"" + kvp.Key + "\" is not numeric.");
            return;
          }
        }
      }

      // The token is serialised compactly and parsed again into a DynamoDB Document, which maps
      // JSON values to DynamoDB attributes.
      Document jdoc = Document.FromJson(jobj.ToString(ElviDex.Newtonsoft.Json.Formatting.None));
      // ReturnValues.None asks DynamoDB not to send back the attributes of any item that was
      // overwritten.
      PutItemOperationConfig config = new PutItemOperationConfig() {
        ReturnValues = ReturnValues.None
      };

      try {
        // RunSync blocks until the put finishes, so service errors reach the catch below and
        // become runtime errors.
        SdForGhIocContainer.AsyncHelper.RunSync(() => table.PutItemAsync(jdoc, config));
      }
      catch (Exception e) {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Putting object to DynamoDB failed: " + e.Message);
      }
    }

    protected override System.Drawing.Bitmap Icon {
      get {
        return Properties.Resources.sd_aws_logo_24x24;
      }
    }

    public override Guid ComponentGuid {
      // A fixed GUID lets saved definitions resolve back to this component, so it must not change.
      get { return new Guid("{BA2274C1-D9F9-486C-9A71-19653EE65D0D}"); }
    }
    #endregion
  }
}
