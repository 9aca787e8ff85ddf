namespace IxreNo
{
    using ElviDex.Newtonsoft.Json.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// Maps block names to replacement files. It is used only when the conversion enables block
    /// replacements.
    /// </summary>
    internal interface IBlockReplacementReader
    {
        bool InitializeFromFile(string filename);

        /// <summary>
        /// Returns the 3dm or DWG file the block definition should be replaced with.
        /// </summary>
        /// <param name="blockName"></param>
        /// <returns></returns>
        string ReplacementForBlockName(string blockName);

        IEnumerable<string> Messages { get; }

        JObject ToJObject();
    }
}
