using ElviDex.Newtonsoft.Json;

namespace CyroNor.Common
{
    /// <summary>
    /// JSON for the values components keep in their archives (e.g. parameter indices by id).
    /// </summary>
    public static class CyroNorUtil
    {
        public static string SerializeToJson(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.None);
        }

        public static T DeserializeFromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
