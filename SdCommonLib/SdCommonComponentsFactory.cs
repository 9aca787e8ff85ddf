/*
 * Builds the common attribute objects: object attributes from a dictionary, a value paired with
 * attributes, and attribute inclusion settings, either as defaults or with the eight baking
 * options set to true.
 */
using ElviDex.Common.Attributes;

namespace ElviDex.Common
{
    public class SdCommonComponentsFactory : ISdCommonComponentsFactory
    {
        public ISdObjectAttributes CreateSdObjectAttributes(IDictionary<string, object> attributes)
        {
            return new SdObjectAttributes(attributes);
        }

        public IHyperObject CreateHyperObject(object value, ISdObjectAttributes attributes)
        {
            return new HyperObject(value, attributes);
        }

        public IAttributeInclusionSettings CreateAttributeInclusionSettings()
        {
            return new AttributeInclusionSettings();
        }

        /// <summary>
        /// Baking switches on name, layers, colours, plot weight, material and user text. Options
        /// not named here keep the defaults of a plain new AttributeInclusionSettings.
        /// </summary>
        public IAttributeInclusionSettings CreateAttributeInclusionSettingsForBaking()
        {
            return new AttributeInclusionSettings
            {
                Name = true,
                Layer = true,
                NestedLayer = true,
                ObjectColor = true,
                PlotColor = true,
                PlotWeight = true,
                Material = true,
                UserText = true,
            };
        }
    }
}
