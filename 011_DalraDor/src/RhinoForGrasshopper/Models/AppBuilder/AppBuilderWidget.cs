/*
 * Abstract base for widgets, holding a type string and a props object under "props". Create
 * deserializes JSON into T, and Clone copies a widget by sending it through its own JSON.
 */
#region Class AppBuilderWidget

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class AppBuilderWidget<T, Tprops> : AppBuilderObject<T>, IAppBuilderWidget
    {
        #region Inherited

        /// <summary>
        /// Has no [JsonProperty] here; each subclass shown puts the attribute on its override,
        /// which decides how "type" is written.
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// If parsing or binding fails, returns default and puts the exception message in message.
        /// On success, message stays null.
        /// </summary>
        public T Create(string json, out string message)
        {
            message = null;
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (System.Exception e)
            {
                message = e.Message;
                return default;
            }
        }

        #endregion

        #region Properties

        [JsonProperty("props", Required = Required.DisallowNull)]
        public Tprops Properties { get; set; }

        #endregion

        /// <summary>
        /// Copies only what ToJsonString writes, and returns default if the round trip fails.
        /// </summary>
        public virtual T Clone()
        {
            string _;
            return Create(ToJsonString(), out _);
        }
    }
}

#endregion // Class AppBuilderWidget
