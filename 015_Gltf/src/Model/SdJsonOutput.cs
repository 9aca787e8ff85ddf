using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Model
{
    // JSON data of an output. If multiple nested data is contained in an output, the first element of that nested output is delivered.
    public interface ISdJsonOutput
    {
        bool GetJsonData(out JObject jsonData, out string name, out string format);
        string GetOutputName();
    }
}
