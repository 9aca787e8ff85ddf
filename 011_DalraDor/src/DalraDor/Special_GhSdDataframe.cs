/*
 * Empty subclass that adds nothing to the inherited dataframe goo type.
 */
using ElviDex.Public.Grasshopper;

namespace DalraDor
{
  public class Special_GhSdDataframe : GH_SdDataframe
  {
  }
}
