/*
 * Carries what a Stargate client reports to its callers: error events pairing an error-type string
 * with a message and an optional exception, message events wrapping a parsed JSON object or array
 * with lookup helpers, and disconnect events holding a message. Error events are built only inside
 * the assembly, and each shorter constructor chains to the two-string one with the
 * GenericClientError type.
 */
using System;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK.Util;
using ElviDex.SDK.Stargate.Dto;

namespace ElviDex.SDK.Stargate.Client.Interfaces
{
    public class StargateErrorEvent
    {
        internal StargateErrorEvent(string error_type, string msg)
        {
            this.ErrorType = error_type;
            this.Message = msg;
        }
        internal StargateErrorEvent(
            string msg, Exception ex)
            : this(EnumExtensions.GetEnumMemberValue(StargateCoreErrorType.GenericClientError), msg)
        {
            this.Exception = ex;
        }

        /// <summary>
        /// Takes the message from the exception itself, so ex must not be null; ToString later sees
        /// that the two texts match and prints the exception only once.
        /// </summary>
        internal StargateErrorEvent(Exception ex)
            : this(EnumExtensions.GetEnumMemberValue(StargateCoreErrorType.GenericClientError), ex.Message)
        {
            this.Exception = ex;
        }

        internal StargateErrorEvent(string msg)
            : this(EnumExtensions.GetEnumMemberValue(StargateCoreErrorType.GenericClientError), msg)
        {
        }

        public string ErrorType { get; }
        public string Message { get; private set; }
        public Exception Exception { get; private set; }

        /// <summary>
        /// The format depends on which parts are present. With neither, it falls back to the
        /// default object text. With only a message, it gives "StargateErrorEvent: msg". With both,
        /// it prints message and exception unless they repeat. For example, an event from new
        /// StargateErrorEvent(ex) has Message equal to ex.Message, so only ex.ToString() is
        /// appended, because that output already contains the message.
        /// </summary>
        public override string ToString()
        {
            if (Exception == null && Message == null)
            {
                return base.ToString();
            }
            if (Exception == null)
            {
                return $"StargateErrorEvent: {Message}";
            }
            if (Message != null && Message == Exception.Message)
            {
                return $"StargateErrorEvent: {Exception.ToString()}";
            }
            if (Message != null)
            {
                return $"StargateErrorEvent: {Message}: {Exception.ToString()}";
            }
            return $"StargateErrorEvent: {Exception.ToString()}";
        }
    }

    /// <summary>
    /// The constructors set either the object or the array, so each helper checks the one it needs
    /// and returns false when that one is null.
    /// </summary>
    public class StargateMessageEvent
    {
        public JObject JsonObject { get; }
        public JArray JsonArray { get; }

        public StargateMessageEvent(JObject j_object)
        {
            this.JsonObject = j_object;
        }
        public StargateMessageEvent(JArray j_array)
        {
            this.JsonArray = j_array;
        }

        /// <summary>
        /// Returns true whenever the property exists, even if its value is not a T; the as-cast
        /// then leaves out_value null.
        /// </summary>
        public bool TryGetPropertyValue<T>(string name, out T out_value) where T : class
        {
            var property = this.JsonObject?.Property(name);
            out_value = null;
            if (property == null)
            {
                return false;
            }
            out_value = property.Value as T;
            return true;
        }

        public bool TryGetPropertyValue(string name, out string out_value)
        {
            var property = this.JsonObject?.Property(name);
            out_value = null;
            if (property == null)
            {
                return false;
            }
            out_value = (string)property.Value;
            return true;
        }

        /// <summary>
        /// Looks up name only when the element at index is a JSON object; a missing array, an
        /// out-of-range index or a non-object element all return false without throwing.
        /// </summary>
        public bool TryGetArrayAtIndexValue(int index, string name, out string out_value)
        {
            var token = (this.JsonArray != null && index >= 0 && index < this.JsonArray.Count) ? this.JsonArray[index] as JObject : null;
            out_value = null;
            if (token == null)
            {
                return false;
            }
            var property = token[name];
            if (property == null)
            {
                return false;
            }
            out_value = (string)property;
            return true;
        }

        public override string ToString()
        {
            if (JsonObject != null)
            {
                return $"StargateMessageEvent: {JsonObject.ToString(Formatting.None)}";
            }
            else if (JsonArray != null)
            {
                return $"StargateMessageEvent: {JsonArray.ToString(Formatting.None)}";
            }
            return base.ToString();
        }
    }

    public class StargateDisconnectEvent
    {
        internal StargateDisconnectEvent(string msg)
        {
            this.Message = msg;
        }

        public string Message { get; set; }

        public override string ToString()
        {
            return $"StargateDisconnectEvent: {this.Message}";
        }
    }
}
