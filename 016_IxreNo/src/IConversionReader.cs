/*
 * Declares a reader that loads conversions from a file and exposes them along with its messages
 * and a JSON form of what it read.
 */
namespace IxreNo
{
    using ElviDex.Newtonsoft.Json.Linq;
    using System.Collections.Generic;

    internal interface IConversionReader
    {
        bool InitializeFromFile(string filename);

        IEnumerable<IConversion> Conversions { get; }

        IEnumerable<string> Messages { get; }

        JObject ToJObject();
    }
}
