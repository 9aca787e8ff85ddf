/*
 * Holds a type hint identified solely by its name. It serializes to a JSON object with a "name"
 * field, which is omitted when null, and reads that same field back on load. Equality and hashing
 * both use Name, so hints with equal names behave as the same value in sets and dictionaries.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfTypeHint : ISdDtfTypeHint
    {
        public SdDtfTypeHint()
        {
            InitializePropertyId();
        }
        public SdDtfTypeHint(JObject content, ISdDtfDeserializationContext context)
        {
            // The name is read before the property id is set, and loading does not touch
            // PropertyId.
            LoadFromJObject(content, context);
            InitializePropertyId();
        }
        public SdDtfTypeHint(
            string name
            )
        {
            this.Name = name;
            InitializePropertyId();
        }

        private void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("typeHint");
        }

        #region ISdDtf interface

        public string Name { get; private set; }

        public virtual JToken GetJson(ISdDtfSerializationContext context)
        {
            return JObject.FromObject(new
            {
                // no id
                name = Name
            }, new JsonSerializer()
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        /// <summary>
        /// A missing "name" field leaves Name null.
        /// </summary>
        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            // no id
            Name = content.Value<string>("name");
            return this;
        }

        #endregion ISdDtf interface

        #region ISdDtfTypeHint interface

        public bool Equals(ISdDtfTypeHint other)
        {
            // Uses string.Equals, which is an ordinal, case-sensitive comparison, so names that
            // differ only in letter case are different hints.
            return this.Name.Equals(other.Name);
        }

        public override bool Equals(object other)
        {
            return (other is ISdDtfTypeHint typeHint) && Equals(typeHint);
        }

        public override int GetHashCode()
        {
            // Matches Equals: equal names give equal hash codes.
            return this.Name.GetHashCode();
        }

        #endregion ISdDtfTypeHint interface

        public ISdDtfPropertyId PropertyId { get; private set; }
    }
}
