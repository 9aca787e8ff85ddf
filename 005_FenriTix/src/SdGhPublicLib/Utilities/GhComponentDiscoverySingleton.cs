/*
 * Finds Grasshopper component classes that belong to a given data type, and creates or names them,
 * caching every lookup in memory. A query pairs a data type with a flag. GetRelatedComponents
 * scans that type's own assembly once for concrete, non-obsolete IGH_Component classes, then
 * matches by type name plus "Component", and optionally through sibling types that share the same
 * generic base. Display names and instances come from the component server's object proxy when one
 * is registered, with the type name or Activator as fallback. The caches are plain dictionaries
 * that are never emptied.
 */
using Grasshopper;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ElviDex.Public.Grasshopper.Utilities {

  public class GhComponentDiscoverySingleton : IGhComponentDiscovery {
    readonly Dictionary<IGhComponentSearchQuery, List<KeyValuePair<string, Type>>> _cachedRelatedComponents
      = new Dictionary<IGhComponentSearchQuery, List<KeyValuePair<string, Type>>>();
    readonly Dictionary<Assembly, Type[]> _assemblyTypesCache
      = new Dictionary<Assembly, Type[]>();
    readonly Dictionary<Assembly, Dictionary<string, Type>> _assemblyComponentsCache
      = new Dictionary<Assembly, Dictionary<string, Type>>();
    /// <summary>
    /// Null proxies are stored too, so a type missing from the component server is searched for
    /// only once.
    /// </summary>
    readonly Dictionary<Type, IGH_ObjectProxy> _cachedProxies
      = new Dictionary<Type, IGH_ObjectProxy>();

    private IGH_ObjectProxy GetComponentProxy(Type componentType) {
      if (_cachedProxies.TryGetValue(componentType, out IGH_ObjectProxy cachedProxy)) {
        return cachedProxy;
      }

      var proxy = Instances.ComponentServer.ObjectProxies.FirstOrDefault(p => p.Type == componentType);
      _cachedProxies[componentType] = proxy;
      return proxy;
    }

    public string GetComponentDisplayName(Type componentType) {
      var proxy = GetComponentProxy(componentType);
      // Without a proxy, the type name with every "Component" substring removed is used; for
      // example, FooComponent gives Foo.
      return proxy?.Desc.Name ?? componentType.Name.Replace("Component", "");
    }

    /// <summary>
    /// Creates an instance of the specified component type.
    /// </summary>
    public IGH_Component CreateComponentInstance(Type componentType) {
      // The as cast yields null when the created object is not an IGH_Component; the Activator
      // path needs a public parameterless constructor.
      return (GetComponentProxy(componentType)?.CreateInstance() ?? Activator.CreateInstance(componentType)) as IGH_Component;
    }

    /// <inheritdoc />
    public struct ComponentSearchQuery : IGhComponentSearchQuery, IEquatable<IGhComponentSearchQuery> {
      public Type ParameterDataType { get; }
      public bool SearchBaseTypes { get; }

      public ComponentSearchQuery(Type dataType, bool searchBaseTypes = true) {
        if (dataType == null) {
          throw new ArgumentNullException(nameof(dataType));
        }

        ParameterDataType = dataType;
        SearchBaseTypes = searchBaseTypes;
      }

      public bool Equals(IGhComponentSearchQuery other) {
        return ParameterDataType == other.ParameterDataType
          && SearchBaseTypes == other.SearchBaseTypes;
      }

      public override bool Equals(object obj) {
        if (!(obj is IGhComponentSearchQuery other)) {
          return false;
        }

        return Equals(other);
      }

      public override int GetHashCode() {
        // The type hash is multiplied by 397 before the flag's hash is XORed in, so the two flag
        // values for one type give different hashes.
        return ParameterDataType.GetHashCode() * 397
          ^ SearchBaseTypes.GetHashCode();
      }
    }

    public List<KeyValuePair<string, Type>> GetRelatedComponents(IGhComponentSearchQuery query) {
      if (query.ParameterDataType == null) {
        return new List<KeyValuePair<string, Type>>();
      }

      // Empty results are cached too, and the cached list itself is returned, so changes a caller
      // makes to it show up in later calls.
      if (!_cachedRelatedComponents.TryGetValue(query, out var results)) {
        results = new List<KeyValuePair<string, Type>>();
        var assembly = query.ParameterDataType.Assembly;
        if (!_assemblyTypesCache.TryGetValue(assembly, out var types)) {
          types = assembly.GetTypes();
          _assemblyTypesCache[assembly] = types;
        }

        if (!_assemblyComponentsCache.TryGetValue(assembly, out var componentMap)) {
          componentMap = new Dictionary<string, Type>();
          foreach (var type in types) {
            // Types are keyed by simple name, so when one assembly has two components with the
            // same name, only the first one met is kept.
            if (type.IsClass && !type.IsAbstract
              && typeof(IGH_Component).IsAssignableFrom(type)
              && !type.IsDefined(typeof(ObsoleteAttribute), true)
              && !componentMap.ContainsKey(type.Name)) {
              componentMap.Add(type.Name, type);
            }
          }
          _assemblyComponentsCache[assembly] = componentMap;
        }

        // For example, a data type named Foo looks for a class named FooComponent in Foo's
        // assembly.
        var componentTypeName = query.ParameterDataType.Name + "Component";
        if (componentMap.TryGetValue(componentTypeName, out var matchedType)) {
          var proxy = GetComponentProxy(matchedType);
          // Components whose proxy is marked obsolete are left out; components with no proxy are
          // still listed.
          if (proxy == null || !proxy.Obsolete) {
            var dn = GetComponentDisplayName(matchedType);
            results.Add(new KeyValuePair<string, Type>(dn, matchedType));
          }
        } else if (query.SearchBaseTypes
          && query.ParameterDataType.BaseType != null
          && query.ParameterDataType.BaseType.IsGenericType) {
          var genericBaseDef = query.ParameterDataType.BaseType.GetGenericTypeDefinition();
          // Generic bases that derive directly from object are not searched. For Foo : Base<A>,
          // where Base<T> derives from another class, a sibling Bar : Base<B> in the same assembly
          // adds BarComponent if that class exists.
          if (genericBaseDef.BaseType != typeof(object)) {
            var componentFilteredTypes = types.Where(t => t.IsClass && !t.IsAbstract && t != query.ParameterDataType)
                                    .Where(t => t.BaseType != null && t.BaseType.IsGenericType
                                    && t.BaseType.GetGenericTypeDefinition() == genericBaseDef);
            foreach (var t in componentFilteredTypes) {
              var componentTypeNameAlt = t.Name + "Component";
              if (componentMap.TryGetValue(componentTypeNameAlt, out var matchedTypeAlt)) {
                var proxy = GetComponentProxy(matchedTypeAlt);
                if (proxy == null || !proxy.Obsolete) {
                  var dn = GetComponentDisplayName(matchedTypeAlt);
                  results.Add(new KeyValuePair<string, Type>(dn, matchedTypeAlt));
                }
              }
            }
          }
        }

        _cachedRelatedComponents[query] = results;
      }

      return results;
    }

    public IGhComponentSearchQuery CreateQuery(Type componentType, bool searchBaseTypes)
      => new ComponentSearchQuery(componentType, searchBaseTypes);
  }
}
