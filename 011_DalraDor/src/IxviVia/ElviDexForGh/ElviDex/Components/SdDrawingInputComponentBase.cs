using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Public.Model;

namespace DalraDor
{
    /// <summary>
    /// Base class for all input components that are used to provide freehand drawing as an input for a parameter in ElviDex.
    /// </summary>
    public abstract class SdDrawingInputComponentBase<Tvalue> : SdJsonInputComponentBase<Tvalue> where Tvalue : class, ISdJsonInputValue
    {
        #region Constructor
        /// <summary>
        /// Constructor. Initializes all required parameters.
        /// </summary>
        /// <param name="name">Name of the component (will appear as title)</param>
        /// <param name="nickname">Nickname of the component (will appear as button name)</param>
        /// <param name="description">Descripttion of the component (will apear as button's tooltip)</param>
        public SdDrawingInputComponentBase(string name,
            string nickname,
            string description)
          : base(name, nickname, description)
        {
        }
        #endregion

        /// <summary>
        /// Flattens every branch into one list in tree order, dropping empty strings; an empty
        /// structure yields an empty list.
        /// </summary>
        protected List<string> StructToList(GH_Structure<GH_String> structure)
        {
            // Passing true to AllData skips null items, so only non-null goo reaches the cast.
            return structure.AllData(true).Select(g =>
            {
                // The cast result is not checked; any null or empty string it yields is removed by
                // the filter below.
                g.CastTo<string>(out var str);
                return str;
            })
            .Where(s => !string.IsNullOrEmpty(s))
            .ToList();
        }

        #region Override methods
        /// <summary>
        /// See <see cref="ISdGhParameter.Type"/>
        /// </summary>
        public override SdJsonInputTypeEnum Type => SdJsonInputTypeEnum.Drawing;
        /// <summary>
        /// Places the component in the third section of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        #endregion
    }
}
