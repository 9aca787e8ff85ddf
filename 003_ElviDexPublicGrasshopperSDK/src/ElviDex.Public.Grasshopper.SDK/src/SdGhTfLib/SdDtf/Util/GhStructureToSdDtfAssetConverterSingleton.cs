/*
 * Converts between Grasshopper data trees and sdTF assets. CreateAsset passes chunk data to a
 * builder resolved from the container. The ExtractChunkData overloads rebuild a goo tree from each
 * asset chunk: node names give the branch paths, and recognised 3dm values are converted to
 * RhinoCommon and wrapped as goo, becoming hyper goo when they carry attributes. CreateChunkData
 * and CastGhStructureGoo package parameters or trees as chunk data for export.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Newtonsoft.Json;
using ElviDex.Common.Container;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Builder;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  public class GhStructureToSdDtfAssetConverterSingleton : IGhStructureToSdDtfAssetConverter
  {
    public GhStructureToSdDtfAssetConverterSingleton( IIocContainer container, SdRhCommon3dmLib.IRhCommon3dmConverter rhCommon3dmConverter, IGhCasting ghCasting, IHyperGooUtils hyperGooUtils )
    {
      Container = container;
      RhCommon3dmConverter = rhCommon3dmConverter;
      GhCasting = ghCasting;
      HyperGooUtils = hyperGooUtils;
    }

    private IIocContainer Container { get; set; }

    private SdRhCommon3dmLib.IRhCommon3dmConverter RhCommon3dmConverter { get; set; }

    private IGhCasting GhCasting { get; set; }

    private IHyperGooUtils HyperGooUtils { get; set; }

    /// <inheritdoc/>
    public ISdDtfAsset CreateAsset( IEnumerable<IGhSdDtfChunkData> chunkInputArgs )
    {
      using( var builder = Container.Resolve<ISdDtfAssetBuilder>() )
      {
        foreach( var transferObject in chunkInputArgs )
        {
          // Check if the transfer object is valid. QA.
          if( builder.IsObjectSupported( transferObject.GH_Structure ) )
            builder.AddChunk( transferObject.GH_Structure, transferObject.Name, transferObject.Attributes );
        }
        return builder.CreateAsset();
      }
    }

    public IEnumerable<IGhSdDtfChunkData> ExtractChunkData( ISdDtfAsset content )
    {
      List<IGhSdDtfChunkData> result = new List<IGhSdDtfChunkData>();
      // One entry per chunk, in chunk order. The sdTF loader walks asset.Chunks alongside this
      // list and relies on that.
      foreach( var chunk in content.Chunks )
      {
        var transferObject = ExtractChunkData( chunk );
        result.Add( transferObject );
      }
      return result;
    }

    public IGhSdDtfChunkData ExtractChunkData( Public.SdDtf.ISdDtfChunk chunk )
    {
      var chunkId = chunk.Name;
      // This is null when the chunk has no attributes, and the chunk data then carries a null
      // dictionary.
      var properties = chunk.Attributes?.ToDictionary();

      var tree = new GH_Structure<IGH_Goo>(); // Need GH_Structure.

      if( chunk.Nodes != null )
      {
        foreach( var node in chunk.Nodes )
        {
          var pathString = node.Name; // Serialized path.
          // A node name holds its branch path as a JSON integer array; for example "[0,2]" becomes
          // path {0;2}.
          var ghPath = new GH_Path( DeserializePath( pathString ) );

          // Iterate node items in order to add to the tree.
          foreach( var item in node.Items )
          {
            // Normalize objects for grasshopper.
            var val = item.Value;

            // The check without the flag runs first, and the flagged variant is tried only if it
            // fails. Values that match neither pass through unchanged.
            if( RhCommon3dmConverter.IsR3dmObject( val, false ) )
            {
              val = RhCommon3dmConverter.ConvertObjectToRhinoCommon( val );
            }
            else if( RhCommon3dmConverter.IsR3dmObject( val, true ) )
            {
              val = RhCommon3dmConverter.ConvertObjectToRhinoCommon( val, true );
            }

            IGH_Goo goo = null;
            GhCasting.WrapObjectForGrasshopper( val, ref goo );

            // Item attributes replace the plain goo only when hyper goo creation succeeds;
            // otherwise the item is kept without its attributes.
            if( ItemHasAttributes( item ) && TryAddAttributes( goo, item.Attributes, out var hyperGoo ) )
            {
              goo = hyperGoo;
            }

            tree.Append( goo, ghPath );
          }
        }
      }
      return new GhSdDtfChunkData( tree, chunkId, properties );
    }

    private bool TryAddAttributes( IGH_Goo goo, ISdDtfAttributes properties, out IHyperGoo hyperGoo )
    {
      var gooAttributes = WrapAttributesInGoo( properties );
      if( HyperGooUtils.TryCreateHyperGoo( goo, gooAttributes, out hyperGoo ) )
      {
        return true;
      }
      return false;
    }

    private bool ItemHasAttributes( ISdDtfDataItem item )
    {
      return item.Attributes != null && item.Attributes.Count > 0;
    }

    private IDictionary<string, IGH_Goo> WrapAttributesInGoo( ISdDtfAttributes sdtfAttributes)
    {
      // Convert permitted entity attributes to Grasshopper goo.
      IDictionary<string, IGH_Goo> gooAttributes = new Dictionary<string, IGH_Goo>();
      // Every key is added whichever way the wrap turns out. A value that cannot be wrapped is
      // still stored with whatever goo holds, which starts as null.
      foreach( var kvp in sdtfAttributes )
      {
        // Normalize objects for grasshopper.
        var val = kvp.Value.Value;

        if( RhCommon3dmConverter.IsR3dmObject( val, false ) )
        {
          val = RhCommon3dmConverter.ConvertObjectToRhinoCommon( val );
        }
        else if( RhCommon3dmConverter.IsR3dmObject( val, true ) )
        {
          val = RhCommon3dmConverter.ConvertObjectToRhinoCommon( val, true );
        }

        IGH_Goo goo = null;
        if( GhCasting.WrapObjectForGrasshopper( val, ref goo ) )
        {
          gooAttributes.Add( kvp.Key, goo );
        }
        else
        {
          gooAttributes.Add( kvp.Key, goo );
        }
      }
      return gooAttributes;
    }

    private int[] DeserializePath( string pathJson )
    {
      // Malformed JSON gives null instead of throwing.
      try
      {
        return JsonConvert.DeserializeObject<int[]>( pathJson );
      }
      catch
      {
        return null;
      }
    }

    public IGhSdDtfChunkData CreateChunkData( GH_Structure< IGH_Goo > chunkGhStructure, string chunkName, IDictionary<string,object> chunkAttributes )
    {
      return new GhSdDtfChunkData( chunkGhStructure, chunkName, chunkAttributes );
    }

    public GH_Structure<IGH_Goo> CastGhStructureGoo( IGH_Structure structure )
    {
      GH_Structure< IGH_Goo > tree = new GH_Structure<IGH_Goo>();
      // Copies the tree branch by branch in path order. Items that are not IGH_Goo become null
      // entries through the as-cast rather than being skipped.
      for( int i = 0; i < structure.PathCount; ++i )
      {
        var path = structure.Paths[i];
        foreach( var obj in structure.get_Branch( path ) )
        {
          var goo = obj as IGH_Goo; // Casting done here.
          tree.Append( goo, path );
        }
      }
      return tree;
    }

    public IGhSdDtfChunkData CreateChunkData( IGH_Param param, string chunkName = null )
    {
      // Without an explicit name, the parameter's instance GUID string becomes the chunk name.
      if( string.IsNullOrEmpty( chunkName ) )
        chunkName = param.InstanceGuid.ToString();

      var attributes = new Dictionary<string, object>();

      // NickName takes precedence over Name for the Name attribute, which is the key the loaders
      // look up to label parameters.
      var name = string.IsNullOrEmpty(param.NickName) ? param.Name : param.NickName;
      attributes.Add( "Name", name );

      return new GhSdDtfChunkData( CastGhStructureGoo( param.VolatileData ), chunkName, attributes );
    }
  }
}
