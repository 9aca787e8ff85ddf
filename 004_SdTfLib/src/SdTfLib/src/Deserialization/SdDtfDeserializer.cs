/*
 * Dispatches JSON objects to readers. CreateComponent chooses a reader family from the requested
 * component type, and the first reader in that family whose IsSupported accepts the object builds
 * it. ResolveLateDependencies fills every family from the container, sorted by descending
 * Priority, so it must run before CreateComponent. File info is built directly by the factory, and
 * an unrecognised type throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Common.Container;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  public class SdDtfDeserializerSingleton : ISdDtfDeserializer, INeedsLateDependencyResolving
  {
    private IEnumerable<ISdDtfAttributeReader> AttributeReaders { get; set; }
    private IEnumerable<ISdDtfAccessorReader> AccessorReaders { get; set; }
    private IEnumerable<ISdDtfAssetReader> AssetReaders { get; set; }
    private IEnumerable<ISdDtfBufferReader> BufferReaders { get; set; }
    private IEnumerable<ISdDtfBufferViewReader> BufferViewReaders { get; set; }
    private IEnumerable<ISdDtfChunkReader> ChunkReaders { get; set; }
    private IEnumerable<ISdDtfDataItemReader> DataItemReaders { get; set; }
    private IEnumerable<ISdDtfNodeReader> NodeReaders { get; set; }
    private IEnumerable<ISdDtfTypeHintReader> TypeHintReaders { get; set; }

    /// <summary>
    /// Returns the first reader, in collection order, that accepts the object, or null if none
    /// does. Because the collections are sorted highest Priority first, the highest-priority
    /// supporting reader wins. For example, for a data item whose typeHint names a
    /// converter-supported type, the extended reader (20) is asked and chosen before the system
    /// reader (10) or the catch-all (0).
    /// </summary>
    private ISdDtfComponentReaderBase<T2> SelectPrioritizedReader<T1, T2>(IEnumerable<T1> readerCollection,
        JObject jObject, ISdDtfDeserializationContext context)
        where T1 : ISdDtfComponentReaderBase<T2> where T2 : ISdDtfBase
    {
      return readerCollection
        .Where(bwr => bwr.IsSupported(jObject, context))
        .FirstOrDefault();
    }

    public ISdDtfBase CreateComponent(Type type, JObject jObject, ISdDtfDeserializationContext context)
    {
      // The checks run in this order, and the first interface the type implements decides the
      // branch. A type that implements two of these interfaces is therefore read by the earlier
      // branch.
      if (typeof(ISdDtfAttributes).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfAttributeReader, ISdDtfAttributes>(this.AttributeReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdDtfAccessor).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfAccessorReader, ISdDtfAccessor>(this.AccessorReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdDtfAsset).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfAssetReader, ISdDtfAsset>(this.AssetReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdDtfBuffer).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfBufferReader, ISdDtfBuffer>(this.BufferReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdDtfBufferView).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfBufferViewReader, ISdDtfBufferView>(this.BufferViewReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdDtfChunk).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfChunkReader, ISdDtfChunk>(this.ChunkReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdDtfDataItem).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfDataItemReader, ISdDtfDataItem>(this.DataItemReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdDtfNode).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfNodeReader, ISdDtfNode>(this.NodeReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdDtfTypeHint).IsAssignableFrom(type))
      {
        return this.SelectPrioritizedReader<ISdDtfTypeHintReader, ISdDtfTypeHint>(this.TypeHintReaders, jObject, context)
          .Create(jObject, context);
      }
      else if (typeof(ISdtfFileInfo).IsAssignableFrom(type))
      {
        // File info uses no reader family; the factory builds it directly from the object and
        // context.
        return context.ComponentFactory.CreateFileInfo(jObject, context);
      }
      else
      {
        throw new NotImplementedException();
      }
    }

    public void ResolveLateDependencies(IIocContainer container)
    {
      // Every family is resolved and sorted once here, and CreateComponent then reuses these lists
      // on each call.
      AccessorReaders = container.ResolveAll<ISdDtfAccessorReader>().OrderByDescending(r => r.Priority);
      AssetReaders = container.ResolveAll<ISdDtfAssetReader>().OrderByDescending(r => r.Priority);
      BufferReaders = container.ResolveAll<ISdDtfBufferReader>().OrderByDescending(r => r.Priority);
      BufferViewReaders = container.ResolveAll<ISdDtfBufferViewReader>().OrderByDescending(r => r.Priority);
      ChunkReaders = container.ResolveAll<ISdDtfChunkReader>().OrderByDescending(r => r.Priority);
      DataItemReaders = container.ResolveAll<ISdDtfDataItemReader>().OrderByDescending(r => r.Priority);
      NodeReaders = container.ResolveAll<ISdDtfNodeReader>().OrderByDescending(r => r.Priority);
      TypeHintReaders = container.ResolveAll<ISdDtfTypeHintReader>().OrderByDescending(r => r.Priority);
      AttributeReaders = container.ResolveAll<ISdDtfAttributeReader>().OrderByDescending(r => r.Priority);
      // Attribute readers receive the sorted data-item readers, so this loop must stay after both
      // lists are assigned.
      foreach (var ar in AttributeReaders)
      {
        ar.SetDataItemReaders(DataItemReaders);
      }
    }
  }
}
