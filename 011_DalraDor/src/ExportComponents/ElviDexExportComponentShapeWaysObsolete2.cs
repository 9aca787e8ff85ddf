/*
 * Provides a hidden ShapeWays export component that accepts only the STL format and mesh objects.
 * It makes the name input required and adds inputs for description, materials, prices, a
 * price-or-markup flag, tags, categories and credentials. SolveInstance runs the base checks
 * first, then validates each added input and reports problems as runtime messages without
 * producing outputs. Material and category ids are checked against the ElviDexShapeWaysGlobalInfo
 * lists only when those lists are non-null.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace DalraDor
{
  [Obsolete("Support for exports to ShapeWays is being phased out, please use our SDKs to directly connect to ShapeWays' API.")]
  public class ElviDexExportComponentShapeWaysObsolete2 : ElviDexExportComponentBaseObsolete2
  {
    /// <summary>
    /// Indices of the inputs added after the base inputs. They are assigned in RegisterInputParams
    /// and used in SolveInstance.
    /// </summary>
    int _idx_inp_description;
    int _idx_inp_materials;
    int _idx_inp_price;
    int _idx_inp_bln_price_or_markups;
    int _idx_inp_tags;
    int _idx_inp_categories;
    int _idx_inp_credentials;

    protected override string GeometryParamDescription => "The closed mesh to be exported";
    #region Constructor
    /// <summary>
    /// The one-entry list means only "stl" passes the base format check.
    /// </summary>
    public ElviDexExportComponentShapeWaysObsolete2()
            : base("ElviDexExportShapeWays", "SDExportShapeWays", "Use this component to define an export to your ShapeWays account.\n\nBy using this component you confirm that (1) you have the rights to, or authorization to use the model, and (2) you accept the terms and conditions of ShapeWays.\n\nSupply your model to this component in millimeter.\n\nYour model will be made available for sale, kept private, and not downloadable.\n\nThe nickname of this component will be shown in the export button of the viewer, please change it according to your liking.",
              new List<string>(new string[] { "stl" })
            )
    {
      // Restricts the type check to meshes and replaces the subcategory set by the base
      // constructor.
      allowed_objecty_types = ObjectType.Mesh;
      SubCategory = "\u200B\u200B\u200BShapeways";
    } 
    #endregion

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);

      // Must run after base registration, which assigns _idx_inp_name; this line turns the base's
      // optional name into a required input.
      pManager[_idx_inp_name].Optional = false;
      _idx_inp_description = pManager.AddTextParameter("Description", "D", "The description to set for your model on ShapeWays.", GH_ParamAccess.tree);
      pManager[_idx_inp_description].Optional = true;
      // Materials and credentials are left non-optional, so Grasshopper requires data on them.
      _idx_inp_materials= pManager.AddIntegerParameter("Materials", "M", "The material ids to allow for your model. The first material in this list will be the default.", GH_ParamAccess.tree);
      _idx_inp_price=pManager.AddNumberParameter("Price", "$", "The prices to set for your model per material.", GH_ParamAccess.tree);
      pManager[_idx_inp_price].Optional = true;
      _idx_inp_bln_price_or_markups = pManager.AddBooleanParameter("PriceOrMarkup", "PM", "True (default) for price, false for markup.", GH_ParamAccess.tree,true);
      pManager[_idx_inp_bln_price_or_markups].Optional = true;
      _idx_inp_tags= pManager.AddTextParameter("Tags", "T", "The tags to set for your model.", GH_ParamAccess.tree);
      pManager[_idx_inp_tags].Optional = true;
      _idx_inp_categories= pManager.AddIntegerParameter("Categories", "C", "The category ids to set for your model.", GH_ParamAccess.tree);
      pManager[_idx_inp_categories].Optional = true;
      _idx_inp_credentials=pManager.AddGenericParameter("ShapeWays credentials", "CR", "Connect the output of a ElviDexShapeWaysCredentials component.", GH_ParamAccess.tree);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      base.SolveInstance(DA);

      // The credentials error is raised when the input is missing, when its first item is null, or
      // when the cast fails. Together with the later null check, one bad input can therefore
      // report the same error twice.
      ElviDexShapeWaysCredentials credentials = null;
      GH_Structure<IGH_Goo> inp_credentials;
      if (DA.GetDataTree(_idx_inp_credentials, out inp_credentials))
      {
        if (inp_credentials.DataCount > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input CR (Credentials) does not support multiple input items, the first value will be used.");
        }
        IGH_Goo goo = inp_credentials.get_FirstItem(true);
        if (goo == null)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ShapeWays credentials must be specified for input CR.");
        }
        else if (!goo.CastTo<ElviDexShapeWaysCredentials>(out credentials))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ShapeWays credentials must be specified for input CR.");
        }

      }
      if (credentials == null)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ShapeWays credentials must be specified for input CR.");
      }

      GH_Structure<GH_String> inp_description;
      if (DA.GetDataTree(_idx_inp_description, out inp_description) && inp_description.DataCount > 1)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input D (Model description) does not support multiple input items, the first value will be used.");
      }

      GH_Structure<GH_String> inp_name;
      if (DA.GetDataTree(_idx_inp_name, out inp_name))
      {
        // This error is reported at Error level, unlike the base, which only warns about multiple
        // names.
        if(inp_name.DataCount<1)
        {
      		AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input N (Name) must be set to a string to be displayed on ShapeWays.");
        }
        if (inp_name.DataCount > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input N (Name) does not support multiple input items, the first value will be used.");
        }
        // Only the first item is inspected, because every path breaks. A first item of "" gives an
        // error, while "Ring" or a non-string item gives none.
        foreach(IGH_Goo _name in inp_name.AllData(true))
        {
          GH_String ghstr = _name as GH_String;
          if(ghstr==null || ghstr.Value.Length>0)
          {
            break;
          }
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input N (Name) must be set to a string to be displayed on ShapeWays.");
          break;
        }
      }

      GH_Structure<GH_Integer> inp_materials;
      if (DA.GetDataTree(_idx_inp_materials, out inp_materials))
      {
        if (inp_materials.DataCount<1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input M (Materials) must contain at least one material index.");
          // Returning here skips the price, markup and category checks for this solution.
          return;
        }
        // Materials are validated only when the global material list has been loaded; otherwise
        // any id is accepted.
        if(ElviDexShapeWaysGlobalInfo.materials!=null)
          foreach (IGH_Goo _mat in inp_materials.AllData(true))
          {
            GH_Integer ghint = _mat as GH_Integer;
            if (ghint != null && ElviDexShapeWaysGlobalInfo.materials.IndexOf(ghint.Value) < 0)
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input M (Materials) contains a material id which is not valid: " + ghint.Value.ToString());
            }
          }
      }

      GH_Structure<GH_Number> inp_price;
      if (DA.GetDataTree(_idx_inp_price, out inp_price))
      {
        foreach (IGH_Goo price in inp_price.AllData(true))
        {
          GH_Number num = price as GH_Number;
          // Only negative prices are rejected; zero passes.
          if (num != null && num.Value<0.0)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input $ (Price) contains a negative price value: " + num.Value.ToString());
          }
        }
      }

      GH_Structure<GH_Boolean> inp_bln_price_or_markup;
      if (DA.GetDataTree(_idx_inp_bln_price_or_markups, out inp_bln_price_or_markup) && inp_bln_price_or_markup.DataCount > 1)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input PM (price or markup) does not support multiple input items, the first value will be used.");
      }

      GH_Structure<GH_Integer> inp_categories;
      // Categories are checked only when the global category list is loaded. Tags are never
      // validated.
      if (DA.GetDataTree(_idx_inp_categories, out inp_categories) && ElviDexShapeWaysGlobalInfo.categories!=null)
      {
        foreach (IGH_Goo cat in inp_categories.AllData(true))
        {
          GH_Integer cati = cat as GH_Integer;
          if (cati != null && ElviDexShapeWaysGlobalInfo.categories.IndexOf(cati.Value) < 0)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input C (Category) contains category id which is not valid: " + cati.Value.ToString());
          }
        }
      }
    }

    public override Guid ComponentGuid => new Guid("{D1754F05-DDF9-4E4E-9FBD-C09F068AD8A1}");

    protected override System.Drawing.Bitmap Icon => Properties.Resources.sd_export_shapeways_24x24;

  }
}
