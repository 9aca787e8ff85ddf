/*
 * Attaches a property dictionary to a geometry object. Input O is converted to a Rhino
 * CommonObject through IocContainer.GhCasting, and the ArchivableDictionary carried by P is added
 * to that object's UserDictionary before the object is output. If conversion fails, the output is
 * null and an error is posted. If P is missing or holds something else, the converted object is
 * output unchanged with a warning.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
namespace DalraDor
{
    public class ElviDexSetPropertiesComponent : GH_Component
    {
        public ElviDexSetPropertiesComponent()
            : base
            (
                "ElviDexSetProperties",
                "SDSetProperties",
                "Sets properties of an object, e.g. for defining layer and color of objects to export.",
                "ElviDex",
                "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs"
            )
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object to set properties for", GH_ParamAccess.item);
            pManager.AddGenericParameter("Properties", "P", "Properties to set", GH_ParamAccess.item);
            // Set by position, so this relies on Properties being the second input registered
            // above.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object with properties", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            object gh_object = null;
            DA.GetData(0, ref gh_object);
            Rhino.Runtime.CommonObject rh_object = null;
            if (!IocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject(gh_object, ref rh_object))
            {
                // Output 0 is set to null before returning, so downstream components get an empty
                // result rather than the raw input.
                DA.SetData(0, null);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input object is not supported");
                return;
            }

            object prop = null;
            DA.GetData(1, ref prop);
            // Only a GH_ObjectWrapper is accepted. A dictionary carried in any other goo type
            // falls into the "not provided" warning below.
            Grasshopper.Kernel.Types.GH_ObjectWrapper prop_wrapped = prop as Grasshopper.Kernel.Types.GH_ObjectWrapper;
            if (prop_wrapped == null)
            {
                DA.SetData(0, rh_object);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Properties not provided. Object not modified.");
                return;
            }

            Rhino.Collections.ArchivableDictionary prop_dict = prop_wrapped.Value as Rhino.Collections.ArchivableDictionary;
            if (prop_dict == null)
            {
                DA.SetData(0, rh_object);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Properties not valid. Object not modified.");
                return;
            }

            // Entries are added to the dictionary of the object the cast produced, and that same
            // object is what the output carries.
            rh_object.UserDictionary.AddContentsFrom(prop_dict);

            DA.SetData(0, rh_object);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.sd_set_properties_24x24;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{70995D87-DC4F-4F20-8D86-0AE9A0CCD930}"); }
        }
    }
}
