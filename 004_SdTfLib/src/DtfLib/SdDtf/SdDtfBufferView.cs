/*
 * Describes a byte range inside a buffer, given by an offset and a length, together with its
 * content type, encoding and name. Loading resolves the buffer from an index into the context's
 * buffer list. Serializing writes the buffer's serial, or its position in the asset's buffer list.
 * ReplaceBuffer moves the view onto another buffer and shifts its offset, which matches the offset
 * that SdDtfBuffer.Append returns. Equality covers the range, type, encoding and buffer, but not
 * the name.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Common.Assets;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using System.IO;
using System.Linq;
using IOException = System.IO.IOException;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfBufferView : ISdDtfBufferView
    {
        public SdDtfBufferView()
        {
            InitializePropertyId();
        }
        public SdDtfBufferView(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            InitializePropertyId();
        }
        public SdDtfBufferView(
            ISdDtfBuffer buffer,
            long byteOffset,
            long byteLength,
            string contentType,
            string contentEncoding,
            string name)
        {
            this.Buffer = buffer;
            this.ByteOffset = byteOffset;
            this.ByteLength = byteLength;
            this.ContentType = contentType;
            this.ContentEncoding = contentEncoding;
            this.Name = name;
            InitializePropertyId();
        }

        private void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("bufferView");
        }

        #region ISdDtfBufferView interface
        public ISdDtfPropertyId PropertyId { get; private set; }
        public ISdDtfBuffer Buffer { get; protected set; }
        public long ByteOffset { get; protected set; }
        public long ByteLength { get; protected set; }
        public string ContentType { get; protected set; }
        public string ContentEncoding { get; protected set; }
        public string Name { get; protected set; }

        /// <summary>
        /// A non-negative serial on the buffer's property id is written as the buffer reference;
        /// otherwise the position found by Utils.IndexOf in context.Asset.Buffers is written. Null
        /// type, encoding or name fields are left out of the JSON.
        /// </summary>
        public JToken GetJson(ISdDtfSerializationContext context)
        {
            return JObject.FromObject(new
            {
                buffer = (Buffer.PropertyId != null && Buffer.PropertyId.Serial >= 0) ? Buffer.PropertyId.Serial : Utils.IndexOf(context.Asset.Buffers, Buffer),
                byteOffset = ByteOffset,
                byteLength = ByteLength,
                contentType = ContentType,
                contentEncoding = ContentEncoding,
                name = Name,
            }, new JsonSerializer()
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        /// <summary>
        /// Forwards the lookup to another view when a delegate is set and returns null when none
        /// is. Being virtual, subclasses can replace this.
        /// </summary>
        public virtual object GetObjectInBufferView(string id)
        {
            if (GetObjectInBufferViewDelegate != null)
                return GetObjectInBufferViewDelegate.GetObjectInBufferView(id);
            else
                return null;
        }
        public ISdDtfBufferView GetObjectInBufferViewDelegate { get; set; } = null;
        public IAssetUtilities AssetUtilities { get; set; } = null;

        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            // Buffer is assigned only when "buffer" is an integer; otherwise it keeps its current
            // value, which is null on a fresh instance. An index outside context.Buffers makes
            // ElementAt throw ArgumentOutOfRangeException.
            if (content.TryGetValue("buffer", out JToken bufToken) && bufToken.Type == JTokenType.Integer)
            {
                int bufferIndex = (int)bufToken;
                this.Buffer = context.Buffers.ElementAt(bufferIndex);
            }
            // A missing or null offset or length becomes 0.
            ByteOffset = content.Value<long?>("byteOffset") ?? default;
            ByteLength = content.Value<long?>("byteLength") ?? default;
            ContentType = content.Value<string>("contentType");
            ContentEncoding = content.Value<string>("contentEncoding");
            Name = content.Value<string>("name");
            return this;
        }

        #endregion ISdDtfBufferView interface

        /// <summary>
        /// The base view needs no preparation and reports success. Subclasses can override this.
        /// </summary>
        public virtual bool PrepareBuffer(ISdDtfSerializationContext serializationContext)
        {
            return true;
        }

        /// <summary>
        /// Example: a view at offset 16 in buffer B, after B is appended to buffer A whose previous
        /// length was 100, is moved to A with offset 116. That 100 is the value A.Append returned.
        /// </summary>
        public void ReplaceBuffer(ISdDtfBuffer newBuffer, long additionalByteOffset)
        {
            Buffer = newBuffer;
            ByteOffset += additionalByteOffset;
        }

        public System.IO.Stream GetBufferViewSubStream()
        {
            // Needs a Buffer with a stream; a buffer described only by a uri has a null Stream.
            return new SubStream(this.Buffer.Stream, this.ByteOffset, this.ByteLength);
        }

        public override int GetHashCode()
        {
            int hash = 13;
            // A null Buffer, ContentEncoding or ContentType resets the running hash to 0 through
            // the lifted null. Name is left out, consistent with Equals.
            hash = ((hash * 7) + Buffer?.GetHashCode()).GetValueOrDefault();
            hash = (hash * 7) + ByteLength.GetHashCode();
            hash = (hash * 7) + ByteOffset.GetHashCode();
            hash = ((hash * 7) + ContentEncoding?.GetHashCode()).GetValueOrDefault();
            hash = ((hash * 7) + ContentType?.GetHashCode()).GetValueOrDefault();
            return hash;
        }
        public override bool Equals(object other)
        {
            return (other is ISdDtfBufferView bufferView) && Equals(bufferView);
        }

        public bool Equals(ISdDtfBufferView other)
        {
            if (this.ByteLength != other.ByteLength) return false;
            if (this.ByteOffset != other.ByteOffset) return false;
            if (this.ContentEncoding != other.ContentEncoding) return false;
            if (this.ContentType != other.ContentType) return false;
            // Two views without buffers are equal only when they are the same instance.
            if (null == this.Buffer && null == other.Buffer)
            {
                return ReferenceEquals(this, other);
            }
            // Delegates to SdDtfBuffer-style equality, so views over distinct buffer objects that
            // share a stream reference and uri still compare equal.
            if ((null != this.Buffer) && !this.Buffer.Equals(other.Buffer))
            {
                return false;
            }

            return true;
        }
    }
}
