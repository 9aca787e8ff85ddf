/*
 * Validates export inputs (a data tree, a file format and a file name) and reports every problem
 * only as runtime messages, since the component has no outputs. The constructor fixes the list of
 * accepted formats, which is either the caller's list or a built-in default. SolveInstance then
 * checks the nickname, the optional object-type filter, the format and the name count. Baking
 * looks for the input named "Data" or "Geometry". Before adding each item to the Rhino document,
 * it copies any layer, name, colour and plot settings stored in that object's user dictionary onto
 * the bake attributes. Subclasses narrow the behaviour by setting allowed_objecty_types and
 * overriding the parameter-name properties.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using static ElviDex.Public.Grasshopper.Utils.IocContainer;
using System;
using System.Collections.Generic;

namespace DalraDor
{
  public abstract class ElviDexExportComponentBaseObsolete : GH_Component
  {
    /// <summary>
    /// Lowercase extensions accepted by the Format input. The check compares them against the
    /// lowercased first format value, so every entry must itself be lowercase to ever match.
    /// </summary>
    readonly List<string> _allowed_file_formats;
    /// <summary>
    /// Indices returned by the parameter manager in RegisterInputParams. They are only meaningful
    /// after registration, and subclasses use them to reach or alter the same inputs.
    /// </summary>
    protected int _idx_inp_geometry;
    protected int _idx_inp_format;
    protected int _idx_inp_name;

    /// <summary>
    /// Overriding the data parameter's name also affects baking, because BakeGeometry only searches
    /// for inputs named "Data" or "Geometry". Any other name makes baking add nothing.
    /// </summary>
    protected virtual string GeometryParamDescription => "The data (geometry, text, bitmap, document) to be exported";
    protected virtual string DataParamName => "Data";
    protected virtual string DataParamNickname => "D";

    /// <summary>
    /// Nickname given at construction. SolveInstance compares the current nickname with it to keep
    /// asking the user to rename the component.
    /// </summary>
    string defaultNickname = "";
    /// <summary>
    /// Flag set of geometry types the export accepts. AnyObject switches the type check in
    /// SolveInstance off, while a subclass can narrow it, for example to Mesh.
    /// </summary>
    protected Rhino.DocObjects.ObjectType allowed_objecty_types = Rhino.DocObjects.ObjectType.AnyObject;

    /// <summary>
    /// A non-null list is stored as the same reference, not copied. An empty non-null list would
    /// therefore make every format fail the check.
    /// </summary>
    public ElviDexExportComponentBaseObsolete(string name, string nickname, string description, List<string> allowed_file_formats=null)
        : base(name, nickname, description, "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
    {
      defaultNickname = nickname;
      if (allowed_file_formats!=null)
      {
        _allowed_file_formats = allowed_file_formats;
        return;
      }
      // Default list of 22 extensions. It includes stp, jpg and tif, which the Format description
      // does not mention.
      _allowed_file_formats = new List<string>();
      _allowed_file_formats.Add("3dm");
      _allowed_file_formats.Add("dxf");
      _allowed_file_formats.Add("dwg");
      _allowed_file_formats.Add("stl");
      _allowed_file_formats.Add("stp");
      _allowed_file_formats.Add("step");
      _allowed_file_formats.Add("obj");
      _allowed_file_formats.Add("txt");
      _allowed_file_formats.Add("g");
      _allowed_file_formats.Add("gcode");
      _allowed_file_formats.Add("csv");
      _allowed_file_formats.Add("xml");
      _allowed_file_formats.Add("json");
      _allowed_file_formats.Add("ifc");
      _allowed_file_formats.Add("jpeg");
      _allowed_file_formats.Add("jpg");
      _allowed_file_formats.Add("png");
      _allowed_file_formats.Add("bmp");
      _allowed_file_formats.Add("gif");
      _allowed_file_formats.Add("tif");
      _allowed_file_formats.Add("tiff");
      _allowed_file_formats.Add("pdf");
    }

    /// <summary>
    /// All three inputs use tree access. Format defaults to "3dm", so an unconnected F input still
    /// yields a value that passes the default list.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      _idx_inp_geometry = pManager.AddGenericParameter(DataParamName, DataParamNickname, GeometryParamDescription, GH_ParamAccess.tree);
      _idx_inp_format = pManager.AddTextParameter("Format", "F", "The export file format: geometry format (3dm|stl|dxf|dwg|step|obj), text format (txt|csv|g|gcode|xml|json|ifc), image format (jpeg|png|bmp|gif|tiff), or document format (pdf).", GH_ParamAccess.tree, "3dm");
      pManager[_idx_inp_format].Optional = true;
      _idx_inp_name = pManager.AddTextParameter("Name", "N", "The filename which should be used", GH_ParamAccess.tree);
      pManager[_idx_inp_name].Optional = true;
    }

    /// <summary>
    /// No outputs are registered; results reach the user only through runtime messages.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
    }

    /// <summary>
    /// Only validates and sets messages; no file is written here.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // The reminder stays until the nickname differs from the one passed to the constructor.
      if (NickName==defaultNickname)
      {
        Message = "Change my name!";
        AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Please change the nickname of this component according to your liking, it will appear in ElviDex's viewer as a button.");
      }
      else
      {
        Message = "";
      }

      // The type check runs only when a subclass has narrowed the allowed types. Items that cannot
      // cast to GeometryBase, such as text or numbers, are skipped silently.
      if (!allowed_objecty_types.Equals(Rhino.DocObjects.ObjectType.AnyObject))
      {
        GH_Structure<IGH_Goo> inp_geometry;
        if (DA.GetDataTree(_idx_inp_geometry, out inp_geometry))
        {
          foreach (IGH_Goo goo in inp_geometry.AllData(true))
          {
            GeometryBase obj = null;
            if (goo.CastTo<GeometryBase>(out obj))
            {
              // Each offending item adds a warning. For example, with Mesh allowed, a Brep input
              // fails HasFlag and is reported.
              if (!allowed_objecty_types.HasFlag(obj.ObjectType))
              {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Object type " + obj.ObjectType.ToString() + " is not supported by this export.");
              }
            }
          }
        }
      }

      GH_Structure<GH_String> ghf;
      if(DA.GetDataTree(_idx_inp_format, out ghf))
      {
        if (ghf.DataCount > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input F (Format) does not support multiple input items, the first value will be used.");
        }
        // Only the first non-null item is validated, whatever the tree's shape.
        GH_String _val = ghf.get_FirstItem(true);
        if (_val!=null)
        {
          // Lowercasing lets "STL" match "stl". A value such as "iges" produces an error that
          // lists every accepted format.
          string format = _val.ToString().ToLower();

          if (format == null || _allowed_file_formats.IndexOf(format) < 0)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Format not supported, please use one of these formats: "+string.Join(",",_allowed_file_formats));
          }
        }
      }

      GH_Structure<GH_String> ghn;
      // Only the item count is checked here; the name's content is not validated.
      if (DA.GetDataTree(_idx_inp_name, out ghn) && ghn.DataCount > 1)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input N (Name) does not support multiple input items, the first value will be used.");
      }
    }

    /// <summary>
    /// Without caller attributes, the document's default attributes are used, and the work is
    /// handed to the overload that takes attributes.
    /// </summary>
    public override void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids)
    {
      ObjectAttributes att = doc.CreateDefaultAttributes();
      BakeGeometry(doc, att, obj_ids);
    }

    // Overriding this is necessary to correctly bake objects in ElviDex's Grasshopper plugin to Rhino with custom attributes (e.g. layer, colors, ...)
    // The default bake is just ignoring all of this information
    public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
    {
      // The first input whose name is "Data" or "Geometry" wins.
      IGH_Param param = null;

      foreach (var output in Params.Input)
      {
        //Find the single relevant input parameter
        if (output.Name == "Data" || output.Name=="Geometry")
        {
          param = output;
          break;
        }
      }

      //Bail if we couldn't find the right input
      if (param == null)
        return;

      //Proceed to bake
      if (param.VolatileData.DataCount > 0)
      {
        // Each item is tried in order: first as bake-aware goo, then as a wrapped CommonObject
        // through AddSpecialObjectToDocument, then as a nested structure. Once an item has been
        // added, continue skips the later paths.
        foreach (var obj in param.VolatileData.AllData(true))
        {
          if (typeof(IGH_BakeAwareData).IsAssignableFrom(obj.GetType()))
          {
            IGH_BakeAwareData gh_ob = (IGH_BakeAwareData)obj;
            Rhino.Runtime.CommonObject rh_obj = null;
            // new_att starts as the caller's attributes and is replaced by a duplicate only when a
            // Rhino object can be extracted. Per-object overrides therefore never alter the shared
            // attributes.
            Rhino.DocObjects.ObjectAttributes new_att = att;
            if (GhCasting.GetRhRuntimeCommonObjFromGhObject(obj, ref rh_obj))
            {
              new_att = att.Duplicate();
              GetObjectSpecificAttributes(rh_obj, ref new_att, doc);
            }

            Guid obj_id = Guid.Empty;
            if (gh_ob.BakeGeometry(doc, new_att, out obj_id))
            {
              obj_ids.Add(obj_id);
              continue;
            }
          }
          // Reached when baking failed or the item is not bake-aware. This path covers annotation
          // objects carried inside an object wrapper.
          GH_ObjectWrapper gh_ow = obj as GH_ObjectWrapper;
          if (gh_ow != null && gh_ow.Value is CommonObject)
          {
            Rhino.Runtime.CommonObject rh_obj = (CommonObject)gh_ow.Value;
            Rhino.DocObjects.ObjectAttributes new_att = att.Duplicate();
            GetObjectSpecificAttributes(rh_obj, ref new_att, doc);
            Guid obj_id = AddSpecialObjectToDocument(rh_obj, new_att, doc);
            // Guid.Empty means the object is not one of the handled annotation types, so the item
            // falls through to the structure check.
            if (obj_id != Guid.Empty)
            {
              obj_ids.Add(obj_id);
              continue;
            }
          }
          // Nested structures are opened one level deep. Their items use the same two paths, but
          // they are not searched recursively.
          if (typeof(IGH_Structure).IsAssignableFrom(obj.GetType()))
          {
            foreach (IGH_Goo item in ((IGH_Structure)obj).AllData(true))
            {
              if (typeof(IGH_BakeAwareData).IsAssignableFrom(item.GetType()))
              {
                IGH_BakeAwareData gh_ob = (IGH_BakeAwareData)item;
                Rhino.Runtime.CommonObject rh_obj = null;
                Rhino.DocObjects.ObjectAttributes new_att = att;
                if (GhCasting.GetRhRuntimeCommonObjFromGhObject(item, ref rh_obj))
                {
                  new_att = att.Duplicate();
                  GetObjectSpecificAttributes(rh_obj, ref new_att, doc);
                }

                Guid obj_id = Guid.Empty;
                if (gh_ob.BakeGeometry(doc, new_att, out obj_id))
                {
                  obj_ids.Add(obj_id);
                  continue;
                }
              }
              GH_ObjectWrapper item_ow = item as GH_ObjectWrapper;
              if (item_ow != null && item_ow.Value is CommonObject)
              {
                Rhino.Runtime.CommonObject rh_obj = (CommonObject)item_ow.Value;
                Rhino.DocObjects.ObjectAttributes new_att = att.Duplicate();
                GetObjectSpecificAttributes(rh_obj, ref new_att, doc);
                Guid obj_id = AddSpecialObjectToDocument(rh_obj, new_att, doc);
                if (obj_id != Guid.Empty)
                  obj_ids.Add(obj_id);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the user-dictionary keys SDLayer, SDName, SDColor, SDPlotColor and SDPlotWeight.
    /// Through ref, the caller's att is replaced with a modified duplicate only when some value
    /// applies.
    /// </summary>
    private void GetObjectSpecificAttributes(Rhino.Runtime.CommonObject obj, ref ObjectAttributes att, RhinoDoc doc)
    {
      ArchivableDictionary archivable_dictionary = null;
      try
      {
        // If reading the dictionary throws, the message is written to the Rhino command line and
        // the attributes stay unchanged.
        archivable_dictionary = obj.UserDictionary;
      }
      catch (Exception ex)
      {
        Rhino.RhinoApp.WriteLine("Exception in Rhino.Runtime.CommonObject.UserDictionary: " + ex.Message);
        return;
      }

      string str1 = null;
      if (!archivable_dictionary.TryGetString("SDLayer", out str1))
        str1 = null;
      string str2 = null;
      if (!archivable_dictionary.TryGetString("SDName", out str2))
        str2 = null;
      object obj1 = null;
      System.Drawing.Color color = System.Drawing.Color.Black;
      // A colour is used only if the stored value is a System.Drawing.Color; values of other types
      // are treated as absent.
      if (!archivable_dictionary.TryGetValue("SDColor", out obj1))
        obj1 = null;
      else if (obj1 is System.Drawing.Color)
        color = (System.Drawing.Color)obj1;
      else
        obj1 = null;
      object obj2 = null;
      System.Drawing.Color plotColor = System.Drawing.Color.Black;
      if(!archivable_dictionary.TryGetValue("SDPlotColor",out obj2))
        obj2 = null;
      else if (obj2 is System.Drawing.Color)
        plotColor = (System.Drawing.Color)obj2;
      else
        obj2 = null;
      double val;
      // A missing plot weight reads as 0.0.
      if (!archivable_dictionary.TryGetDouble("SDPlotWeight", out val))
        val = 0.0;
      // Any found key triggers the override, and so does a plot weight that differs from the
      // current one. For example, with no SDPlotWeight and att.PlotWeight at 0.5, the weight
      // becomes 0.0 from the object.
      if (str1 != null || str2 != null || (obj1 != null || obj2 != null) || val != att.PlotWeight)
      {
        att = att.Duplicate();
        if (str1 != null)
        {
          int index = -1;
          // A name containing "::", such as "Parent::Child", is looked up by its full path; any
          // other name is looked up as a plain layer name.
          if (str1.Contains("::"))
            index = doc.Layers.FindByFullPath(str1, -1);
          else
          {
            Rhino.DocObjects.Layer layer = doc.Layers.FindName(str1);
            index = layer == (Rhino.DocObjects.Layer)null ? -1 : layer.Index;
          }
          // When no layer is found, one is added with a black colour, and its index is used if the
          // add succeeds.
          if (index < 0)
            index = doc.Layers.Add(str1, System.Drawing.Color.Black);
          if (index >= 0)
            att.LayerIndex = index;
        }
        if (str2 != null)
          att.Name = str2;
        if (obj1 != null)
        {
          att.ObjectColor = color;
          att.ColorSource = ObjectColorSource.ColorFromObject;
        }
        if (obj2 != null)
        {
          att.PlotColor = plotColor;
          att.PlotColorSource = ObjectPlotColorSource.PlotColorFromObject;
        }
        // Leaves the plot weight and its source untouched when the value already matches.
        if (val == att.PlotWeight)
          return;
        att.PlotWeight = val;
        att.PlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject;
      }
    }

    /// <summary>
    /// Adds only text, hatch, linear, angular and radial dimension, and text dot objects. Any other
    /// type returns Guid.Empty, which the caller treats as not added.
    /// </summary>
    private Guid AddSpecialObjectToDocument(Rhino.Runtime.CommonObject obj, Rhino.DocObjects.ObjectAttributes att, RhinoDoc doc)
    {
      Guid ret = Guid.Empty;

      if (obj is Rhino.Geometry.TextEntity)
      {
        Rhino.Geometry.TextEntity te = obj as Rhino.Geometry.TextEntity;
        ret = doc.Objects.AddText(te, att);
      }
      else if (obj is Rhino.Geometry.Hatch)
      {
        Rhino.Geometry.Hatch hat= obj as Rhino.Geometry.Hatch;
        ret = doc.Objects.AddHatch(hat, att);
      }
      else if (obj is Rhino.Geometry.LinearDimension)
      {
        Rhino.Geometry.LinearDimension ld = obj as Rhino.Geometry.LinearDimension;
        ret = doc.Objects.AddLinearDimension(ld, att);
      }
      else if (obj is Rhino.Geometry.AngularDimension)
      {
        Rhino.Geometry.AngularDimension ad = obj as Rhino.Geometry.AngularDimension;
        ret = doc.Objects.AddAngularDimension(ad, att);
      }
      else if (obj is Rhino.Geometry.RadialDimension)
      {
        Rhino.Geometry.RadialDimension rd = obj as Rhino.Geometry.RadialDimension;
        ret = doc.Objects.AddRadialDimension(rd, att);
      }
      else if (obj is Rhino.Geometry.TextDot)
      {
        Rhino.Geometry.TextDot td = obj as Rhino.Geometry.TextDot;
        ret = doc.Objects.AddTextDot(td, att);
      }

      return ret;
    }
  }
}
