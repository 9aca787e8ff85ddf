/*
 * Wraps an ISdAnimationEvent as a Grasshopper value, valid whenever a value is set. It prints as
 * the event's JSON.
 */
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Goos
{
    public class SdAnimationEventGoo : GH_Goo<ISdAnimationEvent>
    {
        public SdAnimationEventGoo(ISdAnimationEvent animation)
        {
            Value = animation;
        }

        public SdAnimationEventGoo() { }

        public override bool IsValid => Value != null;

        public override string TypeName => "ElviDex Animation Event";

        public override string TypeDescription => "Object for defining animation events for the ElviDex 3D Viewer";

        public override IGH_Goo Duplicate()
        {
            // Copies by round-tripping the value through its JObject into a new property list,
            // giving a separate SdAnimationEvent.
            return new SdAnimationEventGoo(new SdAnimationEvent(
                Value.PropertyFactory.PropertyList(Value.ToJObject())));
        }

        public override string ToString()
        {
            if (!IsValid) return $"Invalid {TypeName}";

            return Value.ToJObject().ToString();
        }
    }
}
