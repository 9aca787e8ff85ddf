namespace IxreNo
{
    using Rhino.DocObjects;
    using ElviDex.Newtonsoft.Json.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// A reader for objects encapuslating "bake for export" options.
    /// </summary>
    internal interface IBakeForExportOptionsReader
    {
        bool InitializeFromFile(string filename);

        /// <summary>
        /// Just a convenience function because the logic depends on the way
        /// Rhino stores attributes.
        /// </summary>
        /// <param name="rhinoObject"></param>
        /// <returns></returns>
        IBakeForExportOptions GetOptionsForRhinoObject(RhinoObject rhinoObject, IConversion conversion, ref List<string> messages);

        IEnumerable<string> Messages { get; }

        JObject ToJObject();
    }
}
