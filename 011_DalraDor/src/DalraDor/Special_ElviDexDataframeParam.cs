/*
 * Empty subclass that adds nothing to the inherited dataframe parameter.
 */
using ElviDex.Public.Grasshopper;

namespace DalraDor
{
    public class Special_ElviDexDataframeParam : ElviDexDataframeParam
    {
    }
}
