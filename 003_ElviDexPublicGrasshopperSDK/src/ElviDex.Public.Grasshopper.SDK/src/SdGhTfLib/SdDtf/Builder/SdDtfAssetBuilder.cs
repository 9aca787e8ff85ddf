/*
 * Turns Grasshopper trees into an sdTF asset. AddChunk makes a chunk per tree and a node per
 * branch, converting each goo through TryCreateDataItem: it unwraps the goo, converts hyper goo
 * attributes, then tries bitmap, material, system primitive, converter and 3dm geometry rules in
 * that order. IsValueSupported asks the same rules without creating items. Type hints are cached
 * by name and all geometry shares one lazily made 3dm buffer view, so state lasts across calls.
 * Chunks collect until CreateAsset, and Dispose clears them.
 */
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Rhino.SdDtf;
using ElviDex.Public.Rhino.SdDtf.Factory;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Public.SdDtf.Util;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElviDex.Public.SdDtf.Builder
{
  /// <summary>
  /// Builds an sdTF asset from Grasshopper data trees. Each tree becomes a chunk (with the common type hint of its items,
  /// if they share one), each branch a node named after its path; items hold system primitives, Rhino value types,
  /// colours, materials, bitmaps or Rhino geometry (in a 3dm buffer), and the attributes of hyper goo.
  /// </summary>
  public class SdDtfAssetBuilder : ISdDtfAssetBuilder
  {
    public SdDtfAssetBuilder( ISdDtfRhComponentFactory componentFactory, IPrimitiveConverterHelper primitiveConverterHelper,
      IMaterialSdDtfDataItemBuilder materialDataItemBuilder, ISdtfUtils sdtfUtils, IGhCasting ghCasting )
    {
      ComponentFactory = componentFactory;
      PrimitiveConverterHelper = primitiveConverterHelper;
      MaterialDataItemBuilder = materialDataItemBuilder;
      SdtfUtils = sdtfUtils;
      GhCasting = ghCasting;
    }

    private ISdDtfRhComponentFactory ComponentFactory { get; set; }
    private IPrimitiveConverterHelper PrimitiveConverterHelper { get; set; }
    private IMaterialSdDtfDataItemBuilder MaterialDataItemBuilder { get; set; }
    private ISdtfUtils SdtfUtils { get; set; }
    private IGhCasting GhCasting { get; set; }

    /// <summary>
    /// Chunks in the order AddChunk added them; CreateAsset copies this list, so later calls do not
    /// change an asset already made.
    /// </summary>
    private readonly List<ISdDtfChunk> Chunks = new List<ISdDtfChunk>();
    /// <summary>
    /// One type hint object per name, shared by every item and chunk of this builder.
    /// </summary>
    private readonly Dictionary<string, ISdDtfTypeHint> TypeHints = new Dictionary<string, ISdDtfTypeHint>();
    private IRhino3dmSdDtfBufferView Rhino3dmBufferView;

    public void Dispose()
    {
      // Only the chunks are cleared; cached type hints and the 3dm buffer view stay.
      Chunks.Clear();
    }

    public bool IsObjectSupported( GH_Structure<IGH_Goo> structure )
    {
      // Null items are skipped and an empty tree passes; the check creates no items but can create
      // the 3dm buffer view.
      return structure != null && structure.AllData( true ).All( goo => TryCreateDataItem( goo, false, out _ ) );
    }

    public void AddChunk( GH_Structure<IGH_Goo> structure, string name, IDictionary<string, object> attributes )
    {
      var nodes = new List<ISdDtfNode>();
      var allItems = new List<ISdDtfDataItem>();
      foreach( var path in structure.Paths )
      {
        var items = new List<ISdDtfDataItem>();
        // A null goo, or one no rule converts, still gets a null item, so item positions match the
        // branch.
        foreach( IGH_Goo goo in structure.get_Branch( path ) )
          items.Add( goo == null ? ComponentFactory.CreateNullDataItem() : TryCreateDataItem( goo, true, out var item ) ? item : ComponentFactory.CreateNullDataItem() );
        // Items without a type hint are left out of the common type hint search.
        allItems.AddRange( items.Where( i => i.TypeHint != null ) );
        // The node is named after the path indices and has no children, type hint or attributes.
        nodes.Add( ComponentFactory.CreateNode( SdtfUtils.StringifyIntArray( path.Indices ), null, items, null, null ) );
      }

      // The return value is not checked; the chunk takes whatever hint comes out.
      SdtfUtils.TryGetCommonTypeHint( allItems, out var commonTypeHint );
      Chunks.Add( ComponentFactory.CreateChunk( name, nodes, null, commonTypeHint, CreateAttributes( attributes ) ) );
    }

    public ISdDtfAsset CreateAsset()
    {
      return ComponentFactory.CreateAsset( Chunks.ToList() );
    }

    private ISdDtfTypeHint TypeHint( string name )
    {
      if( !TypeHints.TryGetValue( name, out var typeHint ) )
        TypeHints[name] = typeHint = ComponentFactory.CreateTypeHint( name );
      return typeHint;
    }

    private ISdDtfAttributes CreateAttributes( IDictionary<string, object> attributes )
    {
      // Missing or empty attributes give null rather than an empty attributes object.
      if( attributes == null || attributes.Count == 0 )
        return null;
      var items = new Dictionary<string, object>();
      foreach( var pair in attributes )
        if( TryCreateDataItem( pair.Value, null, out var item ) )
          items[pair.Key] = item;
      return ComponentFactory.CreateAttributes( items );
    }

    /// <summary>
    /// The data item of a goo (its value and, for hyper goo, its attributes); with create false only whether it can be made.
    /// </summary>
    private bool TryCreateDataItem( IGH_Goo goo, bool create, out ISdDtfDataItem item )
    {
      item = null;
      object value = null;
      // Goo that cannot be unwrapped to a plain value is unsupported.
      if( goo == null || !GhCasting.UnwrapObjectFromGrasshopper( goo, ref value ) )
        return false;

      if( !create )
        return IsValueSupported( value );

      ISdDtfAttributes attributes = null;
      // Hyper goo attributes are first cast to non-Grasshopper types, then converted like chunk
      // attributes; if the cast fails the item has none.
      if( goo is IHyperGoo hyperGoo && hyperGoo.Attributes?.Value != null
        && GhCasting.CastAttributeValuesToNonGhTypes( hyperGoo.Attributes.Value, out var sdAttributes ) )
        attributes = CreateAttributes( sdAttributes.UserDictionary );

      return TryCreateDataItem( value, attributes, out item );
    }

    private bool IsValueSupported( object value )
    {
      // Mirrors the rules of the object overload below; a rule added there must be added here too,
      // or IsObjectSupported rejects such values.
      return value is Bitmap
        || MaterialDataItemBuilder.IsObjectSupported( value )
        || SystemPrimitiveSdDtfDataItem.GetTypeHintForDotNetType( value.GetType() ) != null
        || PrimitiveConverterHelper.IsSupportedObject( value )
        || GetRhino3dmBufferView().CanObjectBeAdded( value, out _ );
    }

    private bool TryCreateDataItem( object value, ISdDtfAttributes attributes, out ISdDtfDataItem item )
    {
      item = null;
      if( value == null )
        return false;

      // Rules are tried in this order and the first match wins, e.g. a value the material builder
      // supports is never tried as a system primitive or geometry.
      if( value is Bitmap bitmap )
      {
        // A bitmap gets its own buffer view and an accessor without id, typed image.
        item = ComponentFactory.CreateDataItem( ComponentFactory.CreateAccessor( ComponentFactory.CreateBitmapBufferView( bitmap ) ), TypeHint( "image" ), attributes );
        return true;
      }

      if( MaterialDataItemBuilder.IsObjectSupported( value ) )
      {
        item = MaterialDataItemBuilder.CreateDataItem( value, attributes );
        return true;
      }

      var systemTypeHint = SystemPrimitiveSdDtfDataItem.GetTypeHintForDotNetType( value.GetType() );
      if( systemTypeHint != null )
      {
        item = ComponentFactory.CreateSystemPrimitiveDataItem( value, TypeHint( systemTypeHint ), attributes );
        return true;
      }

      var converter = PrimitiveConverterHelper.FindConverterFromObject( value );
      if( converter != null )
      {
        item = ComponentFactory.CreateExtendedPrimitiveDataItem( value, TypeHint( converter.SupportedTypeHintNames.First() ), attributes );
        return true;
      }

      if( GetRhino3dmBufferView().CanObjectBeAdded( value, out var geometryTypeHint ) )
      {
        // The field is already set, since GetRhino3dmBufferView ran in the condition; AddObject
        // puts the geometry into the shared 3dm file and returns its accessor.
        item = ComponentFactory.CreateDataItem( Rhino3dmBufferView.AddObject( value, ComponentFactory ), TypeHint( geometryTypeHint ), attributes );
        return true;
      }

      return false;
    }

    private IRhino3dmSdDtfBufferView GetRhino3dmBufferView()
    {
      // One buffer view for all geometry: a base view with no buffer, zero offset and length and
      // the 3dm content type, wrapped by the Rhino factory.
      return Rhino3dmBufferView ??= ComponentFactory.CreateRhino3dmBufferView( ComponentFactory.CreateBufferView( null, 0, 0, "model/vnd.3dm", null, null ) );
    }
  }
}
