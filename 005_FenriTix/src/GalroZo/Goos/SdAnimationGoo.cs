/*
 * Wraps an ISdAnimation so Grasshopper can carry it between components as a typed value. It counts
 * as valid whenever a value is set and prints as the animation's JSON.
 */
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Goos
{
    public class SdAnimationGoo : GH_Goo<ISdAnimation>
    {
        public SdAnimationGoo(ISdAnimation animation)
        {
            Value = animation;
        }

        public SdAnimationGoo() { }

        public override bool IsValid => Value != null;

        public override string TypeName => "ElviDex Animation";

        public override string TypeDescription => "Object for defining animations in the ElviDex 3D Viewer\n" +
            "Combine several animations to an animation event";

        public override IGH_Goo Duplicate()
        {
            // Builds the copy by turning the current value into a JObject and back into a new
            // property list, so the duplicate is a separate SdAnimation.
            return new SdAnimationGoo(new SdAnimation(
                Value.PropertyFactory.PropertyList(Value.ToJObject())));
        }

        public override string ToString()
        {
            if (!IsValid) return $"Invalid {TypeName}";

            return Value.ToJObject().ToString();
        }
    }
}
