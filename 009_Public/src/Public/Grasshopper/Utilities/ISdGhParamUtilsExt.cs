using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.Public.Grasshopper.Utilities
{
    /// <summary>
    /// Utility methods requiring ElviDex GeometryBackend SDK
    /// </summary>
    public interface ISdGhParamUtilsExt: ISdGhParamUtils
    {

        IGH_Param CreateGhParameter(GeometryBackendParameterDto param, bool useSpecial);

        IGH_Param CreateGhParameter(GeometryBackendOutputChunkDto chunk);

        IGH_Param CreateGhParameter(OutputChunkTypehintEnum typeHint);

        GH_Structure<T> GetInputDataAsStructure<T>(
            IGH_DataAccess DA,
            int idx,
            GH_ParamAccess access)
            where T : IGH_Goo;

        IGH_Structure GetInputDataAsStructure(
            IGH_DataAccess DA,
            int idx,
            IGH_Param param);
        
        /// <summary>
        /// Converts a parameter string value to a Grasshopper Goo object based on the value type
        /// </summary>
        /// <param name="type">the parameter type</param>
        /// <param name="value">the parameter string value</param>
        /// <returns>the respective Goo object</returns>
        System.Collections.Generic.IEnumerable<IGH_Goo> ConvertParameterStringValueToGoo(ParameterTypeEnum type, string value);
    }
}
