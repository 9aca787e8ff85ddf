using ElviDex.Public.Misc;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// The component type of an accessor, as the GL constants glTF uses.
    /// </summary>
    public enum SdgtfAccessorComponentType
    {
        FLOAT = 5126
    }

    /// <summary>
    /// The type of an accessor, written with its name.
    /// </summary>
    public enum SdgtfAccessorType
    {
        SCALAR,
        SCALAR6,
        VEC3,
        VEC4
    }

    /// <summary>
    /// What an accessor holds, written with its name as the key of the accessor in its geometry.
    /// </summary>
    public enum SdgtfAccessorName
    {
        POSITION,
        KNOTS,
        KNOTS_U,
        KNOTS_V,
        WEIGHTS,
        CONTROL_POINTS,
        POINT_ARRAY,
        SPHERES,
        GEOMETRY_CYLINDER_TOP,
        GEOMETRY_CIRCLE,
        GEOMETRY_ARC
    }

    /// <summary>
    /// An accessor: where the floats of a geometry stand in the binary buffer.
    /// </summary>
    public interface ISdgtfAccessor : ISdgtfEnumerableProperty, IJsonSerializable
    {
        SdgtfAccessorName Name { get; }
    }
}
