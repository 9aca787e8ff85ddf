/*
 * Declares a reader that loads named meshing settings from a file and returns them by name or as a
 * default, along with its messages and JSON.
 */
namespace IxreNo
{
    using ElviDex.Newtonsoft.Json.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// A reader for named meshing settings.
    /// </summary>
    internal interface IMeshingSettingsReader
    {
        bool InitializeFromFile(string filename);

        IMeshingSettings GetMeshingSettings(string name, ref List<string> messages);

        IMeshingSettings GetDefaultMeshingSettings();

        IEnumerable<string> Messages { get; }

        JObject ToJObject();
    }
}
