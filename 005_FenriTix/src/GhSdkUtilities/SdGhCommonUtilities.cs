/*
 * Provides a factory for compound undo recorders, plus helpers that read values from Grasshopper
 * parameters and find component inputs by name. The readers walk a parameter's data tree in
 * enumeration order and stop at the first match. Some test the stored goo's type directly, while
 * others use CastTo so that wrapped values can convert, for example a number goo to double.
 * Overloads taking fallBackToPersistentData read a persistent parameter's stored data only when
 * its volatile data is empty. The OrDefault variants wrap the bool-returning readers with a
 * default supplied by the caller.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using System.Linq;


namespace ElviDex.Public.Grasshopper.Utilities
{
    public class SdGhUndoActionFactory : ISdGhUndoActionFactory
    {
        public ISdCompoundUndoActionRecorder CreateCompoundUndoActionRecorder(string name, GH_Document doc)
        {
            return new SdCompoundUndoActionRecorder(name, doc);
        }
    }

    public class GhAccessorsSingleton : IGhAccessors
    {
        /// <summary>
        /// Matches by runtime type test only, with no conversion: the goo wrapper itself must be a
        /// T, so items that are not a T are skipped and null is returned when none match.
        /// </summary>
        public T? GetFirstParameterValue<T>(IGH_Param param) where T : class {
            if (param.VolatileData.DataCount <= 0) return default;
            foreach (var goo in param.VolatileData.AllData(true)) {
                if (goo is T val) {
                    return val;
                }
            }
            return default;
        }

        /// <summary>
        /// Volatile data takes precedence even when the flag is set. TParam decides which
        /// persistent parameter type qualifies for the fallback. Example: volatile data is empty,
        /// the flag is true, and the param is a GH_PersistentParam&lt;GH_Number&gt; with TParam
        /// GH_Number, so its persistent items are searched. Any other param type gets no fallback
        /// and yields null.
        /// </summary>
        public TValue? GetFirstParameterValue<TParam, TValue>(IGH_Param param, bool fallBackToPersistentData) 
            where TParam : class, IGH_Goo where TValue : class
        {
            IGH_StructureEnumerator? structEnum = null;
            if (param.VolatileData.DataCount > 0)
            {
                structEnum = param.VolatileData.AllData(true);
            }else if (fallBackToPersistentData && param is GH_PersistentParam<TParam> persistentParam)
            {
                structEnum = persistentParam.PersistentData.AllData(true);
            }
            if (structEnum == null) return default;
            foreach (var goo in structEnum) {
                if (goo is TValue val) {
                    return val;
                }
            }
            return default;
        }

        public bool GetFirstParameterValueOfType<T>(IGH_Param param, out T value) {
            // value is reset first, so a caller sees default when the parameter has no data.
            value = default(T);
            if (param.VolatileData.DataCount <= 0) return false;
            foreach (var goo in param.VolatileData.AllData(true)) {
                // The first item whose CastTo succeeds wins, and items that fail to cast are
                // skipped rather than ending the search.
                if (goo.CastTo<T>(out value)) {
                    return true;
                }
            }
            return false;
        }

        public bool GetFirstParameterValueOfType<TParam, TValue>(IGH_Param param, out TValue? value, bool fallBackToPersistentData) 
            where TParam : class, IGH_Goo
        {
            value = default;
            IGH_StructureEnumerator? structEnum = null;
            if (param.VolatileData.DataCount > 0) {
                structEnum = param.VolatileData.AllData(true);
            }
            else if (fallBackToPersistentData && param is GH_PersistentParam<TParam> persistentParam) {
                structEnum = persistentParam.PersistentData.AllData(true);
            }
            if (structEnum == null) return false;
            foreach (var goo in structEnum) {
                if (goo.CastTo<TValue>(out value)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns defVal both when the parameter has no data and when no item casts to T.
        /// </summary>
        public T GetFirstParameterValueOfTypeOrDefault<T>(IGH_Param param, T defVal) {
            if (GetFirstParameterValueOfType<T>(param, out var val)) {
                return val;
            }
            return defVal;
        }

        public TValue GetFirstParameterValueOfTypeOrDefault<TParam, TValue>(IGH_Param param, TValue defVal, bool fallBackToPersistentData)
            where TParam : class, IGH_Goo
        {
            // Passes the fallback flag through unchanged, so persistent data is consulted under
            // the same rules as the wrapped overload.
            if (GetFirstParameterValueOfType<TParam, TValue>(param, out var val, fallBackToPersistentData)) {
                return val;
            }
            return defVal;
        }

        /// <summary>
        /// Returns an empty list, never null, when there is no data. Items that fail to cast are
        /// dropped, so the result can be shorter than DataCount.
        /// </summary>
        public IEnumerable<T> GetAllParameterValuesOfType<T>(IGH_Param param) {
            var resultList = new List<T>();
            if (param.VolatileData.DataCount <= 0) {
                return resultList;
            }

            foreach (var goo in param.VolatileData.AllData(true)) {
                if (goo.CastTo<T>(out var result)) {
                    resultList.Add(result);
                }
            }

            return resultList;
        }

        public IGH_Param? GetGeometryParameter(IGH_Component comp) {
            return GetParameter(comp, "Geometry");
        }

        public IGH_Param? GetMaterialParameter(IGH_Component comp) {
            return GetParameter(comp, "Material");
        }

        /// <summary>
        /// Searches inputs only, comparing Name with case-sensitive ordinal equality. The first
        /// match wins, and null is returned when nothing matches.
        /// </summary>
        public IGH_Param? GetParameter(IGH_Component comp, string name) {
            return comp.Params.Input.Where(p => p.Name == name).DefaultIfEmpty(null).First();
        }
    }
}
