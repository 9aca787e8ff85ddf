/*
 * Converts one argument object into Windsor Arguments by trying the cases in order. A
 * Dictionary<string, object> is both a named-pair sequence and an IDictionary, and it is taken as
 * named pairs.
 */
using Castle.MicroKernel;
using System.Collections;

namespace ElviDex.Common.Container.Components
{
    /// <summary>
    /// Turns the argument forms callers pass to IIocContainer.Resolve (an anonymous object, name/value pairs,
    /// a dictionary) into Windsor's arguments.
    /// </summary>
    public static class ContainerArguments
    {
        public static Arguments From(object arguments)
        {
            switch (arguments)
            {
                case null:
                    return null;
                case Arguments windsorArguments:
                    return windsorArguments;
                case IEnumerable<KeyValuePair<string, object>> named:
                    return Arguments.FromNamed(named);
                // Reached by dictionaries such as a Hashtable. Keys are added as they are, without
                // conversion.
                case IDictionary dictionary:
                    var result = new Arguments();
                    foreach (DictionaryEntry entry in dictionary)
                        result.Add(entry.Key, entry.Value);
                    return result;
                default:
                    // Anything else, such as an anonymous object, gives one argument per public
                    // property.
                    return Arguments.FromProperties(arguments);
            }
        }
    }
}
