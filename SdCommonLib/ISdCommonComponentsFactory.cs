using ElviDex.Common.Attributes;

namespace ElviDex.Common
{
    public interface ISdCommonComponentsFactory
    {
        ISdObjectAttributes CreateSdObjectAttributes(IDictionary<string, object> attributes);
        IHyperObject CreateHyperObject(object value, ISdObjectAttributes attributes);

        /// <summary>
        /// Settings that include nothing; callers switch on what they take over.
        /// </summary>
        IAttributeInclusionSettings CreateAttributeInclusionSettings();

        /// <summary>
        /// Settings that take over every attribute, as baking does.
        /// </summary>
        IAttributeInclusionSettings CreateAttributeInclusionSettingsForBaking();
    }
}
