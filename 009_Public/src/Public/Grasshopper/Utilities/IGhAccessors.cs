using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Utilities
{
    public interface IGhAccessors
    {
        /// <summary>
        /// Gets the single Geometry parameter from the component.
        /// </summary>
        /// <returns>Returns null, or the single geometry parameter</returns>
        IGH_Param GetGeometryParameter(IGH_Component comp);

        /// <summary>
        /// Gets the single Material parameter from the component.
        /// </summary>
        /// <returns>Returns null, or the single material parameter</returns>
        IGH_Param GetMaterialParameter(IGH_Component comp);

        /// <summary>
        /// Gets a parameter with a certain nickname from the given component.
        /// </summary>
        /// <returns>Returns null, or the parameter with the given nickname</returns>
        IGH_Param GetParameter(IGH_Component comp, string name);

        T GetFirstParameterValue<T>(IGH_Param param) where T : class;
        TValue GetFirstParameterValue<TParam, TValue>(IGH_Param param, bool fallBackToPersistentData)
            where TParam : class, IGH_Goo where TValue : class;
        bool GetFirstParameterValueOfType<T>(IGH_Param param, out T value);
        bool GetFirstParameterValueOfType<TParam, TValue>(IGH_Param param, out TValue value, bool fallBackToPersistentData)
            where TParam : class, IGH_Goo;
        T GetFirstParameterValueOfTypeOrDefault<T>(IGH_Param param, T defVal);
        TValue GetFirstParameterValueOfTypeOrDefault<TParam, TValue>(
            IGH_Param param,
            TValue defVal,
            bool fallBackToPersistentData)
            where TParam : class, IGH_Goo;
        IEnumerable<T> GetAllParameterValuesOfType<T>(IGH_Param param);
    }
}
