/*
 * Turns an in-memory material object into a MaterialSdDtfDataItem for writing: IsObjectSupported
 * accepts only IMaterial instances, and CreateDataItem pairs the material with a type hint made
 * from MATERIAL_TYPEHINT and hands the material factory on to the item.
 */
using ElviDex.Public.Material;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Builder
{
  public class MaterialSdDtfDataItemBuilder : IMaterialSdDtfDataItemBuilder
  {
    public MaterialSdDtfDataItemBuilder(
      ISdDtfComponentFactory componentFactory,
      ElviDex.Public.Material.IMaterialFactory materialFactory)
    {
      ComponentFactory = componentFactory;
      MaterialFactory = materialFactory;
    }

    private ISdDtfComponentFactory ComponentFactory
    {
      get;
      set;
    }

    private ElviDex.Public.Material.IMaterialFactory MaterialFactory
    {
      get;
      set;
    }

    public int Priority
    {
      get
      {
        return 10;
      }
    }

    public ISdDtfDataItem CreateDataItem(object obj)
    {
      return CreateDataItem(obj, null);
    }

    public ISdDtfDataItem CreateDataItem(object obj, ISdDtfAttributes attributes)
    {
      // An argument that is not an IMaterial becomes null here instead of throwing, so callers
      // check IsObjectSupported first.
      var material = obj as ElviDex.Public.Material.IMaterial;
      var typeHint = ComponentFactory.CreateTypeHint(MaterialSdDtfDataItem.MATERIAL_TYPEHINT);

      return new MaterialSdDtfDataItem(material, typeHint, attributes, MaterialFactory);
    }

    public bool IsObjectSupported(object obj)
    {
      return obj is ElviDex.Public.Material.IMaterial;
    }
  }
}
