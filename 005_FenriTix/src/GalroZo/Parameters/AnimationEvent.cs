/*
 * Declares the concrete animation and animation-event types as PropertyList subclasses whose
 * constructors just pass an existing property list to the base.
 */
using ElviDex.Newtonsoft.Json.Linq;

using ElviDex.Public.Misc;


namespace ElviDex.Public.Grasshopper.Goos
{
    public class SdAnimationEvent : PropertyList, ISdAnimationEvent
    {
        public SdAnimationEvent(IPropertyList propertyList) : base(propertyList) { }
    }

    public class SdAnimation : PropertyList, ISdAnimation
    {
        public SdAnimation(IPropertyList propertyList) : base(propertyList) { }
    }
}
