/*
 * Packs a collection of circles into a shared binary buffer and describes that data with one
 * accessor, which ToJObject then writes out as a name-to-ID map. CreateAccessors must run before
 * ToJObject, because Accessors stays null until CreateAccessors assigns it.
 */
using ElviDex.Public.Misc;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// An implementation of a circle list.
    /// </summary>
    internal class SdgtfCircleList : ISdgtfCircleList
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="circles">An enumerable of Circles.</param>
        public SdgtfCircleList(IEnumerable<ISdgtfCircle> circles)
        {
            Circles = circles;
        }

        /// <summary>
        /// The enumerable of circles.
        /// </summary>
        public IEnumerable<ISdgtfCircle> Circles { get; private set; }

        #region ISdgtfGeometryListBase
        /// <summary>
        /// The enumerable of accessors.
        /// </summary>
        public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }

        /// <summary>
        /// Indicates if this list is empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Count() walks the sequence, so a lazy enumerable is enumerated again each time
                // IsEmpty is read.
                return Circles == null || Circles.Count() == 0;
            }
        }

        /// <summary>
        /// Create the necessary accessors and fill the buffer.
        /// </summary>
        /// <param name="buffer"></param>
        public void CreateAccessors(ISdgtfBuffer buffer)
        {
            // For a null or empty list no accessor is added, but Accessors is still set, so
            // ToJObject gives an empty map.
            List<ISdgtfAccessor> a = new List<ISdgtfAccessor>();

            if (!IsEmpty)
            {
                // Each circle takes ten 4-byte floats: center, x axis and y axis (three each) plus
                // radius; for example, two circles give 2*4*10 = 80 bytes.
                var bytes = new byte[Circles.Count() * 4 * (3 + 3 + 3 + 1)];
                // k is the byte offset of the current block: values are written at k + i*4, then k
                // moves past the block, 40 bytes per circle.
                uint k = 0;

                foreach (var c in Circles)
                {
                    for (uint i = 0; i < 3; i++)
                    {
                        // Only the first three components of each vector are read, and
                        // BitConverter writes them in the machine's byte order.
                        System.Array.Copy(System.BitConverter.GetBytes(c.Center[i]), 0, bytes, k + i * 4, 4);
                    }
                    k += 3 * 4;
                    for (uint i = 0; i < 3; i++)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes(c.Xaxis[i]), 0, bytes, k + i * 4, 4);
                    }
                    k += 3 * 4;
                    for (uint i = 0; i < 3; i++)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes(c.Yaxis[i]), 0, bytes, k + i * 4, 4);
                    }
                    k += 3 * 4;
                    System.Array.Copy(System.BitConverter.GetBytes(c.Radius), 0, bytes, k, 4);
                    k += 1 * 4;
                }

                var bytearray = new ByteArray(bytes);
                // Pads the buffer to a 4-byte boundary so the floats start aligned, then Append
                // returns the offset where the block landed.
                buffer.FillToMultipleBytes(4);
                var byteoffset = buffer.Append(bytearray);
                // One accessor covers every circle: its count is the number of circles, with the
                // offset and length of the appended block.
                a.Add(new SdgtfAccessor(byteoffset, bytearray.Length, SdgtfAccessorComponentType.FLOAT, (uint)Circles.Count(), SdgtfAccessorType.VEC4, SdgtfAccessorName.GEOMETRY_CIRCLE));
            }

            Accessors = a;
        }
        #endregion ISdgtfGeometryListBase

        #region IJsonSerializable
        /// <summary>
        /// Returns a JObject mimicking the JSON structure of this object.
        /// </summary>
        /// <returns></returns>
        public JObject ToJObject()
        {
            // Keys are SdgtfAccessorName names and values are accessor IDs; ToDictionary throws if
            // two accessors share a name.
            return JObject.FromObject(
              new
              {
                  accessors = Accessors.Select(a => a).ToDictionary(
                       a => Enum.GetName(typeof(SdgtfAccessorName), a.Name),
                       a => ((ISdgtfEnumerableProperty)a).Id.Value)
              }
              , new JsonSerializer { NullValueHandling = NullValueHandling.Ignore }
              );
        }
        #endregion IJsonSerializable
    }
}
