/*
 * Places the contents of an sdTF file on the Grasshopper canvas as floating parameters. The
 * path-based LoadSdtf picks a file, reads it and passes the asset to the asset-based overload,
 * using the file name as the group name. That overload turns each chunk into a goo tree. If no
 * group with that nickname exists yet, it creates one stacked parameter per chunk inside a new
 * cyan group; otherwise it refills the matching parameters already in that group. Problems with
 * single chunks are collected into one message instead of stopping the load.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino.UI;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  public class GhSdtfLoaderSingleton : IGhSdtfLoader
  {
    public GhSdtfLoaderSingleton( ISdGhParamUtils paramUtils, ISdDtfReader sdDtfReader, IGhCasting ghCasting, IGhStructureToSdDtfAssetConverter ghStructureToSdDtfAssetConverter )
    {
      ParamUtils = paramUtils;
      SdDtfReader = sdDtfReader;
      GhCasting = ghCasting;
      GhStructureToSdDtfAssetConverter = ghStructureToSdDtfAssetConverter;
    }

    private ISdGhParamUtils ParamUtils { get; set; }

    private ISdDtfReader SdDtfReader { get; set; }

    private IGhCasting GhCasting { get; set; }

    private IGhStructureToSdDtfAssetConverter GhStructureToSdDtfAssetConverter { get; set; }

    /// <inheritdoc/>
    public bool LoadSdtf( GH_Document doc, PointF canvasCenter, out string errorMsg )
    {
      errorMsg = "";

      // Validate view has a valid document.
      if( doc == null )
        return false;

      // Get file path.
      OpenFileDialog fileDialog = new OpenFileDialog();
      fileDialog.Filter = "sdTF (Structured Data Transfer Format)|*.sdtf";
      fileDialog.Title = "Load an sdTF file (Structured Data Transfer Format)";
      fileDialog.MultiSelect = false;


      if( !fileDialog.ShowOpenDialog() )
        return false;

      var path = fileDialog.FileName;
      if( !path.EndsWith( ".sdtf" ) )
      {
        errorMsg = "The selected file must be an sdTF.";
        return false;
      }

      var asset = SdDtfReader.ReadFromFile( path );
      if( asset == null )
      {
        errorMsg = $"Failed to read sdTF from {path}.";
        return false;
      }

      // Only the file name, without its folder, becomes the group nickname, so files with the same
      // name in different folders map to the same group.
      return LoadSdtf( asset, doc, canvasCenter, Path.GetFileName( path ), out errorMsg );
    }

    /// <inheritdoc/>
    public bool LoadSdtf( Public.SdDtf.ISdDtfAsset asset, GH_Document doc, PointF canvasCenter, string groupName, out string errorMsg )
    {
      errorMsg = "";
      StringBuilder stringBuilder = new StringBuilder();


      // Validate asset.
      if( asset == null )
        return false;

      // Extract transfer data.
      var converterArgs = GhStructureToSdDtfAssetConverter.ExtractChunkData( asset );
      // This is walked in step with converterArgs. That works because ExtractChunkData returns
      // exactly one entry per asset chunk, in chunk order.
      var chunkEnumerator = asset.Chunks.GetEnumerator();

      int iterator = 0; // Used for floating parameters array.
      int count = converterArgs.Count();
      
      // An existing group with this nickname switches the load into refresh mode: no parameters
      // are created, and the matching ones inside that group receive the new data.
      var ghGroup = doc.Objects.FirstOrDefault( o => ( ( IGH_InstanceDescription ) o ).NickName == groupName && o is GH_Group ) as GH_Group;
      var createdGroup = CreateGroupIfNotAlreadyCreated( doc, groupName );
      // With no existing group, a fresh cyan group collects the new parameters. With an existing
      // group, createdGroup is null from the call above, so no group is added at the end.
      if( ghGroup == null )
      {
        createdGroup = new GH_Group();
        createdGroup.NickName = groupName;
        createdGroup.Colour = Color.Cyan;
      }

      bool finishedWithoutErrors = true;

      // Iterate transfer data elements.
      foreach( var chunkConverterArg in converterArgs )
      {
        // Need to iterate both enumerators simultaneously.
        chunkEnumerator.MoveNext();
        var sdtfChunk = chunkEnumerator.Current;

        var ghStructure = chunkConverterArg.GH_Structure;

        string id = sdtfChunk.Name;
        string name = sdtfChunk.Name;
        // A string Name attribute replaces the chunk id as the display nickname; id keeps the
        // original chunk name.
        if( TryGetAttributeName( sdtfChunk.Attributes, out string aux ) )
          name = aux;

        // Determine Grasshopper type from SDTF type hint.
        var typeHint = sdtfChunk.TypeHint?.Name;


        if( typeHint == null )
        {
          stringBuilder.AppendLine( $"The sdTF does not contain a typehint for chunk id \"{sdtfChunk.Name}\", name \"{aux}\"." );
          finishedWithoutErrors = false;
          continue;
        }

        // This string is also the matching key on reload. Example: id "c1", name "Width", typehint
        // "double" gives "Chunk id: c1, chunk name: Width, typehint: double"; when id and name are
        // equal it gives "Chunk id and name: c1, typehint: double".
        string description = id != name ? $"Chunk id: {id}, chunk name: {name}, typehint: {typeHint}" : $"Chunk id and name: {id}, typehint: {typeHint}";

        if( ghGroup == null )
        {
          // iterator advances before creation can fail, so a failed parameter leaves a gap in the
          // stack. Chunks skipped for a missing type hint leave no gap.
          PointF pivot = CalculateFloatingParamCenter( canvasCenter, iterator++, count - 1 );

          // Create floating parameter for this input.
          var param = AddParamToCanvas( doc, typeHint, name, description, pivot );
          if( param == null )
          {
            stringBuilder.AppendLine( $"Failed to create floating parameter for chunk id \"{sdtfChunk.Name}\", name \"{aux}\", typehint \"{typeHint}\"" );
            finishedWithoutErrors = false;
            continue;
          }
          createdGroup.AddObject( param.InstanceGuid );

          GhCasting.PopulateParamPersistent( param, ghStructure, true );
        }
        else
        {
          // The parameter is found by the Description written on the first load, so a chunk whose
          // id, name or type hint changed finds no match and is left out without a message.
          var param = ghGroup.Objects().FirstOrDefault( o => ( ( IGH_InstanceDescription ) o ).Description == description && o is IGH_Param ) as IGH_Param;
          if( param != null )
            GhCasting.PopulateParamPersistent( param, ghStructure, true );
        }
      }

      // The group is added only if at least one parameter joined it, so a load where every chunk
      // failed leaves no empty group.
      if( createdGroup != null && createdGroup.ObjectIDs.Count > 0 )
        doc.AddObject( createdGroup, false, int.MaxValue );

      errorMsg = stringBuilder.ToString();
      return finishedWithoutErrors;
    }

    // If the group already exists, returns null.
    // If the group doesn't exist, return it.
    private GH_Group CreateGroupIfNotAlreadyCreated( GH_Document doc, string groupName )
    {
      var alreadyExistantGroup = doc.Objects.FirstOrDefault( o => ( ( IGH_InstanceDescription ) o ).NickName == groupName && o is GH_Group ) as GH_Group;
      if( alreadyExistantGroup == null )
      {
        GH_Group group = new GH_Group();
        group.NickName = groupName;
        group.Colour = Color.Cyan;

        return group;
      }
      return null;
    }

    private bool TryGetAttributeName( Public.SdDtf.ISdDtfAttributes attributes, out string name )
    {
      name = null;

      if( attributes == null )
        return false;

      if( attributes.TryGetValue( "Name", out var value ) && value.Value is string )
      {
        name = ( string ) value.Value;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Rows sit 30 units apart and are centred vertically on center, with no horizontal offset. N
    /// is count - 1 and k = N - inputIndex, so y = N*15 - k*30. For three chunks (N = 2), indices
    /// 0, 1 and 2 give y = -30, 0 and 30. A single chunk gives N = 0 and sits at center.
    /// </summary>
    private PointF CalculateFloatingParamCenter( PointF center, int inputIndex, int N )
    {
      // Given i \in [0, N), find point above center such that: the first index is at the top and the last index is at the bottom.
      int k = N - inputIndex; // i \in [0,N) => k \in [1, N]

      int heightBetweenRows = 30;
      float totalRowHeight = N * heightBetweenRows / 2f;
      float heightOfPreviousRows = k * heightBetweenRows;

      float x = 0;
      float y = totalRowHeight - heightOfPreviousRows;

      // Return point above component where the first of N row is centered.
      return new PointF( center.X - x, center.Y + y );
    }

    private IGH_Param AddParamToCanvas( GH_Document ghDoc, string typeHint, string name, string description, PointF pivot )
    {
      // Add a floating parameter to the canvas.
      var param = ParamUtils.CreateGhParameter( typeHint );
      if( param == null )
        return null;

      if( param.Attributes == null )
        param.CreateAttributes();

      param.Attributes.Pivot = pivot;
      param.NickName = name;
      param.Description = description;
      // Expiring and then performing layout recomputes the parameter's bounds around the new pivot
      // and nickname before it joins the document.
      param.Attributes.ExpireLayout();
      param.Attributes.PerformLayout();
      ghDoc.AddObject( param, false, int.MaxValue );

      return param;
    }
  }
}
