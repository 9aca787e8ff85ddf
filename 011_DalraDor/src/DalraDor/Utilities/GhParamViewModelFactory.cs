using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Editor;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.SdDtf.CustomTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDexParams.ViewModels;
using SdRhCommon3dmLib;
using ElviDex.Public.Grasshopper.Util;
using ElviDex.Public.Interfaces.Grasshopper;
using ElviDex.Public.Interfaces.Grasshopper.Menu.Util;

namespace DalraDor.Utilities
{
    /// <summary>
    /// This class provides all necessary methods to create parameter view models from the ElviDex View Model library,
    /// based on Grasshopper parameters.
    /// </summary>
    public partial class GhParamViewModelFactory : IGhParamViewModelFactory
    {
        /// <summary>
        /// An instance of a factory that is able to produce parameter view models
        /// </summary>
        public IParamViewModelTypedFactory ParamViewModelTypedFactory { private get; set; }
        /// <summary>
        /// Implementation of <see cref="ISdTfCustomTypeFactory"/> that is used to serialize custom types.
        /// </summary>
        public ISdTfCustomTypeFactory SdTfCustomTypeFactory { private get; set; }

        /// <summary>
        /// Converter persisting parameters in the <c>RhinoCommon</c> and <c>rhino3dm</c> library
        /// </summary>
        public IRhCommon3dmConverter RhCommon3dmConverter { private get; set; }

        /// <summary>
        /// Requesting File path creation from <see cref="IFilesystemUtils"/>.
        /// </summary>
        public ElviDex.OS.IFilesystemUtils FilesystemUtils { private get; set; }

        private List<object> ExtractGeometry<T>(IGH_StructureEnumerator data)
        {
            List<object> transformedData = new List<object>();
            if (data == null) return transformedData;
            var goos = data.ToList();

            if (goos != null)
                foreach (var obj in goos)
                {
                    T res = default;
                    if (obj.CastTo<T>(out res))
                    {
                        transformedData.Add(RhCommon3dmConverter.ConvertObjectToR3dm(res));
                    }
                }
            return transformedData;
        }

        private List<BitmapValue> ToBitmapValues(IGH_Param param)
        {
            List<BitmapValue> bitmapList = new List<BitmapValue>();

            if (param is GrasshopperBitmapParam)
            {
                param.CollectData();
                var data = param.VolatileData;

                foreach (var path in data.Paths)
                {
                    foreach (var branch in data.get_Branch(path))
                    {
                        var bitmapValue = new BitmapValue(((GrasshopperBitmapGoo)branch).Value, path.ToString(), FilesystemUtils);
                        bitmapList.Add(bitmapValue);
                    }
                }
            }
            return bitmapList;
        }
    }
}
