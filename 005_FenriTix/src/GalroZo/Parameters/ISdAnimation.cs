using ElviDex.Public.Misc;

namespace ElviDex.Public.Grasshopper.Goos
{
    /// <summary>
    /// An animation for the ElviDex 3D viewer, as a list of properties.
    /// </summary>
    public interface ISdAnimation : IPropertyList
    {
    }

    /// <summary>
    /// An animation event (several animations) for the ElviDex 3D viewer, as a list of properties.
    /// </summary>
    public interface ISdAnimationEvent : IPropertyList
    {
    }
}
