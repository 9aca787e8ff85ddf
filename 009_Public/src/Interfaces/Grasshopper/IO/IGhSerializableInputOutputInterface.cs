using System.Collections.Generic;
using Grasshopper.Kernel;
using ElviDex.Public.Model;

namespace ElviDex.Public.Interfaces.Grasshopper.IO
{
    /// <summary>
    /// Used to manage association between grasshopper specific IGH_Param and SD specific ISdParameterRepresentation. 
    /// </summary>
    public interface IGhSerializableInputOutputInterface
    {
        List<ISdParameterRepresentation> GetSdParameters();
        bool HasLocalParamRecord(IGH_Param local);
        bool HasSourceParamRecord(IGH_Param source);
        bool HasOtherSourceParamRecordWithSameName(IGH_Param source);
    }
}
