using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Parameters;
using DalraDor.Components;

namespace DalraDor.Export.Option
{
    /// <summary>
    /// Base class of the export option components: each outputs one export options object (an ExportOptionsParam),
    /// and its text inputs with a fixed set of choices get value lists when the component is placed.
    /// </summary>
    public abstract class ElviDexExportOptionsBase : ValueListBaseComponent
    {
        /// <summary>
        /// Index of the output holding the export options.
        /// </summary>
        protected int _idxOutpOption;

        /// <param name="name">Name of the component.</param>
        /// <param name="nickname">Nickname of the component.</param>
        /// <param name="description">Description of the component.</param>
        public ElviDexExportOptionsBase(string name, string nickname, string description)
            : base(name, nickname, description, "ElviDex", SubCategoryNames.OUTPUTS)
        {
        }

        /// <summary>
        /// The names of an enum's members, for a value list.
        /// </summary>
        public static List<string> ConvertEnumToList<TEnum>() where TEnum : struct, Enum
        {
            return new List<string>(Enum.GetNames(typeof(TEnum)));
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idxOutpOption = pManager.AddParameter(new ExportOptionsParam(), "Export Options", "O", "The export options.", GH_ParamAccess.item);
        }
    }
}
