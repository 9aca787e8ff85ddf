using Grasshopper.Kernel;

namespace ElviDex.Public.Grasshopper.Utilities
{
    public interface ISdGhParamUtils
    {
        /// <summary>
        /// method to create a grasshopper param from a STypeHint (as recorded in ElviDex exploration json documents)
        /// using the typehint, attempt to find the correct goo class
        /// </summary>
        /// <param name="typeHint">STypeHint</param>
        IGH_Param CreateGhParameter(string typeHint);

        /// <summary>
        /// Determines if the param is compatible with typehint
        /// </summary>
        bool IsTypeCompatibleWithTypeHint(IGH_Param param, string typeHint);

        /// <summary>
        /// Generates type hint from ssd defined type hints and parameters
        /// </summary>
        bool TryGetSTypeName(IGH_Param param, out string sTypeName);
    }
}
