/*
 * Pairs a value with optional attributes. ToString describes the value, giving empty text for a
 * null value, and appends the attribute description when attributes are present.
 */
namespace ElviDex.Common.Attributes
{
    public class HyperObject : IHyperObject
    {
        public HyperObject(object value, ISdObjectAttributes attributes)
        {
            Value = value;
            Attributes = attributes;
        }

        public object Value { get; }
        public ISdObjectAttributes Attributes { get; }

        public override string ToString()
        {
            var description = Value?.ToString() ?? string.Empty;
            return Attributes != null ? Attributes.AppendDescription(description) : description;
        }
    }
}
