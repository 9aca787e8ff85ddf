/*
 * Query part that compiles itself into one key/value pair.
 */
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    public interface IQueryCollection
    {
        KeyValuePair<string, object> Compile();
    }
}
