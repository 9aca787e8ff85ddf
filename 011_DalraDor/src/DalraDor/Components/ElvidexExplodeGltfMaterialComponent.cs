/*
 * Obsolete, hidden Grasshopper component that splits one ElviDex material into separate glTF 2.0
 * style outputs. SolveInstance unwraps the MaterialGoo input, stops with an error when the goo or
 * its material is missing, and warns but carries on when the material is not version 2. Texture
 * bitmaps are output only for textures the material reports as present, while name, factors, alpha
 * settings and double-sidedness are written on every solution that gets past the input checks.
 */
using Grasshopper.Kernel;
using System;
using ElviDex.Public.Material;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;

namespace DalraDor
{
  /// <summary>
  /// Component that explodes a gltf 2.0 material into its components.
  /// </summary>
  [Obsolete( "This component is obsolete. Please create a new \"Explode glTF 2.0 Material\" component from the ElviDex tab." )]
  public class OBSOLETE_20240614_ElvidexExplodeGltfMaterialComponent : GH_Component
  {
    #region Custom

    /// <summary>
    /// Parameter indices captured at registration, so SolveInstance addresses each output by field;
    /// output order follows the order of the calls in RegisterOutputParams.
    /// </summary>
    private int _idx_inp_material;
    private int _idx_outp_name;
    private int _idx_outp_baseColorFactor;
    private int _idx_outp_baseColorTexture;
    private int _idx_outp_metallicFactor;
    private int _idx_outp_roughnessFactor;
    private int _idx_outp_metallicRoughnessTexture;
    private int _idx_outp_normalTexture;
    private int _idx_outp_emissiveFactor;
    private int _idx_outp_emissiveTexture;
    private int _idx_outp_alphaMode;
    private int _idx_outp_alphaCutoff;
    private int _idx_outp_doubleSided;
    #endregion


    /// <summary>
    /// Constructor.
    /// </summary>
    public OBSOLETE_20240614_ElvidexExplodeGltfMaterialComponent() : base( "Explode glTF 2.0 Material", "ExglTFMaterial", "Extract the properties of a glTF 2.0 Material.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay" ) { }

    #region SHOW IN UI

    /// <summary>
    /// Component is not preview capable.
    /// </summary>
    public override bool IsPreviewCapable => false;

    /// <summary>
    /// Obsolete component.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    #endregion


    #region Inputs and Outputs

    /// <summary>
    /// Register all input parameters.
    /// </summary>
    /// <param name="pManager">Input parameter manager.</param>
    protected override void RegisterInputParams( GH_InputParamManager pManager )
    {
      // Item access: each solution handles one material, and Grasshopper repeats the call for
      // every item on the input.
      _idx_inp_material = pManager.AddParameter( new MaterialParam(), "Material", "M", "A glTF 2.0 material.", GH_ParamAccess.item );
    }

    /// <summary>
    /// Register all output parameters.
    /// </summary>
    /// <param name="pManager">Output parameter manager.</param>
    protected override void RegisterOutputParams( GH_OutputParamManager pManager )
    {
      // Twelve outputs, one per material member read in SolveInstance: name, base color, metallic
      // and roughness factors, four texture slots, emissive color, alpha mode, alpha cutoff and
      // double-sidedness.
      _idx_outp_name = pManager.AddTextParameter( "Name", "N", "Optional name of the material", GH_ParamAccess.item );
      pManager[ _idx_outp_name ].Optional = true;
      _idx_outp_baseColorFactor = pManager.AddColourParameter( "BaseColorFactor", "CF", "Base color of the material.", GH_ParamAccess.item );
      pManager[ _idx_outp_baseColorFactor ].Optional = true;
      _idx_outp_baseColorTexture = pManager.AddGenericParameter( "BaseColorTexture", "CT", "Base color texture image. ", GH_ParamAccess.item );
      pManager[ _idx_outp_baseColorTexture ].Optional = true;
      _idx_outp_metallicFactor = pManager.AddNumberParameter( "MetallicFactor", "MF", "Defines how much the material appears like metal.", GH_ParamAccess.item );
      pManager[ _idx_outp_metallicFactor ].Optional = true;
      _idx_outp_roughnessFactor = pManager.AddNumberParameter( "RoughnessFactor", "RF", "Defines how rough the material appears.", GH_ParamAccess.item );
      pManager[ _idx_outp_roughnessFactor ].Optional = true;
      _idx_outp_metallicRoughnessTexture = pManager.AddGenericParameter( "MetallicRoughnessTexture", "MRT", "The metallic roughness texture image. The blue channel of this image defines metalness, the green channel defines roughness.", GH_ParamAccess.item );
      pManager[ _idx_outp_metallicRoughnessTexture ].Optional = true;
      _idx_outp_normalTexture = pManager.AddGenericParameter( "NormalTexture", "NT", "The normal texture image.", GH_ParamAccess.item );
      pManager[ _idx_outp_normalTexture ].Optional = true;
      _idx_outp_emissiveFactor = pManager.AddColourParameter( "EmissiveFactor", "EF", "Defines how emissive the material appears.", GH_ParamAccess.item );
      pManager[ _idx_outp_emissiveFactor ].Optional = true;
      _idx_outp_emissiveTexture = pManager.AddGenericParameter( "EmissiveTexture", "ET", "The emissive texture image.", GH_ParamAccess.item );
      pManager[ _idx_outp_emissiveTexture ].Optional = true;
      _idx_outp_alphaMode = pManager.AddTextParameter( "AlphaMode", "AM", "The alpha mode of the material", GH_ParamAccess.item );
      pManager[ _idx_outp_alphaMode ].Optional = true;
      _idx_outp_alphaCutoff = pManager.AddNumberParameter( "AlphaCutoff", "AC", "The alpha cutoff value of the material.", GH_ParamAccess.item );
      pManager[ _idx_outp_alphaCutoff ].Optional = true;
      _idx_outp_doubleSided = pManager.AddBooleanParameter( "DoubleSided", "DS", "Specifies whether the material is double sided.", GH_ParamAccess.item );
      pManager[ _idx_outp_doubleSided ].Optional = true;
    }

    #endregion


    #region Solution

    /// <summary>
    /// Solution method.
    /// </summary>
    /// <param name="DA">Data access manager.</param>
    protected override void SolveInstance( IGH_DataAccess DA )
    {
      //Load the input
      MaterialGoo inputGoo = null;
      // A missing or empty goo ends the solution with an error before any output is set.
      if( !DA.GetData( _idx_inp_material, ref inputGoo ) || inputGoo == null )
      {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Input is not a glTF 2.0 material" );
        return;
      }

      // The goo may still carry a null material, which gets the same error and also leaves every
      // output unset.
      IMaterial inputMaterial = inputGoo.Value;

      //If the input is not a glTF material, stop here
      if( inputMaterial == null )
      {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Input is not a glTF 2.0 material" );
        return;
      }

      // Materials of other versions are still exploded through the same IMaterial members; only a
      // warning is raised.
      if( inputMaterial.Version != MaterialVersion.V2 ) {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Some properties might be lost. Consider using the Explode ElviDex Material component instead" );
      }

      //Set the outputs based on the values supplied by the user
      if( inputMaterial.HasTexture( TextureType.BaseColor ) )
        DA.SetData( _idx_outp_baseColorTexture, inputMaterial.GetTexture( TextureType.BaseColor ).Bitmap );
      // As with the base color texture above, each texture output is set only when HasTexture
      // reports it, so an absent texture leaves that output without data instead of holding a null
      // bitmap.
      if( inputMaterial.HasTexture( TextureType.MetallicRoughness ) )
        DA.SetData( _idx_outp_metallicRoughnessTexture, inputMaterial.GetTexture( TextureType.MetallicRoughness ).Bitmap );
      if( inputMaterial.HasTexture( TextureType.Normal ) )
        DA.SetData( _idx_outp_normalTexture, inputMaterial.GetTexture( TextureType.Normal ).Bitmap );
      if( inputMaterial.HasTexture( TextureType.Emissive ) )
        DA.SetData( _idx_outp_emissiveTexture,  inputMaterial.GetTexture( TextureType.Emissive ).Bitmap );

      // These members are assigned unconditionally, whatever the material version, so only the
      // texture outputs can stay empty after a solution that passed the input checks.
      DA.SetData( _idx_outp_name, inputMaterial.Name );
      // Color feeds a colour output and Metalness and Roughness feed number outputs; the values go
      // out unchanged, without clamping to any range.
      DA.SetData( _idx_outp_baseColorFactor, inputMaterial.Color );
      DA.SetData( _idx_outp_metallicFactor, inputMaterial.Metalness );
      DA.SetData( _idx_outp_roughnessFactor, inputMaterial.Roughness );
      // Emissive is output through a colour parameter, not a number.
      DA.SetData( _idx_outp_emissiveFactor, inputMaterial.Emissive );
      // Alpha mode, cutoff and double-sidedness are passed on as the material reports them; no
      // range or mode check happens here.
      DA.SetData( _idx_outp_alphaMode, inputMaterial.AlphaMode );
      DA.SetData( _idx_outp_alphaCutoff, inputMaterial.AlphaCutoff );
      DA.SetData( _idx_outp_doubleSided, inputMaterial.DoubleSided );
    }
    #endregion

    /// <summary>
    /// Returns an image used for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources.ExglTF2Material_24;

    /// <summary>
    /// Returns the unique id of the component.
    /// </summary>
    public override Guid ComponentGuid => new Guid( "5F7FD66F-2996-4EC3-875A-4A31CDFADAC8" );
  }
}
