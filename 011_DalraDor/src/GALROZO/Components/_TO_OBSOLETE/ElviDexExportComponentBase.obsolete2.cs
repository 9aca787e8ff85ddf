/*
 * Base for the ElviDex export components: it registers a data input plus optional format and name
 * inputs and has no outputs, and during a solution it only checks those inputs and posts runtime
 * messages. Subclasses call base.RegisterInputParams and base.SolveInstance first and then add
 * their own inputs and checks, and the index fields record where the shared inputs landed. Baking
 * walks the volatile data of the data input, either baking Grasshopper goo directly or adding
 * wrapped Rhino annotation objects. In both cases it first copies layer, name, colour and plot
 * settings from the object's user dictionary onto a copy of the attributes.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace DalraDor
{
  /// <summary>
  /// Subclasses supply the name, nickname and description; the nickname is also remembered as the
  /// default, so SolveInstance can ask the user to rename the component.
  /// </summary>
  [System.Obsolete( "Use the updated ElviDexExportComponentBase class." )]
  public abstract class ElviDexExportComponentBaseObsolete2
    : GH_Component
  {
    /// <summary>
    /// Lower-case extensions accepted by the Format input, taken either from the list passed to the
    /// constructor or from the default set built there. Matching is exact, which is why 'jpg' and
    /// 'jpeg', and 'tif' and 'tiff', are listed separately.
    /// </summary>
    List<string> _allowed_file_formats;

    /// <summary>
    /// Set by RegisterInputParams; SolveInstance reads the shared inputs through these indices.
    /// </summary>
    protected int _idx_inp_geometry;
    protected int _idx_inp_format;
    protected int _idx_inp_name;

    /// <summary>
    /// Subclasses override these three properties to rename and redescribe the data input;
    /// RegisterInputParams reads them when it creates that input.
    /// </summary>
    protected virtual string GeometryParamDescription
    {
      get
      {
        return "The data (geometry, text, bitmap, document) to be exported";
      }
    }

    protected virtual string DataParamName
    {
      get
      {
        return "Data";
      }
    }

    protected virtual string DataParamNickname
    {
      get
      {
        return "D";
      }
    }

    /// <summary>
    /// AnyObject turns off the type check in SolveInstance. A subclass that narrows these flags
    /// gets a warning for each geometry item whose ObjectType is not covered by them.
    /// </summary>
    protected Rhino.DocObjects.ObjectType allowed_objecty_types = Rhino.DocObjects.ObjectType.AnyObject;


    /// <summary>
    /// Nickname given at construction; as long as the component still carries it, SolveInstance
    /// shows a prompt to rename it.
    /// </summary>
    string defaultNickname = "";


    /// <summary>
    /// A null list selects the built-in formats, while a non-null list is used as given, so an
    /// empty list turns every format into an error. The subcategory name starts with ten zero-width
    /// spaces, which do not show in the tab label.
    /// </summary>
    public ElviDexExportComponentBaseObsolete2( string name, string nickname, string description,
      List<string> allowed_file_formats = null ) :
      base( name, nickname, description,
        "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs" )
    {
      defaultNickname = nickname;

      if ( allowed_file_formats != null )
        _allowed_file_formats = allowed_file_formats;
      else
      {
        _allowed_file_formats = new List<string>();
        _allowed_file_formats.Add( "3dm" );
        _allowed_file_formats.Add( "dxf" );
        _allowed_file_formats.Add( "dwg" );
        _allowed_file_formats.Add( "stl" );
        _allowed_file_formats.Add( "stp" );
        _allowed_file_formats.Add( "step" );
        _allowed_file_formats.Add( "obj" );
        _allowed_file_formats.Add( "txt" );
        _allowed_file_formats.Add( "g" );
        _allowed_file_formats.Add( "gcode" );
        _allowed_file_formats.Add( "csv" );
        _allowed_file_formats.Add( "xml" );
        _allowed_file_formats.Add( "json" );
        _allowed_file_formats.Add( "ifc" );
        _allowed_file_formats.Add( "jpeg" );
        _allowed_file_formats.Add( "jpg" );
        _allowed_file_formats.Add( "png" );
        _allowed_file_formats.Add( "bmp" );
        _allowed_file_formats.Add( "gif" );
        _allowed_file_formats.Add( "tif" );
        _allowed_file_formats.Add( "tiff" );
        _allowed_file_formats.Add( "pdf" );
      }
    }

    protected override void RegisterInputParams( GH_Component.GH_InputParamManager pManager )
    {
      _idx_inp_geometry = pManager.AddGenericParameter( DataParamName, DataParamNickname, GeometryParamDescription, GH_ParamAccess.list );

      // Format defaults to '3dm', so it yields an item even when it is unconnected; Name has no
      // default and may be empty.
      _idx_inp_format = pManager.AddTextParameter( "Format", "F", "The export file format: " +
        "geometry format (3dm|stl|dxf|dwg|step|obj), text format (txt|csv|g|gcode|xml|json|ifc), image format (jpeg|png|bmp|gif|tiff), or document format (pdf).", GH_ParamAccess.list, "3dm" );
      pManager[_idx_inp_format].Optional = true;

      _idx_inp_name = pManager.AddTextParameter( "Name", "N", "The filename which should be used", GH_ParamAccess.list );
      pManager[_idx_inp_name].Optional = true;
    }

    protected override void RegisterOutputParams( GH_Component.GH_OutputParamManager pManager )
    {
      // No output parameters
    }

    protected override void SolveInstance( IGH_DataAccess DA )
    {
      // This check runs on every solution, so renaming the component clears the message on the
      // next solve.
      if ( NickName == defaultNickname )
      {
        Message = "Change my name!";
        AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, "Please change the nickname of this component according to your liking, it will appear in ElviDex's viewer as a button." );
      }
      else
        Message = "";

      // Expect a tree of Geometry objects
      GH_Structure<IGH_Goo> goo_tree;
      // The whole tree is read regardless of branch, and items that cannot be cast to
      // GeometryBase, such as text or bitmaps, are skipped without a message. HasFlag needs every
      // bit of the item's type to be set, so with Curve|Brep allowed, a Mesh item gets a warning.
      if (
        ( allowed_objecty_types != Rhino.DocObjects.ObjectType.AnyObject ) &&
        DA.GetDataTree( _idx_inp_geometry, out goo_tree ) )
      {
        foreach( var g in goo_tree.AllData( true ) )
        {
          Rhino.Geometry.GeometryBase geo = null;
          if ( g.CastTo<Rhino.Geometry.GeometryBase>( out geo ) )
          {
            if ( !allowed_objecty_types.HasFlag( geo.ObjectType ) )
            {
              AddRuntimeMessage( GH_RuntimeMessageLevel.Warning,
                $"Object type {geo.ObjectType.ToString()} is not supported by this export." );
            }
          }
        }
      }

      GH_Structure<GH_String> format_structure;
      if ( DA.GetDataTree( _idx_inp_format, out format_structure ) )
      {
        if ( format_structure.DataCount > 1 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning,
            "Input F (Format) does not support multiple input items, the first value will be used." );
        }
        // Only the first non-null item is validated. It is lower-cased before the exact lookup, so
        // 'STL' passes as 'stl', while '.stl' or ' stl' with a leading space gets the error
        // message.
        var format_item = format_structure.get_FirstItem( true );
        if ( format_item != null )
        {
          var format = format_item.ToString().ToLower();
          if ( ( format == null ) || ( _allowed_file_formats.IndexOf( format ) < 0 ) )
          {
            AddRuntimeMessage( GH_RuntimeMessageLevel.Error,
              $"Format not supported, please use one of these formats: {string.Join( ",", _allowed_file_formats )}" );
          }
        }
      }

      GH_Structure<GH_String> name_structure;
      // Name is only counted here; its text is not checked.
      if ( DA.GetDataTree( _idx_inp_name, out name_structure ) )
      {
        if ( name_structure.DataCount > 1 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning,
            "Input N (Name) does not support multiple input items, the first value will be used." );
        }
      }
    }

    public override void BakeGeometry( RhinoDoc doc, List<Guid> obj_ids )
    {
      // Bakes with the document's default attributes by deferring to the overload below.
      var att = doc.CreateDefaultAttributes();
      BakeGeometry( doc, att, obj_ids );
    }

    public override void BakeGeometry( RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids )
    {
      // Get the data parameter
      IGH_Param goo_param = null;
      // The data input is found by its Name, not by _idx_inp_geometry, so only an input named
      // 'Data' or 'Geometry' is baked. A subclass that overrides DataParamName with another name
      // bakes nothing.
      foreach ( var ip in Params.Input )
      {
        if ( ( ip.Name == "Data" ) || ( ip.Name == "Geometry" ) )
        {
          goo_param = ip;
          break;
        }
      }
      if ( goo_param == null )
        return;

      // Iterate over the output geometry, and add to the document
      if ( goo_param.VolatileData.DataCount > 0 )
      {
        // Each item goes through three attempts in order and leaves through continue on the first
        // success: bake it through IGH_BakeAwareData, add a wrapped Rhino object, or descend one
        // level into a nested structure. A failed bake falls through to the next attempt.
        foreach ( var goo in goo_param.VolatileData.AllData( true ) )
        {
          // Try to cast to an IGH_BakeAwareData type (e.g. GH_Point, not Point3d);
          //  we can assume that anything which is bakeable should derive from GH_Geometry.
          if ( typeof( IGH_BakeAwareData ).IsAssignableFrom( goo.GetType() ) )
          {
            var bakeable = goo as IGH_BakeAwareData;

            Rhino.Runtime.CommonObject rh_obj = null;
            // The caller's attributes are used as they are unless a Rhino object is obtained; in
            // that case a copy is edited, so att stays unchanged for later items.
            ObjectAttributes bake_att = att;
            if ( SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject( goo, ref rh_obj ) )
            {
              // Map Rhino-level user dictionary data to bake attribute settings
              bake_att = att.Duplicate();
              GetObjectSpecificAttributes( rh_obj, ref bake_att, doc );
            }

            Guid id;
            if ( bakeable.BakeGeometry( doc, bake_att, out id ) )
            {
              // Send the ID to the obj_ids list
              obj_ids.Add( id );
              continue;
            }
          }

          // Just in case we get a wrapper around a scriptable object, e.g. CPython
          var wrapper = goo as GH_ObjectWrapper;
          if ( ( wrapper != null ) && ( wrapper.Value is Rhino.Runtime.CommonObject ) )
          {
            var rh_obj = (Rhino.Runtime.CommonObject)wrapper.Value;

            var bake_att = att.Duplicate();
            GetObjectSpecificAttributes( rh_obj, ref bake_att, doc );

            // Guid.Empty means the wrapped object is not one of the annotation types handled by
            // AddSpecialObjectToDocument, so the item falls through to the structure check.
            var new_id = AddSpecialObjectToDocument( rh_obj, bake_att, doc );
            if ( new_id != Guid.Empty )
            {
              obj_ids.Add( new_id );
              continue;
            }
          }

          // Otherwise, check for a structure (DataTree or DataList)
          if ( typeof( IGH_Structure ).IsAssignableFrom( goo.GetType() ) )
          {
            var structure = goo as IGH_Structure;
            // Nested structures are flattened by one level only. Inner items get the same bake and
            // wrapper attempts as outer ones, but a structure found inside is not descended.
            foreach ( var inner_goo in structure.AllData( true ) )
            {
              if ( typeof( IGH_BakeAwareData ).IsAssignableFrom( inner_goo.GetType() ) )
              {
                var bakeable = inner_goo as IGH_BakeAwareData;
                Rhino.Runtime.CommonObject rh_obj = null;
                ObjectAttributes bake_att = att;
                if ( SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject( goo, ref rh_obj ) )
                {
                  // Map Rhino-level user dictionary data to bake attribute settings
                  bake_att = att.Duplicate();
                  GetObjectSpecificAttributes( rh_obj, ref bake_att, doc );
                }

                Guid id;
                if ( bakeable.BakeGeometry( doc, bake_att, out id ) )
                {
                  // Send the ID to the obj_ids list
                  obj_ids.Add( id );
                  // This continue moves on to the next inner item, not to the next outer one.
                  continue;
                }
              }

              var inner_wrapper = inner_goo as GH_ObjectWrapper;
              if ( ( inner_wrapper != null ) && ( inner_wrapper.Value is Rhino.Runtime.CommonObject ) )
              {
                var rh_obj = (Rhino.Runtime.CommonObject)inner_wrapper.Value;

                var bake_att = att.Duplicate();
                GetObjectSpecificAttributes( rh_obj, ref bake_att, doc );

                var new_id = AddSpecialObjectToDocument( rh_obj, bake_att, doc );
                if ( new_id != Guid.Empty )
                {
                  obj_ids.Add( new_id );
                }
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// Edits att through ref and applies only the keys that are present in the object's user
    /// dictionary. If reading the dictionary throws, the message goes to the Rhino command line and
    /// att is left unchanged.
    /// </summary>
    private void GetObjectSpecificAttributes( Rhino.Runtime.CommonObject obj, ref ObjectAttributes att, Rhino.RhinoDoc doc )
    {
      // get the user dictionary, except weird scriptable objects, e.g. dynamic resizable arrow head wrappers, 
      //  can throw an exception here, so wrap in a try
      ArchivableDictionary dict;
      try
      {
        dict = obj.UserDictionary;
      }
      catch( System.Exception ex ) 
      { 
        Rhino.RhinoApp.WriteLine( "Exception in Rhino.Runtime.CommonObject.UserDictionary: " + ex.Message );
        return;
      }

      // SDLayer: could be index or just name
      string s_layer = null;
      // Each missing key is set back to null explicitly, because null is what the checks below
      // treat as not set.
      if ( !dict.TryGetString( "SDLayer", out s_layer ) )
        s_layer = null;

      // SDName
      string s_name = null;
      if ( !dict.TryGetString( "SDName", out s_name ) )
        s_name = null;

      // SDColor
      object val_color = null;
      Color color = Color.Black;
      // Colour entries count only when the stored value is a System.Drawing.Color; a value of any
      // other type is treated as absent.
      if ( !dict.TryGetValue( "SDColor", out val_color ) )
        val_color = null;
      else if ( val_color is Color )
      {
        color = (Color)val_color;
      }
      else
        val_color = null;

      // SDPlotColor
      object val_plotcol = null;
      Color plotcol = Color.Black;
      if ( !dict.TryGetValue( "SDPlotColor", out val_plotcol ) )
        val_plotcol = null;
      else if ( val_plotcol is Color )
      {
        plotcol = (Color)val_plotcol;
      }
      else
        val_plotcol = null;

      // SDPlotWeight
      double ddblplotweight = 0.0;
      if ( !dict.TryGetDouble( "SDPlotWeight", out ddblplotweight ) )
        ddblplotweight = 0.0;


      // Act depending on data being defined in Rhino or not
      if (
        ( s_layer != null ) || ( s_name != null ) || ( val_color != null ) || ( val_plotcol != null ) || ( ddblplotweight != att.PlotWeight ) )
      {
        // The attributes are duplicated again before editing, so the instance the caller passed in
        // is not modified.
        att = att.Duplicate();

        // parse layer
        if ( s_layer != null )
        {
          int idxl = -1;
          // A name containing '::' is looked up as a full parent::child path; any other name is
          // looked up as a plain layer name.
          if ( s_layer.Contains( "::" ) )
            idxl = doc.Layers.FindByFullPath( s_layer, -1 );
          else
          {
            var layer = doc.Layers.FindName( s_layer );
            idxl = ( layer == null ) ? -1 : layer.Index;
          }

          // if it doesn't exist, create it.
          if ( idxl < 0 )
          {
            // A missing layer is created with the text as its name and a black colour. If Add
            // still returns a negative index, the layer index is left as it was.
            idxl = doc.Layers.Add( s_layer, System.Drawing.Color.Black );
          }
          if ( idxl >= 0 )
            att.LayerIndex = idxl;
        }

        // parse name
        if ( s_name != null )
          att.Name = s_name;

        // parse color
        if ( val_color != null )
        {
          att.ObjectColor = color;
          // The object colour shows only once the source is switched from the layer; the plot
          // colour and plot weight below set their source the same way.
          att.ColorSource = ObjectColorSource.ColorFromObject;
        }

        // parse plotcolor
        if ( val_plotcol != null )
        {
          att.PlotColor = plotcol;
          att.PlotColorSource = ObjectPlotColorSource.PlotColorFromObject;
        }

        // parse plotweight
        if ( ddblplotweight != att.PlotWeight )
        {
          att.PlotWeight = ddblplotweight;
          att.PlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject;
        }
      }
    }


    /// <summary>
    /// Only text, hatch, linear, angular and radial dimension, and text dot objects are added, each
    /// through the matching doc.Objects call. Any other type returns Guid.Empty without touching
    /// the document.
    /// </summary>
    private Guid AddSpecialObjectToDocument( Rhino.Runtime.CommonObject obj, ObjectAttributes att, Rhino.RhinoDoc doc )
    {
      Guid id = Guid.Empty;

      if ( obj is Rhino.Geometry.TextEntity )
      {
        var xform = (obj as Rhino.Geometry.TextEntity);
        id = doc.Objects.AddText( xform, att );
      }
      else if ( obj is Rhino.Geometry.Hatch )
      {
        var xform = (obj as Rhino.Geometry.Hatch);
        id = doc.Objects.AddHatch( xform, att );
      }
      else if ( obj is Rhino.Geometry.LinearDimension )
      {
        var xform = (obj as Rhino.Geometry.LinearDimension);
        id = doc.Objects.AddLinearDimension( xform, att );
      }
      else if ( obj is Rhino.Geometry.AngularDimension )
      {
        var xform = (obj as Rhino.Geometry.AngularDimension);
        id = doc.Objects.AddAngularDimension( xform, att );
      }
      else if ( obj is Rhino.Geometry.RadialDimension )
      {
        var xform = (obj as Rhino.Geometry.RadialDimension);
        id = doc.Objects.AddRadialDimension( xform, att );
      }
      else if ( obj is Rhino.Geometry.TextDot )
      {
        var xform = (obj as Rhino.Geometry.TextDot);
        id = doc.Objects.AddTextDot( xform, att );
      }
      else
        return Guid.Empty;

      return id;
    }

  }
}
