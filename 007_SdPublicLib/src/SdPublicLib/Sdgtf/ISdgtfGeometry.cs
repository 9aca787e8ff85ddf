using ElviDex.Public.Misc;
using System.Collections.Generic;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// A transformation of a geometry.
    /// </summary>
    public interface ISdgtfTransform : ISdgtfEnumerableProperty, IJsonSerializable
    {
    }

    /// <summary>
    /// A single geometry of an sdgTF asset: numbered, optionally transformed, written to the buffer through its accessors.
    /// </summary>
    public interface ISdgtfGeometryBase : ISdgtfEnumerableProperty, IJsonSerializable
    {
        /// <summary>
        /// The transformations of the geometry - can be null or empty.
        /// </summary>
        IEnumerable<ISdgtfTransform> Transformations { get; }

        IEnumerable<ISdgtfAccessor> Accessors { get; }

        /// <summary>
        /// Writes the geometry to the buffer and creates the accessors pointing to it.
        /// </summary>
        void CreateAccessors(ISdgtfBuffer buffer);
    }

    public interface ISdgtfPolyline : ISdgtfGeometryBase
    {
    }

    public interface ISdgtfBezierCurve : ISdgtfGeometryBase
    {
    }

    public interface ISdgtfPointArray : ISdgtfGeometryBase
    {
    }

    public interface ISdgtfSurfacePatch : ISdgtfGeometryBase
    {
    }

    /// <summary>
    /// A list of simple geometries written to the buffer as one accessor.
    /// </summary>
    public interface ISdgtfGeometryListBase : IJsonSerializable
    {
        IEnumerable<ISdgtfAccessor> Accessors { get; }

        bool IsEmpty { get; }

        /// <summary>
        /// Writes the geometries to the buffer and creates the accessors pointing to them.
        /// </summary>
        void CreateAccessors(ISdgtfBuffer buffer);
    }

    public interface ISdgtfSphereList : ISdgtfGeometryListBase
    {
    }

    public interface ISdgtfCylinderList : ISdgtfGeometryListBase
    {
    }

    public interface ISdgtfCircleList : ISdgtfGeometryListBase
    {
    }

    public interface ISdgtfArcList : ISdgtfGeometryListBase
    {
    }

    public interface ISdgtfSphere
    {
        float[] Center { get; }
        float Radius { get; }
    }

    public interface ISdgtfCylinder
    {
        float[] Bottom { get; }
        float[] Top { get; }
        float Radius { get; }
    }

    public interface ISdgtfCircle
    {
        float[] Center { get; }
        float[] Xaxis { get; }
        float[] Yaxis { get; }
        float Radius { get; }
    }

    public interface ISdgtfArc
    {
        float[] Center { get; }
        float[] Xaxis { get; }
        float[] Yaxis { get; }
        float Radius { get; }
        float MinAngle { get; }
        float MaxAngle { get; }
    }
}
