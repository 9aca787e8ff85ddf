/*
 * Base for control models, holding a type string and typed props that must be present. Create
 * turns JSON into T and returns default(T), with the exception message, when parsing fails, for
 * example when "props" is missing.
 */
using System;
using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Base class for controls, holding a type and typed properties
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class AppBuilderControl<T, Tprops> : AppBuilderObject<T>, IAppBuilderControl
    {
        public virtual string Type { get; set; }

        [JsonProperty("props", Required = Required.Always)]
        public Tprops Properties { get; set; }

        public T Create(string json, out string message)
        {
            message = null;
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                message = e.Message;
                return default(T);
            }
        }
    }
}
