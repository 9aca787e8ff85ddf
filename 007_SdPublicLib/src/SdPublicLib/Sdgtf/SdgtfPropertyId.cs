using System;
using System.Text;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// An implementation of a property ID.
    /// </summary>
    internal class SdgtfPropertyId : ISdgtfPropertyId
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">The type of the enumerable property.</param>
        public SdgtfPropertyId(string type)
        {
            Type = type;
        }
        private string Type { get; set; }

        /// <summary>
        /// Returns the ID of the property, which is the property type and the serial number concatenated with underscore.
        /// </summary>
        public object Value
        {
            get
            {
                return overriddenValue != null ? overriddenValue : new StringBuilder(Type).Append("_").Append(Serial).ToString();
            }
        }

        /// <summary>
        /// The serial number of the property.
        /// </summary>
        public int Serial { get; set; }

        private object overriddenValue;
        /// <summary>
        /// Override the ID.
        /// </summary>
        /// <param name="value">The desired overridden ID.</param>
        public void Override(object value)
        {
            overriddenValue = value;
        }
    }
}
