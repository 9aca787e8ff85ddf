using ElviDex.Public.Misc;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// An implementation of an accessor.
    /// </summary>
    internal class SdgtfAccessor : ISdgtfAccessor, ISdgtfEnumerableProperty, IJsonSerializable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="byteOffset">The byte offset.</param>
        /// <param name="byteLength">The byte length.</param>
        /// <param name="componentType">The component type.</param>
        /// <param name="count">The count.</param>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        public SdgtfAccessor(long byteOffset, long byteLength, SdgtfAccessorComponentType componentType, uint count, SdgtfAccessorType type, SdgtfAccessorName name)
        {
            Id = new SdgtfPropertyId("accessor");
            ByteOffset = byteOffset;
            ByteLength = byteLength;
            ComponentType = componentType;
            Count = count;
            Type = type;
            Name = name;
        }

        /// <summary>
        /// The byte offset.
        /// </summary>
        public long ByteOffset { get; private set; }

        /// <summary>
        /// The byte length.
        /// </summary>
        public long ByteLength { get; private set; }

        /// <summary>
        /// The component type.
        /// </summary>
        public SdgtfAccessorComponentType ComponentType { get; private set; }

        /// <summary>
        /// The count.
        /// </summary>
        public uint Count { get; private set; }

        /// <summary>
        /// The type.
        /// </summary>
        public SdgtfAccessorType Type { get; private set; }

        #region ISdgtfEnumerableProperty
        /// <summary>
        /// The Id.
        /// </summary>
        public ISdgtfPropertyId Id { get; private set; }

        /// <summary>
        /// The name.
        /// </summary>
        public SdgtfAccessorName Name { get; private set; }
        #endregion ISdgtfEnumerableProperty

        #region IJsonSerializable
        /// <summary>
        /// Returns a JObject mimicking the JSON structure of this object.
        /// </summary>
        /// <returns></returns>
        public JObject ToJObject()
        {
            return JObject.FromObject(
              new
              {
                  byteOffset = ByteOffset,
                  componentType = this.ComponentType,
                  count = this.Count,
                  type = Enum.GetName(typeof(SdgtfAccessorType), this.Type)
              },
              new JsonSerializer { NullValueHandling = NullValueHandling.Ignore }
              );
        }
        #endregion IJsonSerializable
    }
}
