/*
 * Contract for applying a set of input parameter values, optionally appending messages to a log
 * the caller supplies.
 */
using System.Collections.Generic;

namespace DalraDor.Service
{ 
    public interface IGHInputParametersService
    {
        void SetParameters(IEnumerable<GHInputParameterValueDto> parameters, List<GHInputParameterMessageLog> messageLog = null);
    }
}
