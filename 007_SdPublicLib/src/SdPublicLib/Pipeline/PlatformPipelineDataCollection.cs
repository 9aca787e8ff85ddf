/*
 * Two collections that wrap each added value with its attributes in a HyperObject and enumerate
 * them in the order they were added. The generic one converts to the untyped form by copying its
 * list. Later adds to either collection therefore do not reach the other, though both still point
 * at the same HyperObject instances.
 */
using System.Collections;
using System.Collections.Generic;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Pipeline
{
    internal class PlatformPipelineDataCollectionUntyped : IPlatformPipelineDataCollectionUntyped
    {
        public PlatformPipelineDataCollectionUntyped(IEnumerable<IHyperObject> items = null)
        {
            // A null sequence gives an empty collection.
            Items = new List<IHyperObject>(items ?? new IHyperObject[0]);
        }

        private List<IHyperObject> Items { get; }

        public void Add(object value, ISdObjectAttributes attributes)
        {
            Items.Add(new HyperObject(value, attributes));
        }

        public IEnumerator<IHyperObject> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class PlatformPipelineDataCollectionGeneric<T> : IPlatformPipelineDataCollectionGeneric<T>
    {
        private List<IHyperObject> Items { get; } = new List<IHyperObject>();

        public void Add(T value, ISdObjectAttributes attributes)
        {
            Items.Add(new HyperObject(value, attributes));
        }

        public IPlatformPipelineDataCollectionUntyped CastToUntyped()
        {
            return new PlatformPipelineDataCollectionUntyped(Items);
        }

        public IEnumerator<IHyperObject> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
