using Grasshopper.Kernel;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.Utilities
{
    /// <summary>
    /// Finds the components related to a parameter's data type (by the naming convention "type name + Component").
    /// </summary>
    public interface IGhComponentDiscovery
    {
        string GetComponentDisplayName(Type componentType);

        IGH_Component CreateComponentInstance(Type componentType);

        List<KeyValuePair<string, Type>> GetRelatedComponents(IGhComponentSearchQuery query);

        IGhComponentSearchQuery CreateQuery(Type componentType, bool searchBaseTypes);
    }

    /// <summary>
    /// A search for the components related to a data type.
    /// </summary>
    public interface IGhComponentSearchQuery
    {
        Type ParameterDataType { get; }

        bool SearchBaseTypes { get; }
    }
}
