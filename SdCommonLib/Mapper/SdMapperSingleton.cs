using Castle.MicroKernel;
using Castle.Windsor;
using ElviDex.Common.Container;
using System.Collections;
using System.Reflection;

namespace ElviDex.Common.Mapper
{
    /// <summary>
    /// Maps with the mappings of every ISdMapperConfiguration the container can make (one whose services are not
    /// among the plug-in's assemblies is left out); a mapping from a source type also takes its subtypes; an object
    /// mapped to its own type, which no configuration covers, is copied.
    /// </summary>
    public class SdMapperSingleton : ISdMapper
    {
        private static readonly MethodInfo MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly IIocContainer container;
        private Dictionary<Tuple<Type, Type>, Func<object, object>> mappers;

        public SdMapperSingleton(IIocContainer container)
        {
            this.container = container;
        }

        private Dictionary<Tuple<Type, Type>, Func<object, object>> Mappers
        {
            get
            {
                if (mappers == null)
                {
                    var all = new Dictionary<Tuple<Type, Type>, Func<object, object>>();
                    var kernel = ((IWindsorContainer)container.GetContainer()).Kernel;
                    foreach (var handler in kernel.GetHandlers(typeof(ISdMapperConfiguration)).Where(h => h.CurrentState == HandlerState.Valid))
                        foreach (var mapper in ((ISdMapperConfiguration)kernel.Resolve(handler.ComponentModel.Name, typeof(ISdMapperConfiguration))).GetMappers())
                            all[mapper.Key] = mapper.Value;
                    mappers = all;
                }
                return mappers;
            }
        }

        public T Map<T>(object source)
        {
            if (source == null)
                return default;
            for (var type = source.GetType(); type != null; type = type.BaseType)
                if (Mappers.TryGetValue(Tuple.Create(type, typeof(T)), out var map))
                    return (T)map(source);
            if (source is T)
                return (T)MemberwiseClone.Invoke(source, null);
            throw new InvalidOperationException($"No mapping from {source.GetType().FullName} to {typeof(T).FullName}.");
        }

        public IEnumerable<T> Map<T>(IEnumerable sources)
        {
            return sources.Cast<object>().Select(Map<T>).ToList();
        }
    }
}
