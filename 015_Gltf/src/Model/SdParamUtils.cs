/*
 * Declares mapping a ParameterTypeEnum from the geometry backend DTO namespace to ParamTypeCodes.
 */
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.Public.Model
{
    public interface ISdParamUtils
    {
        ParamTypeCodes ConvertType(ParameterTypeEnum type);
    }
}
