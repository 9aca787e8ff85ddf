/*
 * Supplies one shared en-US culture, created once statically, as the default culture.
 */
using System.Globalization;

namespace ElviDex.Public.Misc
{
    public class CultureInfoProviderSingleton : ICultureInfoProvider
    {
        public CultureInfo Default => CultureInfo;

        private static CultureInfo CultureInfo = CultureInfo.CreateSpecificCulture("en-US");
    }
}
