using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.UI;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.SdDtf.Reader;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  public class GhSdtfComponentLoaderSingleton : IGhSdtfComponentLoader
  {
    public GhSdtfComponentLoaderSingleton( ISdGhParamUtils paramUtils, ISdDtfReader sdDtfReader, IGhCasting ghCasting, IGhStructureToSdDtfAssetConverter ghStructureToSdDtfAssetConverter )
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

    private bool CanLoadSdtf( GH_Component component, out string errorMessage )
    {
      errorMessage = null;

      // Disallow sdTF load if any inputs are connected.
      int totalSourceCount = 0;
      foreach( var param in component.Params.Input )
        totalSourceCount += param.SourceCount;

      if( totalSourceCount > 0 )
      {
        errorMessage = "All wires must be disconnected before loading the Sdtf file. Please disconnect all wires from this component and try again.";
        return false;
      }

      return true;
    }

    public bool LoadSdtf( GH_Component component, out string errorMsg )
    {
      // Validate that a file can be loaded.
      if( !CanLoadSdtf( component, out errorMsg ) )
        return false;

      // Get file path.
      OpenFileDialog fileDialog = new OpenFileDialog();
      fileDialog.Filter = "sdTF (Structured Data Transfer Format)|*.sdtf";
      fileDialog.Title = "Load an sdTF file (Structured Data Transfer Format)";
      fileDialog.MultiSelect = false;

      if( !fileDialog.ShowOpenDialog() )
        return true;

      var path = fileDialog.FileName;
      if( !path.EndsWith( ".sdtf" ) )
      {
        errorMsg = "Selected file must be sdtf";
        return false;
      }
      

      // Remove all inputs.
      DisconnectAndRemoveInputs( component );
      
      // Read sdtf from file.
      var asset = SdDtfReader.ReadFromFile( path );
      if( asset == null )
      {
        component.AddRuntimeMessage( GH_RuntimeMessageLevel.Error, $"Failed to read sdTF from {path}" );
        return false;
      }

      // Extract transfer data.
      var converterArgs = GhStructureToSdDtfAssetConverter.ExtractChunkData( asset );
      var chunkEnumerator = asset.Chunks.GetEnumerator();

      int iterator = 0; // Used for floating parameters array.
      int count = converterArgs.Count();
      int maxChar = CalcParamMaxWidth( converterArgs );

      // Iterate transfer data elements.
      foreach( var chunkConverterArg in converterArgs )
      {
        // Need to iterate both enumerators simultaneously.
        chunkEnumerator.MoveNext();
        var sdtfChunk = chunkEnumerator.Current;

        var ghStructure = chunkConverterArg.GH_Structure;

        // Chunk name is required.
        if( !chunkConverterArg.Attributes.TryGetValue( "Name", out var val ) )
          continue;

        string chunkName = val as string;


        var pivot = CalculateFloatingParamCenter( component.Attributes.Pivot, iterator++, count - 1, maxChar );

        // Create floating parameter for this input.
        var param = AddParamToCanvas( component, sdtfChunk.TypeHint.Name, chunkName, pivot );
        if( param == null )
        {
          component.AddRuntimeMessage( GH_RuntimeMessageLevel.Error, $"Failed to create floating parameter for chunk \"{chunkName}\", type hint \"{sdtfChunk.TypeHint.Name}\"" );
          continue;
        }

        var input = CreateComponentInput( component, chunkName );

        PopulateParam( param, ghStructure );

        // Link input to floating parameter.
        input.AddSource( param );
      }

      return true;
    }

    private int CalcParamMaxWidth( IEnumerable<IGhSdDtfChunkData> chunkConverterArgs )
    {
      int max = 0; 
      foreach( var chunkConverterArg in chunkConverterArgs )
      {
        if( chunkConverterArg.Attributes.TryGetValue( "Name", out var val ) )
        {
          int length = ( val as string ).Length;
          if( length > max )
            max = length;
        }
      }
      return max;
    }

    private void PopulateParam( IGH_Param param, GH_Structure< IGH_Goo > ghStructure )
    {
      param.ExpireSolution( false ); 

      // Populate the floating parameter with the extracted SdTF data.
      GhCasting.PopulateParamPersistent( param, ghStructure, true );
    }

    private PointF CalculateFloatingParamCenter( PointF elvidexInputCompCenter, int inputIndex, int N, int maxChar )
    {
      // Given i \in [0, N), find point above center such that: the first index is at the top and the last index is at the bottom.
      int k = N - inputIndex; // i \in [0,N) => k \in [1, N]

      int heightBetweenRows = 20;
      float totalRowHeight = N * heightBetweenRows / 2f;
      float heightOfPreviousRows = k * heightBetweenRows;

      float heightBetweenChars = 5f; // This is a constant spacing factor.
      float constant = 50; // A small constant offset.
      float x = maxChar * heightBetweenChars * 2f + constant;
      float y = totalRowHeight - heightOfPreviousRows;

      // Return point above component where the first of N row is centered.
      return new PointF( elvidexInputCompCenter.X - x, elvidexInputCompCenter.Y + y );
    }

    private IGH_Param CreateComponentInput( GH_Component component, string name )
    {
      var inputParam = new Param_GenericObject();
      inputParam.NickName = name;
      IGH_Param param = inputParam;
      component.Params.RegisterInputParam( param );
      return param;
    }

    private IGH_Param AddParamToCanvas( GH_Component component, string typeHint, string name, PointF pivot )
    {
      // Add a floating parameter to the canvas.
      var param = ParamUtils.CreateGhParameter( typeHint );
      if( param == null )
        return null;

      if( param.Attributes == null )
        param.CreateAttributes();

      param.Attributes.Pivot = pivot;
      param.NickName = name;
      param.Attributes.ExpireLayout();
      param.Attributes.PerformLayout();
      component.OnPingDocument().AddObject( param, false, int.MaxValue );

      return param;
    }

    /// <inheritdoc/>
    public void DisconnectAndRemoveInputs( GH_Component component )
    {
      var inputs = new List<IGH_Param>( component.Params.Input );
      for( int i = 0; i < inputs.Count; i++ )
      {
        var input = inputs[i];
        input.RemoveAllSources();
        component.Params.UnregisterInputParameter( input );
      }
    }
  } 
}
