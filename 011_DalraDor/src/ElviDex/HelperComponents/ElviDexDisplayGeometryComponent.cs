using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System;

namespace DalraDor
{
  /// <summary>
  /// Component to display Rhino meshes in the settings panel of the session.
  /// </summary>
  public class SdDisplayGeometryComponent : ElviDexDisplayGeometryBase
  {
    private int _idx_inp_material;

    #region SHOW IN UI
    /// <summary>
    /// Exposure of the component in the toolbar.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the SdDisplayGeometryComponent class.
    /// </summary>
    public SdDisplayGeometryComponent() : base( "\u200B\u200B\u200B\u200BLegacy Display", "SDDisplay", "Display geometry in ElviDex's viewer using ElviDex materials.\n\nChange the nickname of this component to create a named output, which can be used in ElviDex's viewer API." )
    {
    }
    #endregion

    #region Component Properties

    /// <summary>
    /// Register all input parameters.
    /// </summary>
    /// <param name="pManager">Input parameter manager.</param>
    protected override void RegisterInputParams( GH_InputParamManager pManager )
    {
      // This components has everything from the base component
      base.RegisterInputParams( pManager );

      // Add an input parameter
      _idx_inp_material = pManager.AddGenericParameter( "ElviDexMaterial", "M", "Connect one of the ElviDex material components, or a Grasshopper material component.", GH_ParamAccess.tree );
      pManager[ _idx_inp_material ].Optional = true;
    }

    /// <summary>
    /// Returns an image used for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources.Display_24;


    /// <summary>
    /// Returns the unique id of the component.
    /// </summary>
    public override Guid ComponentGuid => ElviDex.Public.Grasshopper.Components.GhOutputStaticComponentIds.ELVIDEX_DISPLAY_GEOMETRY_COMPONENT_ID;
    #endregion

    /// <summary>
    /// Solution method.
    /// </summary>
    /// <param name="DA">Data access manager.</param>
    protected override void SolveInstance( IGH_DataAccess DA )
    {
      if( DA.GetDataTree( _idx_inp_material, out GH_Structure<IGH_Goo> gooMaterials ) && gooMaterials.PathCount > 1 )
        AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Parameter M (ElviDexMaterial) does not support tree data. Supply a single material or a list of materials. List items will be matched to branches of Geometry." );

      base.SolveInstance( DA );
    }
  }
}
