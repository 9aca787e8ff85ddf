/*
 * Represents a named tree node that refers to data items, child nodes, a type hint and attributes
 * by number, and converts it to and from JSON. GetJson writes each reference as the referenced
 * object's Serial when it has one of zero or more, otherwise as its position in the asset's lists,
 * and omits empty or missing parts. LoadFromJObject resolves the numbers through the
 * deserialization context. Items, type hint and attributes are resolved at once, while child nodes
 * are resolved only when Nodes is enumerated, which lets a node refer to nodes read after it.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using ElviDex.Public.SdDtf;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfNode : ISdDtfNode
    {
        public SdDtfNode()
        {
            InitializePropertyId();
        }
        public SdDtfNode(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            // The id is reset after loading, so it never comes from the content.
            InitializePropertyId();
        }
        public SdDtfNode(
            string name,
            IEnumerable<ISdDtfNode> nodes,
            IEnumerable<ISdDtfDataItem> items,
            ISdDtfTypeHint typeHint,
            ISdDtfAttributes attributes)
        {
            this.Name = name;
            // Null collections become empty lists here. A node loaded from JSON keeps Items or
            // Nodes null when the key is missing, which GetJson covers with Enumerable.Empty.
            this.Nodes = nodes != null ? nodes : new List<ISdDtfNode>();
            this.Items = items != null ? items : new List<ISdDtfDataItem>();
            this.TypeHint = typeHint;
            this.Attributes = attributes;
            InitializePropertyId();
        }

        protected virtual void InitializePropertyId()
        {
            // Virtual so a derived node kind can set a different id; each constructor calls it.
            PropertyId = new SdDtfPropertyId("node");
        }

        public string Name { get; protected set; }
        public ISdDtfPropertyId PropertyId { get; protected set; }
        public IEnumerable<ISdDtfNode> Nodes { get; protected set; }
        public IEnumerable<ISdDtfDataItem> Items { get; protected set; }
        public ISdDtfTypeHint TypeHint { get; protected set; }
        public ISdDtfAttributes Attributes { get; protected set; }

        public JToken GetJson(ISdDtfSerializationContext context)
        {
            // Items are written as numbers in their enumeration order; for example, two items with
            // Serials 4 and 7 give "items":[4,7].
            List<int> dataItemList = new List<int>();
            foreach (var dataItem in Items ?? Enumerable.Empty<ISdDtfDataItem>())
            {
                int? serialInt = (dataItem.PropertyId != null && dataItem.PropertyId.Serial >= 0) ? dataItem.PropertyId.Serial : Utils.IndexOf(context.Asset.Items, dataItem);
                dataItemList.Add(serialInt.Value);
            }
            List<int?> nodeList = new List<int?>();
            foreach (var node in Nodes ?? Enumerable.Empty<ISdDtfNode>())
            {
                var serial = (node.PropertyId != null && node.PropertyId.Serial >= 0) ? node.PropertyId.Serial : Utils.IndexOf(context.Asset.Nodes, node);
                nodeList.Add(serial);
            }
            int? typeHintId = TypeHint == null ? -1 : ((TypeHint.PropertyId != null && TypeHint.PropertyId.Serial >= 0) ? TypeHint.PropertyId.Serial : Utils.IndexOf(context.Asset.TypeHints, TypeHint));
            int? attributeId = Attributes == null ? -1 : ((Attributes.PropertyId != null && Attributes.PropertyId.Serial >= 0) ? Attributes.PropertyId.Serial : Utils.IndexOf(context.Asset.Attributes, Attributes));
            // Empty lists and -1 ids become null, and NullValueHandling.Ignore drops those keys,
            // so a node with no items, children, hint or attributes serializes with only its name.
            return JObject.FromObject(new
            {
                name = Name,
                items = dataItemList.Count > 0 ? dataItemList : null,
                nodes = nodeList.Count > 0 ? nodeList : null,
                typeHint = typeHintId >= 0 ? typeHintId : null,
                attributes = attributeId >= 0 ? attributeId : null,
            }, new JsonSerializer()
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        public virtual ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            if (content.TryGetValue("items", out JToken itemsToken) && itemsToken.Type == JTokenType.Array)
            {
                // Items are resolved immediately, so context.Items must already hold every
                // referenced item; an out-of-range id throws from ElementAt.
                var ids = itemsToken.Values<int>();
                var itemList = new List<ISdDtfDataItem>();
                foreach (int serial in ids)
                {
                    ISdDtfDataItem item = context.Items.ElementAt(serial);
                    itemList.Add(item);
                };
                this.Items = itemList;
            }
            if (content.TryGetValue("nodes", out JToken nodesToken) && nodesToken.Type == JTokenType.Array)
            {
                // ToList reads the ids once now. Only the context.Nodes lookup is deferred, and it
                // runs again on each enumeration of Nodes.
                var ids = nodesToken.Values<int>().ToList();
                // resolved when used: the nodes are read before context.Nodes is set
                this.Nodes = ids.Select(serial => context.Nodes.ElementAt(serial));
            }
            if (content.TryGetValue("typeHint", out JToken typeHintToken) && typeHintToken.Type == JTokenType.Integer)
            {
                int typeHintId = (int)typeHintToken;
                this.TypeHint = context.TypeHints.ElementAt(typeHintId);
            }
            // A missing name key leaves Name null.
            this.Name = content.Value<string>("name");
            if (content.TryGetValue("attributes", out JToken attributesToken) &&
                attributesToken.Type == JTokenType.Integer)
            {
                var attributeId = (int)attributesToken;
                this.Attributes = context.Attributes.ElementAt(attributeId);
            }
            return this;
        }
    }
}
