using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Castle.Windsor.Installer;
using ElviDex.Public.Container;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ElviDex.Common.Container
{
    /// <summary>
    /// Starts the container of a plug-in: loads the named assemblies that exist, runs their Castle installers,
    /// registers by convention what no installer registers, applies the IIocConfiguration classes and lets the
    /// services resolve their late dependencies.
    /// </summary>
    public static class Initializer
    {
        /// <param name="assembly">The plug-in's own assembly; the named assemblies are looked for beside it.</param>
        /// <param name="assemblyNames">Names of the assemblies to load; a name with no assembly is skipped.</param>
        /// <param name="assemblyDirectory">Where to look for the assemblies instead of the plug-in's folder (null: its folder).</param>
        /// <param name="nativeLibraryName">A native library to load first from that folder (or below it), e.g. librhino3dm_native.</param>
        /// <param name="nativeLibraryIsOptional">If true, a native library that can't be found or loaded is skipped.</param>
        public static IIocContainer InitializeContainer(
            Assembly assembly,
            IEnumerable<string> assemblyNames,
            string assemblyDirectory = null,
            string nativeLibraryName = null,
            bool nativeLibraryIsOptional = false)
        {
            var directory = assemblyDirectory ?? Path.GetDirectoryName(assembly.Location);
            if (nativeLibraryName != null)
            {
                LoadNativeLibrary(directory, nativeLibraryName, nativeLibraryIsOptional);
            }

            var assemblies = new List<Assembly> { assembly };
            foreach (var name in assemblyNames ?? Enumerable.Empty<string>())
            {
                var loaded = LoadAssembly(directory, name);
                if (loaded != null && !assemblies.Contains(loaded))
                {
                    assemblies.Add(loaded);
                }
            }

            var windsor = new WindsorContainer();
            windsor.AddFacility<TypedFactoryFacility>();
            var container = new IocContainerSingleton(windsor);
            windsor.Register(Component.For<IIocContainer>().Instance(container));

            foreach (var a in assemblies)
            {
                windsor.Install(FromAssembly.Instance(a));
            }
            var types = assemblies.SelectMany(ExportedTypes).ToList();
            RegisterByConvention(windsor, types);

            foreach (var configurationType in types
                .Where(t => typeof(IIocConfiguration).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
            {
                ((IIocConfiguration)Activator.CreateInstance(configurationType)).Configure(container);
            }

            var lateResolving = windsor.Kernel.GetAssignableHandlers(typeof(object))
                .Where(h => typeof(INeedsLateDependencyResolving).IsAssignableFrom(h.ComponentModel.Implementation))
                .Select(h => (INeedsLateDependencyResolving)windsor.Kernel.Resolve(h.ComponentModel.Name, h.ComponentModel.Services.First()))
                .ToList();
            foreach (var service in lateResolving)
            {
                service.ResolveLateDependencies(container);
            }

            return container;
        }

        private static Assembly LoadAssembly(string directory, string name)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            if (loaded != null)
            {
                return loaded;
            }
            var path = Path.Combine(directory, name + ".dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }

        private static IEnumerable<Type> ExportedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null && t.IsPublic);
            }
        }

        /// <summary>
        /// Registers, as the installers do, the public classes no installer registered with their default interfaces
        /// (*Singleton and *Factory classes as singletons, the others transient) and the *TypedFactory interfaces as
        /// typed factories.
        /// </summary>
        private static void RegisterByConvention(IWindsorContainer windsor, IEnumerable<Type> types)
        {
            var handlers = windsor.Kernel.GetAssignableHandlers(typeof(object));
            var registered = new HashSet<Type>(handlers.Select(h => h.ComponentModel.Implementation));
            var registeredServices = new HashSet<Type>(handlers.SelectMany(h => h.ComponentModel.Services));

            foreach (var type in types)
            {
                if (type.IsInterface && type.Name.EndsWith("TypedFactory") && !registeredServices.Contains(type))
                {
                    windsor.Register(Component.For(type).AsFactory().LifestyleSingleton());
                }
                else if (type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && !registered.Contains(type)
                    && DefaultInterfaces(type).Any())
                {
                    var registration = Component.For(DefaultInterfaces(type)).ImplementedBy(type);
                    windsor.Register(type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory")
                        ? registration.LifestyleSingleton()
                        : registration.LifestyleTransient());
                }
            }
        }

        /// <summary>
        /// The interfaces whose name, without its leading I, is part of the class name (Windsor's default interfaces).
        /// </summary>
        private static IEnumerable<Type> DefaultInterfaces(Type type)
        {
            return type.GetInterfaces().Where(i =>
            {
                var name = i.Name.Length > 1 && i.Name[0] == 'I' && char.IsUpper(i.Name[1]) ? i.Name.Substring(1) : i.Name;
                return type.Name.Contains(name);
            });
        }

        private static void LoadNativeLibrary(string directory, string name, bool optional)
        {
            var windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            var extension = windows ? ".dll" : Environment.OSVersion.Platform == PlatformID.MacOSX ? ".dylib" : ".so";
            var path = Directory.Exists(directory)
                ? Directory.EnumerateFiles(directory, name + extension, SearchOption.AllDirectories)
                    .OrderBy(p => p.Contains(Environment.Is64BitProcess ? "64" : "86") ? 0 : 1)
                    .FirstOrDefault()
                : null;
            var handle = IntPtr.Zero;
            try
            {
                handle = path == null ? IntPtr.Zero : windows ? LoadLibrary(path) : dlopen(path, RTLD_NOW | RTLD_GLOBAL);
            }
            catch (Exception e) when (optional && (e is DllNotFoundException || e is EntryPointNotFoundException))
            {
            }
            if (handle == IntPtr.Zero && !optional)
            {
                throw new DllNotFoundException($"The native library {name} could not be loaded from {directory}");
            }
        }

        private const int RTLD_NOW = 2;
        private const int RTLD_GLOBAL = 0x100;

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string path, int flags);
    }
}
