/*
 * Wraps one deserialized chunk so callers can match it by its name or its "Name" attribute and
 * read typed values from its nodes' items. Both value readers rely on TryCastObject to decide
 * whether an item fits T; TryGetValues also turns accepted items into hyper objects through the
 * ISdtfUtils given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.SdDtf.Util
{
    public class ChunkWrapper : IChunkWrapper
    {
        private ISdtfUtils SdtfUtils;

        public ISdDtfChunk Chunk
        {
            get; private set;
        }
        

        public ChunkWrapper(ISdDtfChunk chunk, ISdtfUtils sdtfUtils)
        {
            Chunk = chunk;
            SdtfUtils = sdtfUtils;
        }

        public string Id { get { return Chunk?.Name; } }

        public string Name { get { return Chunk.Attributes?.TryGetValue("Name", out var val) == true ? val.Value as string : null; } }

        /// <summary>
        /// True if either the identifier or the attribute name matches; both use ordinal string
        /// equality.
        /// </summary>
        public bool MatchesIdOrName(string id, string name)
        {
            if (Id == id)
                return true;
            if (Name == name)
                return true;
            return false;
        }


        public bool TryGetFirstValue<T>(out T value)
        {
            // Only the first item of the first node is examined; with no nodes or no items the
            // value is null and the result false.
            var firstVal = Chunk.Nodes.FirstOrDefault()?.Items.FirstOrDefault()?.Value;
            return TryCastObject<T>(firstVal, out value);
        }

        /// <summary>
        /// Tries a direct type check, then Convert.ChangeType, then a constructor of T taking the
        /// value; e.g. "42" to int gives 42, while "abc" to int or 300 to byte returns false.
        /// </summary>
        private bool TryCastObject<T>(object objectToCast, out T castObject)
        {
            castObject = default(T);
            if (objectToCast == null)
                return false;

            if (objectToCast is T)
            {
                castObject = (T)objectToCast;
            }
            else
            {
                try
                {
                    castObject = (T)Convert.ChangeType(objectToCast, typeof(T));
                }
                catch (InvalidCastException)
                {
                    try
                    {
                        castObject = (T)Activator.CreateInstance(typeof(T), objectToCast);
                    }
                    catch
                    {
                        return false;
                    }
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }

            return true;
        }

        public bool TryGetValues<T>(out IEnumerable<IHyperObject> hyperObjs)
        {
            hyperObjs = null;
            if (Chunk?.Nodes != null)
            {

                // Lazy: the casts and CreateHyperObject run each time the result is enumerated,
                // and T only filters which items are kept.
                hyperObjs = Chunk.Nodes.Where(n => n.Items != null).SelectMany(n => n.Items.Where(i => TryCastObject<T>(i.Value, out var val)).Select(i => SdtfUtils.CreateHyperObject(i)));


            }

            // True whenever the chunk has a node list, even if no item matched.
            return hyperObjs != null;
        }
    }
}
