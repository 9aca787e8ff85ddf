/*
 * Turns a JSON object into an attributes collection. Each property value is offered to the
 * injected data-item readers, and the first reader that supports it builds a data item stored
 * under the property name. Properties that no reader accepts are dropped silently.
 * SetDataItemReaders must run before Create, because the reader list starts out null.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.SdDtf;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfAttributeReader : ISdDtfAttributeReader
    {
        public SdDtfAttributeReader()
        {
        }

        public int Priority { get { return 0; } }

        
        /// <summary>
        /// Null until SetDataItemReaders assigns it. Create enumerates it for every property.
        /// </summary>
        private IEnumerable<ISdDtfDataItemReader> DataItemReaders { get; set; }


        public ISdDtfAttributes Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            var jObj = jToken as JObject;

            IDictionary<string, object> attributes = new Dictionary<string, object>();
            foreach (var prop in jObj)
            {
                var key = prop.Key;
                var val = prop.Value;
                // The first match wins, so the order of the sequence given to SetDataItemReaders
                // decides which reader handles a value that several readers could accept.
                var reader = DataItemReaders.Where(r => r.IsSupported(val, context)).FirstOrDefault();
                if (reader != null)
                {
                    ISdDtfDataItem dataItem = reader.Create(val, context);
                    attributes.Add(key, dataItem);
                }

                // For now we ignore invalid attributes.
            }

            // The dictionary is handed to the factory only after every property has been
            // processed. An empty object produces an empty attributes collection.
            return context.ComponentFactory.CreateAttributes(attributes);
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }

        /// <summary>
        /// Stores the sequence reference as given. It is enumerated lazily on each property lookup
        /// in Create.
        /// </summary>
        public void SetDataItemReaders(IEnumerable<ISdDtfDataItemReader> dataItemReaders)
        {
            DataItemReaders = dataItemReaders;
        }
    }
}
