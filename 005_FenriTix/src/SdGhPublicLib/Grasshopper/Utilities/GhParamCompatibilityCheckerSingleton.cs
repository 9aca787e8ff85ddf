/*
 * Decides whether two Grasshopper parameters can be wired together and whether a component type
 * offers a parameter matching a given one. AreParamsCompatible checks in order: equal data type,
 * equal parameter class, a CastTo probe on the goo types in either direction, then the non-goo
 * generic arguments found along each parameter class's hierarchy, compared for equality,
 * assignability or a shared generic base definition. The reflection-heavy steps memoize their
 * results in three dictionaries that live as long as the instance.
 */
using System;
using System.Collections.Generic; 
using System.Linq;
using System.Reflection;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;

namespace ElviDex.Public.Grasshopper.Utilities
{
    public class GhParamCompatibilityCheckerSingleton : IGhParamCompatibilityChecker
    {
        /// <summary>
        /// Maps a parameter class to the non-goo generic arguments found along its inheritance
        /// chain.
        /// </summary>
        readonly Dictionary<Type, Type[]> _underlyingDataTypesCache = new();
        /// <summary>
        /// Maps a type to the generic type definitions among its base classes.
        /// </summary>
        readonly Dictionary<Type, HashSet<Type>> _genericBasesCache = new();
        /// <summary>
        /// Keyed by (source goo type, target goo type); order matters, so each direction is cached
        /// separately.
        /// </summary>
        readonly Dictionary<Tuple<Type, Type>, bool> _gooCastCache = new();

        public GhParamCompatibilityCheckerSingleton(IGhComponentDiscovery ghComponentDiscovery)
        {
            GhComponentDiscovery = ghComponentDiscovery;
        }

        private IGhComponentDiscovery GhComponentDiscovery { get; set; }

        public bool HasCompatibleParameter(Type componentType, IGH_Param param, GH_ParamKind kind,
            Func<IGH_Component, IGH_Param, bool> customCompatibilityCheck = null)
        {
            // A throwaway instance is created only to inspect its parameters; it is never added to
            // a document.
            var ghComponentInstance = GhComponentDiscovery.CreateComponentInstance(componentType);
            if (ghComponentInstance == null)
                return false;
            // The partner sits on the other side: an input param is matched against the
            // component's outputs, an output param against its inputs.
            var params_ = kind == GH_ParamKind.input ? ghComponentInstance.Params.Output : ghComponentInstance.Params.Input;
            var anyIsCompatible = params_.Any(p => AreParamsCompatible(p, param));
            if (anyIsCompatible)
                return true;
            if (customCompatibilityCheck == null)
                return false;
            // If none compatible, check custom compat check.
            return customCompatibilityCheck(ghComponentInstance, param);
        }


        public bool AreParamsCompatible(IGH_Param p1, IGH_Param p2)
        {
            if (p1.Type == p2.Type) return true;
            if (p1.GetType() == p2.GetType()) return true;
        
            // Tried in both directions, so a cast possible either way counts as compatible.
            if (CanGooCastTo(p1.Type, p2.Type) || CanGooCastTo(p2.Type, p1.Type))
                return true;

            // Uses the parameter classes, not their data types; a class deriving from Base<Foo,
            // GH_Bar> contributes only Foo, since goo arguments are filtered out.
            var types1 = GetUnderlyingDataTypes(p1.GetType());
            var types2 = GetUnderlyingDataTypes(p2.GetType());

            foreach (var t1 in types1)
            {
                foreach (var t2 in types2)
                {
                    if (t1 == t2) return true;
                    if (HaveCommonBase(t1, t2)) return true;
                }
            }

            return false;
        }

        private bool CanGooCastTo(Type sourceGooType, Type targetGooType)
        {
            // Null, non-goo or abstract sources return false without being cached.
            if (sourceGooType == null || targetGooType == null || !typeof(IGH_Goo).IsAssignableFrom(sourceGooType) || sourceGooType.IsAbstract)
                return false;

            var cacheKey = Tuple.Create(sourceGooType, targetGooType);
            if (_gooCastCache.TryGetValue(cacheKey, out var cached))
                return cached;

            bool canCast = false;
            try
            {
                // Needs a public parameterless constructor; otherwise the exception is caught and
                // the pair is cached as false.
                if (Activator.CreateInstance(sourceGooType) is IGH_Goo sourceInstance)
                {
                    // An overloaded CastTo makes GetMethod throw, which also lands in the catch as
                    // false.
                    var castMethod = sourceGooType.GetMethod("CastTo", BindingFlags.Public | BindingFlags.Instance)?.MakeGenericMethod(targetGooType);
                    if (castMethod != null)
                    {
                        // Called on a default instance with one null argument, so the answer
                        // reflects what a default value reports, not any real data.
                        canCast = (bool)castMethod.Invoke(sourceInstance, new object[1]);
                    }
                }
            }
            catch
            {
                canCast = false;
            }

            _gooCastCache[cacheKey] = canCast;
            return canCast;
        }

        private IEnumerable<Type> GetUnderlyingDataTypes(Type type)
        {
            if (_underlyingDataTypesCache.TryGetValue(type, out var cached))
                return cached;

            var bases = new List<Type>();
            var current = type;
            // Starts with the type itself, so its own generic arguments are included as well as
            // those of every base.
            while (current != null && current != typeof(object))
            {
                if (current.IsGenericType)
                {
                    foreach (var arg in current.GetGenericArguments())
                    {
                        if (!typeof(IGH_Goo).IsAssignableFrom(arg))
                        {
                            bases.Add(arg);
                        }
                    }
                }
                current = current.BaseType;
            }

            var result = bases.ToArray();
            _underlyingDataTypesCache[type] = result;
            return result;
        }

        private HashSet<Type> GetGenericBases(Type type)
        {
            if (_genericBasesCache.TryGetValue(type, out var cached))
                return cached;

            var bases = new HashSet<Type>();
            var curr = type.BaseType;
            // Starts at the base type and stops before the class that derives directly from
            // object, so neither the type's own definition nor the topmost class is collected.
            while (curr != null && curr != typeof(object) && curr.BaseType != typeof(object))
            {
                if (curr.IsGenericType)
                    bases.Add(curr.GetGenericTypeDefinition());
                curr = curr.BaseType;
            }

            _genericBasesCache[type] = bases;
            return bases;
        }

        private bool HaveCommonBase(Type t1, Type t2)
        {
            if (t1 == null || t2 == null) return false;
            
            // Plain assignability in either direction, e.g. a class and its subclass, is enough.
            if (t1.IsAssignableFrom(t2) || t2.IsAssignableFrom(t1))
                return true;

            // Only t1's generic bases are cached; t2's chain is walked with the same bounds, so A
            // : G<int> and B : G<string> match through G<>.
            var bases1 = GetGenericBases(t1);
            if (bases1.Count > 0)
            {
                var curr2 = t2.BaseType;
                while (curr2 != null && curr2 != typeof(object) && curr2.BaseType != typeof(object))
                {
                    if (curr2.IsGenericType && bases1.Contains(curr2.GetGenericTypeDefinition()))
                        return true;
                    curr2 = curr2.BaseType;
                }
            }

            return false;
        }
    }
}
