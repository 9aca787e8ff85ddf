/*
 * Configures the shared export component for ShapeWays: only meshes are accepted, the export
 * format is stl, and inputs for description, materials, prices, the price-or-markup flag, tags,
 * categories and credentials are registered after the base inputs. SolveInstance runs the
 * inherited solve first and then only validates. Each check reads a tree and posts warnings or
 * errors, and no value read here is stored or passed on. Material and category ids are checked
 * against lists held in ElviDexShapeWaysGlobalInfo, but only when those lists are set.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using Grasshopper.Kernel.Data;
using Rhino.DocObjects;
using ElviDex.Public.Misc;

namespace DalraDor
{
    public class ElviDexExportComponentShapeWays : ElviDexExportComponentBase
    {
        public ElviDexExportComponentShapeWays()
            : base
            (
                "ElviDexExportShapeWays",
                "SDExportShapeWays",
                "Use this component to define an export to your ShapeWays account.\n\nBy using this component you confirm that (1) you have the rights to, or authorization to use the model, and (2) you accept the terms and conditions of ShapeWays.\n\nSupply your model to this component in millimeter.\n\nYour model will be made available for sale, kept private, and not downloadable.\n\nThe nickname of this component will be shown in the export button of the viewer, please change it according to your liking.",
                new List<String> { "stl" }
            )
        {
            // Inherited field set in the constructor, before any solve runs, that limits accepted
            // object types to meshes.
            allowed_objecty_types = ObjectType.Mesh;
            // The three leading U+200B characters are invisible but are part of the subcategory
            // string, so anything that matches on this name must include them.
            SubCategory = "\u200B\u200B\u200BShapeways";
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override string GeometryParamDescription
        {
            get
            {
                return "The closed mesh to be exported";
            }
        }

        /// <summary>
        /// Each index stays -1 until RegisterInputParams records where the manager placed that
        /// input. SolveInstance reads data through these indices.
        /// </summary>
        int _idx_inp_description = -1;
        int _idx_inp_materials = -1;
        int _idx_inp_price = -1;
        int _idx_inp_bln_price_or_markups = -1;
        int _idx_inp_tags = -1;
        int _idx_inp_categories = -1;
        int _idx_inp_credentials = -1;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);
            // _idx_inp_name comes from the base class, and this line makes that name input
            // required.
            pManager[_idx_inp_name].Optional = false;
            _idx_inp_description = pManager.AddTextParameter("Description", "D", "The description to set for your model on ShapeWays.", GH_ParamAccess.tree);
            pManager[_idx_inp_description].Optional = true;
            // Materials and credentials are never marked optional, so unlike the inputs around
            // them they keep the manager's default setting.
            _idx_inp_materials = pManager.AddIntegerParameter("Materials", "M", "The material ids to allow for your model. The first material in this list will be the default.", GH_ParamAccess.tree);
            _idx_inp_price = pManager.AddNumberParameter("Price", "$", "The prices to set for your model per material.", GH_ParamAccess.tree);
            pManager[_idx_inp_price].Optional = true;
            // Defaults to true, meaning prices. An unconnected PM input still yields this one
            // value.
            _idx_inp_bln_price_or_markups = pManager.AddBooleanParameter("PriceOrMarkup", "PM", "True (default) for price, false for markup.", GH_ParamAccess.tree, true);
            pManager[_idx_inp_bln_price_or_markups].Optional = true;
            _idx_inp_tags = pManager.AddTextParameter("Tags", "T", "The tags to set for your model.", GH_ParamAccess.tree);
            pManager[_idx_inp_tags].Optional = true;
            _idx_inp_categories = pManager.AddIntegerParameter("Categories", "C", "The category ids to set for your model.", GH_ParamAccess.tree);
            pManager[_idx_inp_categories].Optional = true;
            _idx_inp_credentials = pManager.AddGenericParameter("ShapeWays credentials", "CR", "Connect the output of a ElviDexShapeWaysCredentials component.", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The inherited solve runs before any ShapeWays check, so its messages come first and
            // the early return below cannot skip it.
            base.SolveInstance(DA);

            ElviDexShapeWaysCredentials credentials = null;

            GH_Structure<IGH_Goo> cred_wrapped;
            if (DA.GetDataTree(_idx_inp_credentials, out cred_wrapped))
            {
                if (cred_wrapped.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input CR (Credentials) does not support multiple input items, the first value will be used.");
                // get_FirstItem(true) skips null entries, so a null here means the tree held no
                // usable item at all.
                IGH_Goo cred = cred_wrapped.get_FirstItem(true);
                if (cred == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ShapeWays credentials must be specified for input CR.");
                else if (!cred.CastTo(out credentials))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ShapeWays credentials must be specified for input CR.");
            }
            // Reached both when the tree could not be read and when the first item was null or
            // failed to cast, so a missing CR always ends with an error.
            if (credentials == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ShapeWays credentials must be specified for input CR.");
            }

            GH_Structure<GH_String> description_wrapped;
            if (DA.GetDataTree(_idx_inp_description, out description_wrapped))
            {
                if (description_wrapped.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input D (Model description) does not support multiple input items, the first value will be used.");
            }

            GH_Structure<GH_String> name_wrapped;
            if (DA.GetDataTree(_idx_inp_name, out name_wrapped))
            {
                // An empty tree and a tree with more than one name both post error messages.
                if (name_wrapped.DataCount < 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input N (Name) must be set to a string to be displayed on ShapeWays.");
                if (name_wrapped.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input N (Name) does not support multiple input items, the first value will be used.");
                // Every path through the loop body ends in break, so only the first non-null item
                // is examined. A single GH_String "" has length 0 and posts the error, while a
                // non-string item leaves the loop with no message.
                foreach (IGH_Goo name in name_wrapped.AllData(true))
                {
                    GH_String name_stripped = name as GH_String;
                    if (name_stripped == null || name_stripped.Value.Length > 0)
                        break;
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input N (Name) must be set to a string to be displayed on ShapeWays.");
                    break;
                }
            }

            GH_Structure<GH_Integer> materials_wrapped;
            if (DA.GetDataTree(_idx_inp_materials, out materials_wrapped))
            {
                // This return is the only early exit in the method. With no material ids, the
                // price, price-or-markup and category checks below are skipped.
                if (materials_wrapped.DataCount < 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input M (Materials) must contain at least one material index.");
                    return;
                }
                // When no global material list has been loaded, the ids go unchecked. Otherwise
                // each id missing from the list gets its own error: ids 5 and 999 with only 5
                // listed post one error naming 999.
                if (ElviDexShapeWaysGlobalInfo.materials != null)
                {
                    foreach (IGH_Goo material in materials_wrapped.AllData(true))
                    {
                        GH_Integer material_stripped = material as GH_Integer;
                        if (material_stripped != null && ElviDexShapeWaysGlobalInfo.materials.IndexOf(material_stripped.Value) < 0)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input M (Materials) contains a material id which is not valid: " + material_stripped.Value);
                        }
                    }
                }
            }

            GH_Structure<GH_Number> prices_wrapped;
            if (DA.GetDataTree(_idx_inp_price, out prices_wrapped))
            {
                foreach (IGH_Goo price in prices_wrapped.AllData(true))
                {
                    GH_Number price_stripped = price as GH_Number;
                    // Only strictly negative values fail, so a price of 0 is accepted while -1.5
                    // posts an error naming -1.5.
                    if (price_stripped != null && price_stripped.Value < 0)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input $ (Price) contains a negative price value: " + price_stripped.Value);
                    }
                }
            }

            GH_Structure<GH_Boolean> priceormarksups_wrapped;
            if (DA.GetDataTree(_idx_inp_bln_price_or_markups, out priceormarksups_wrapped))
            {
                // More than one flag is reported at error level, while the description input only
                // warns on the same condition.
                if (priceormarksups_wrapped.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input PM (price or markup) does not support multiple input items, the first value will be used.");
            }

            GH_Structure<GH_Integer> category_wrapped;
            if (DA.GetDataTree(_idx_inp_categories, out category_wrapped))
            {
                // Categories are optional, so an empty tree posts nothing. Ids are checked against
                // the global category list only when that list is set, with one error per unknown
                // id.
                if (ElviDexShapeWaysGlobalInfo.categories != null)
                {
                    foreach (IGH_Goo category in category_wrapped.AllData(true))
                    {
                        GH_Integer category_stripped = category as GH_Integer;
                        if (category_stripped != null && ElviDexShapeWaysGlobalInfo.categories.IndexOf(category_stripped.Value) < 0)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input C (Category) contains category id which is not valid: " + category_stripped.Value);
                        }
                    }
                }
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{D1754F05-DDF9-4E4E-9FBD-C09F068AD8A1}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.sd_export_shapeways_24x24;
            }
        }
    }
}
