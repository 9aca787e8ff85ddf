/*
 * Exposes the library's material parameter from this assembly, adding no behaviour.
 */
using Grasshopper.Kernel;

using DalraDor.Properties;


namespace DalraDor
{
  public class ElviDexMaterialParamComponent : ElviDex.Public.Grasshopper.Parameters.MaterialParam
  {
    public ElviDexMaterialParamComponent() { }
  }

}
