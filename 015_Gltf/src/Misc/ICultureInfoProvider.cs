/*
 * Declares the source of the default CultureInfo.
 */
using System.Globalization;

namespace ElviDex.Public.Misc
{
    public interface ICultureInfoProvider
    {
        CultureInfo Default { get; }
    }
}
