using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Parameters;

namespace DalraDor
{
    /// <summary>
    /// Base of the components defining a set of attributes: every input given is an attribute named by the input's name
    /// (the reserved keys, e.g. Name, Layer, Color), put together into one ElviDex attributes object.
    /// </summary>
    public abstract class ElviDexAttributeSetComponentBase : GH_Component
    {
        public ElviDexAttributeSetComponentBase(string name, string nickname, string description, string subCategory)
            : base(name, nickname, description, "ElviDex", subCategory)
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        { }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes Object", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var attributes = new Dictionary<string, IGH_Goo>();
            for (int i = 0; i < Params.Input.Count; i++)
            {
                IGH_Goo value = null;
                if (DA.GetData(i, ref value) && value != null)
                    attributes[Params.Input[i].Name] = value;
            }
            DA.SetData(0, new SdObjectAttributesGoo(SdForGhIocContainer.HyperGooUtils.CreateSdGhObjectAttributes(attributes)));
        }
    }
}
