/*
 * A Grasshopper component whose input parameters mark which canvas data become inputs of an
 * ElviDex model, working like the output component with the roles reversed. Sources are turned
 * into list-type parameter representations. Conflicts are found by asking the document's registry
 * whether an output component or another input component already records the source, or whether
 * another record has the same name. Its context menu adds a Load sdTF entry that hands the
 * component to a loader resolved at construction and, on success, rewires its parameters and
 * starts a new solution.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.Ui;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DalraDor.Editor
{
  [Obsolete( "You can now define inputs by naming them using the prefix \"SD_\", or including them in a group named using the prefix \"SD_\"." )]
  public class OBSOLETE_20230102_ElviDexInputComponent : SdEditorComponentBase, IGhSerializableInputInterface, IGhSerializableInputOutputInterface
  {
    private IGhSdtfComponentLoader GhSdtfComponentLoader { get; set; }

    public OBSOLETE_20230102_ElviDexInputComponent()
      : base( "ElviDex Input", "SDInput", "Specify the inputs of a ElviDex model.", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs" )
    {
      // Resolved once when the component is created, so the container must already hold an
      // IGhSdtfComponentLoader at that point.
      this.GhSdtfComponentLoader = DalraDor.SdForGhIocContainer.Container.Resolve<IGhSdtfComponentLoader>();
    }

    protected override string ParamPrefix => "in";

    protected override void RegisterInputParams( GH_Component.GH_InputParamManager pManager )
    {
      // As in the output component, the name and the nickname both read the counter before it is
      // incremented, so a counter of 0 gives in: 0 for both.
      pManager.AddGenericParameter( "in: " + (object) _lastNumber, "in: " + (object) _lastNumber++, "ElviDex input", GH_ParamAccess.list );
      pManager[ 0 ].Optional = true;
    }

    protected override ISdParameterRepresentation CreateParameterRepresentation( IGH_Param source )
    {
      Guid componentInstanceGuid = this.InstanceGuid;
      // An unsupported source yields null instead of a representation.
      if ( !GhParamValidator.IsSupportedInput( ( IGH_DocumentObject ) source ) )
        return ( ISdParameterRepresentation ) null;
      ParamTypeCodes inputParamTypeCode = GhParamValidator.GetInputParamTypeCode( ( IGH_DocumentObject ) source );
      Guid instanceGuid = source.InstanceGuid;
      string nickName = source.NickName;
      string prototypeDefaultValueStringRepr = string.Empty;
      ParamDataStructure paramDataStructure = ParamDataStructure.LIST;
      int yCoordinate = (int) source.Attributes.Bounds.Y;
      return SdParameterRepresentationFactory.Create( instanceGuid, componentInstanceGuid, nickName, prototypeDefaultValueStringRepr, inputParamTypeCode, paramDataStructure, yCoordinate, (Dictionary<string, object>) null );
    }

    protected override bool IsSupported( IGH_Param source ) => GhParamValidator.IsSupportedInput( ( IGH_DocumentObject ) source );

    protected override bool IsConnectedToOtherType( IGH_Param source )
    {
      // The explicit element type makes foreach cast each registry entry, so an entry of another
      // type would throw InvalidCastException.
      foreach ( ElviDexOutputComponent outputComponent in DalraDor.SdForGhIocContainer.SdEditorComponentRegistry.GetOutputComponents( this.Document.DocumentID ) )
      {
        if ( outputComponent.HasSourceParamRecord( source ) )
          return true;
      }
      return false;
    }

    protected override bool IsConnectedToOtherComponentOfSameType( IGH_Param source )
    {
      foreach ( OBSOLETE_20230102_ElviDexInputComponent inputComponent in DalraDor.SdForGhIocContainer.SdEditorComponentRegistry.GetInputComponents( this.Document.DocumentID ) )
      {
        // The reference comparison leaves out this component's own records.
        if ( inputComponent != this && inputComponent.HasSourceParamRecord( source ) )
          return true;
      }
      return false;
    }

    protected override bool HasDifferentNameFromOtherSourceParams( IGH_Param source )
    {
      foreach ( OBSOLETE_20230102_ElviDexInputComponent inputComponent in DalraDor.SdForGhIocContainer.SdEditorComponentRegistry.GetInputComponents( this.Document.DocumentID ) )
      {
        if ( inputComponent.HasOtherSourceParamRecordWithSameName( source ) )
          return false;
      }
      return true;
    }

    public override bool AppendMenuItems( ToolStripDropDown menu )
    {
      // The base menu is built first and its return value is passed back unchanged; the load
      // button goes after the base items.
      bool flag = base.AppendMenuItems( menu );
      ToolStripButton toolStripButton = new ToolStripButton( "Load sdTF" );
      toolStripButton.ToolTipText = "Load an sdTF file (Structured Data Transfer Format)";
      toolStripButton.Click += new EventHandler( this.LoadSdtfBtnClick );
      menu.Items.Add( ( ToolStripItem ) toolStripButton );
      return flag;
    }

    private void LoadSdtfBtnClick( object sender, EventArgs e )
    {
      string message;
      if ( this.GhSdtfComponentLoader.LoadSdtf( ( GH_Component ) this, out message ) )
      {
        // On success each current input parameter is subscribed again before the records are
        // restored, and only after that are the parameter-change notice and a new solution raised;
        // NewSolution(false) recomputes without first expiring every object.
        this.Params.Input.ForEach( ( System.Action<IGH_Param> ) ( ( localParam ) => this.SubscribeToLocalParamEvents( localParam ) ) );
        this.RestoreAllParameterRecords();
        this.Params.OnParametersChanged();
        this.Document.NewSolution( false );
      }
      else
        RhinoUiUtils.DisplayError( message, (string) null, (object) null );
    }

    protected override Bitmap Icon => DalraDor.Properties.Resources.Input_24;

    public override Guid ComponentGuid => new Guid( "d3a9efdf-5afe-4555-bcc5-78cd78ef0dd6" );

    /// <summary>
    /// Hidden keeps the component off the toolbar, while documents that already contain it still
    /// load it.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;
  }
}
