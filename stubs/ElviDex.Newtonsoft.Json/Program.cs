// Rewrites the Newtonsoft.Json assembly into ElviDex.Newtonsoft.Json: every namespace that starts with
// Newtonsoft.Json is moved under ElviDex.Newtonsoft.Json, the assembly is renamed and its strong name dropped.
using Mono.Cecil;

const string Prefix = "Newtonsoft.Json";
const string NewPrefix = "ElviDex.Newtonsoft.Json";
var source = args[0];
var target = args[1];

var resolver = new DefaultAssemblyResolver();
resolver.AddSearchDirectory(Path.GetDirectoryName(source));
using var assembly = AssemblyDefinition.ReadAssembly(source, new ReaderParameters { AssemblyResolver = resolver });
assembly.Name.Name = NewPrefix;
assembly.Name.PublicKey = Array.Empty<byte>();
assembly.Name.PublicKeyToken = Array.Empty<byte>();
assembly.Name.HasPublicKey = false;
var module = assembly.MainModule;
module.Name = NewPrefix + ".dll";
module.Attributes &= ~ModuleAttributes.StrongNameSigned;

foreach (var type in module.GetTypes())
{
    if (type.Namespace == Prefix || type.Namespace.StartsWith(Prefix + "."))
        type.Namespace = NewPrefix + type.Namespace.Substring(Prefix.Length);
}

// InternalsVisibleTo names the test assemblies of the original by its key: they are not ours.
foreach (var attribute in assembly.CustomAttributes.Where(a => a.AttributeType.Name == "InternalsVisibleToAttribute").ToList())
    assembly.CustomAttributes.Remove(attribute);

foreach (var resource in module.Resources.Where(r => r.Name.StartsWith(Prefix + ".")))
    resource.Name = NewPrefix + resource.Name.Substring(Prefix.Length);

Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
assembly.Write(target);
Console.WriteLine($"Wrote {target}");
