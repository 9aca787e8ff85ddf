using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.Misc;

namespace DalraDor
{
    /// <summary>
    /// Abstract class for input components that provide interactions for users in the viewer (e.g. Gumball input).
    /// </summary>
    /// <typeparam name="Tvalue">The value type of the JSON input.</typeparam>
    public abstract class SdInteractionInputComponent<Tvalue> : SdJsonInputComponentBase<Tvalue>
        where Tvalue : class, ISdJsonInputValue
    {
        public SdInteractionInputComponent(string name, string nickname, string description)
          : base(name, nickname, description)
        {
        }

        /// <summary>
        /// Convert structure of string to list of string and filter out empty strings.
        /// </summary>
        /// <param name="structure"></param>
        /// <returns></returns>
        protected List<string> StructToList(GH_Structure<GH_String> structure)
        {
            return structure.AllData(true).Select(g => { g.CastTo(out string s);  return s; }).Where(s => !string.IsNullOrEmpty(s)).ToList();
        }

        /// <summary>
        /// Convert structure of transforms to list of transforms and filter out empty transforms.
        /// </summary>
        /// <param name="structure"></param>
        /// <returns></returns>
        protected List<Transform> StructToList(GH_Structure<GH_Transform> structure)
        {
            return structure.AllData(true).Where(g => g != null).Select(g => { g.CastTo(out Transform s); return s; }).Where(s => true).ToList();
        }

        /// <summary>
        /// Data type of the component.
        /// </summary>
        public override SdJsonInputTypeEnum Type
        {
            get
            {
                return SdJsonInputTypeEnum.interaction;
            }
        }

        /// <summary>
        /// Exposure of interaction components is set to <see cref="GH_Exposure.hidden"/>.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden;
            }
        }
    }
}
