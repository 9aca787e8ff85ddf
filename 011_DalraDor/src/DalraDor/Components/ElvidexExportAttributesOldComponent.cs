using Grasshopper.Kernel;

using System;

namespace DalraDor
{
  /// <summary>
  /// Component to EXPORT attributes an object can have.
  /// </summary>
  [Obsolete( "Please use the updated Export Attributes component." )]
  public class OBSOLETE_20231213_ElviDexAttributeSetComponentExport : ElviDexAttributeSetComponentBase
  {
    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public OBSOLETE_20231213_ElviDexAttributeSetComponentExport() : base( "Export Attributes", "ExportAttr", "Define attributes that can be attached to objects to be exported using the Attach Attributes component. Those properties will be used only if they make sense in the chosen export format.", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs" ) { }

    #endregion

    #region Component

    public override GH_Exposure Exposure => GH_Exposure.hidden;



    /// <summary>
    /// Register all input parameters.
    /// </summary>
    /// <param name="pManager">Input parameter manager.</param>
    protected override void RegisterInputParams( GH_InputParamManager pManager )
    {
      // This component has everything from the base component
      base.RegisterInputParams( pManager );

      // Add an input parameter
      int idx = pManager.AddGenericParameter( "Name", "N", "Name of exported object", GH_ParamAccess.item );
      pManager[ idx ].Optional = true;
      idx = pManager.AddGenericParameter( "Layer", "L", "Layer of exported object", GH_ParamAccess.item );
      pManager[ idx ].Optional = true;
      idx = pManager.AddGenericParameter( "Color", "C", "Color of exported object", GH_ParamAccess.item );
      pManager[ idx ].Optional = true;

      // Add an input parameter
      idx = pManager.AddGenericParameter( "PlotColor", "PC", "Plot Color of exported object", GH_ParamAccess.item );
      pManager[ idx ].Optional = true;
      idx = pManager.AddGenericParameter( "PlotWeight", "PW", "Plot Weight of exported object", GH_ParamAccess.item );
      pManager[ idx ].Optional = true;
    }

    #endregion

    /// <summary>
    /// Returns the unique id of the component.
    /// </summary>
    public override Guid ComponentGuid { get => new Guid( "{1b35b934-eb40-4161-a14b-1d637196fc74}" ); }

    #region ICON
    /// <summary>
    /// Returns an image used for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon { get => Properties.Resources.export_attributes; }
    #endregion

  }
}
