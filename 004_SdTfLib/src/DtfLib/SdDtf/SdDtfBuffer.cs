/*
 * Represents a binary buffer that is either backed by a stream or described by a uri with a
 * declared byte length. ByteLength reports the stream's length when a stream is present and falls
 * back to the uri's length otherwise. Append and FillToMultipleBytes grow the stream at its end
 * and report where the new bytes begin. JSON output carries only byteLength and uri. Loading takes
 * the uri from JSON or, failing that, the binary buffer held by the deserialization context.
 * Equality compares the stream by reference and the uri by value.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using System.IO;

namespace ElviDex.Public.SdDtf
{
    internal class SdDtfBuffer : ISdDtfBuffer
    {
        public SdDtfBuffer()
        {
        }
        public SdDtfBuffer(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            InitializePropertyId();
        }
        public SdDtfBuffer(Stream s)
        {
            Stream = s;
            InitializePropertyId();
        }

        public SdDtfBuffer(string uri, long byteLength)
        {
            Uri = uri;
            ByteLengthOfUri = byteLength;
            InitializePropertyId();
        }

        private void InitializePropertyId()
        {
            PropertyId = new SdDtfPropertyId("buffer");
        }

        public System.IO.Stream Stream { get; private set; }

        private long ByteLengthOfUri { get; set; }

        /// <summary>
        /// A present stream always wins, so a buffer that has both a stream and a uri reports the
        /// stream's actual length.
        /// </summary>
        public long ByteLength
        {
            get
            {
                if (Stream != null)
                    return Stream.Length;
                else
                    return ByteLengthOfUri;
            }
        }
        public string Uri { get; private set; }

        /// <summary>
        /// Returns this buffer's length before the copy, which is the byte offset where buf's
        /// content now starts. Both streams must be non-null and seekable. Rewinding buf first
        /// copies its whole content, whatever its current position.
        /// </summary>
        public long Append(ISdDtfBuffer buf)
        {
            var oldLength = this.ByteLength;
            Stream.Seek(0, SeekOrigin.End);
            buf.Stream.Seek(0, System.IO.SeekOrigin.Begin);
            buf.Stream.CopyTo(Stream);
            return oldLength;
        }

        public uint FillToMultipleBytes(uint divisor)
        {
            // The outer modulo turns an already aligned length into zero. For example, length 10
            // and divisor 4 give (4 - 2) % 4 = 2 padding bytes, while length 12 gives (4 - 0) % 4
            // = 0.
            uint countOfBytesToAppend = (divisor - (uint)(ByteLength % divisor)) % divisor;
            if (countOfBytesToAppend > 0)
            {
                // A new byte array is zero-filled, so the padding consists of zero bytes.
                byte[] filler = new byte[countOfBytesToAppend];
                Append(filler, 0, (int)countOfBytesToAppend);
            }
            return countOfBytesToAppend;
        }

        private long Append(byte[] data, int offset, int count)
        {
            var oldLength = this.ByteLength;
            Stream.Seek(0, SeekOrigin.End);
            Stream.Write(data, offset, count);
            return oldLength;
        }

        #region ISdDtf interface
        public ISdDtfPropertyId PropertyId { get; private set; }
        public JToken GetJson(Writer.ISdDtfSerializationContext context)
        {
            return JObject.FromObject(new
            {
                // no name
                byteLength = ByteLength,
                uri = Uri
            }, new JsonSerializer()
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            // no name
            Uri = content.Value<string>("uri");
            // Without a uri, the data comes from the context's binary buffer, and any byteLength
            // in the JSON is not read; the length then comes from the stream.
            if (Uri == null)
            {
                if (context.BinarySdDtfBuffer == null)
                {
                    throw new System.ArgumentException("Can not instantiate an ISdDtfBuffer without uri nor binary buffer");
                }
                else
                {
                    Stream = context.BinarySdDtfBuffer;
                }
            }
            else
            {
                ByteLengthOfUri = content.Value<long>("byteLength");
            }
            return this;
        }

        #endregion ISdDtf interface

        public override int GetHashCode()
        {
            int hash = 13;
            // The lifted addition yields null when Stream is null, and GetValueOrDefault turns
            // that into 0, so the running hash restarts from 0 instead of continuing.
            hash = ((hash * 7) + Stream?.GetHashCode()).GetValueOrDefault();
            hash = ((hash * 7) + Uri?.GetHashCode()).GetValueOrDefault();
            return hash;
        }
        public override bool Equals(object other)
        {
            return (other is ISdDtfBuffer buffer) && Equals(buffer);
        }

        private bool AllPropertiesAreNull(ISdDtfBuffer buffer)
        {
            return
                buffer.Stream == null &
                buffer.Uri == null;
        }
        public bool Equals(ISdDtfBuffer other)
        {
            // Buffers with neither a stream nor a uri are equal only to themselves, so separate
            // empty buffers are not treated as the same.
            if (AllPropertiesAreNull(this) && AllPropertiesAreNull(other)) // both are empty
            {
                return ReferenceEquals(this, other);
            }
            // Streams are compared by identity, not content, so two streams with identical bytes
            // still differ.
            if (!ReferenceEquals(this.Stream, other.Stream))
            {
                return false;
            }
            if (this.Uri != other.Uri)
            {
                return false;
            }
            return true;
        }

    }
}
