/*
 * Specializes the node type so that a chunk carries the "chunk" property id. Construction and all
 * other behavior are inherited from SdDtfNode.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
    /// <summary>
    /// Special SdDtfNode with type "chunk".
    /// </summary>
    internal class SdDtfChunk : SdDtfNode, ISdDtfChunk
    {
        public SdDtfChunk()
        {
        }
        public SdDtfChunk(JObject content, ISdDtfDeserializationContext context) : base(content, context)
        {
        }

        public SdDtfChunk(
            string name,
            IEnumerable<ISdDtfNode> nodes,
            IEnumerable<ISdDtfDataItem> items,
            ISdDtfTypeHint typeHint,
            ISdDtfAttributes attributes) : base(name, nodes, items, typeHint, attributes)
        {
        }

        /// <summary>
        /// Overriding this hook changes only the property id; the constructors above pass
        /// everything else straight to the base node.
        /// </summary>
        protected override void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("chunk");
        }
    }
}
