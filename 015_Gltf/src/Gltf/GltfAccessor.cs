/*
 * Defines the vocabulary of a glTF accessor: attribute kinds, element shapes and component types.
 * The accessor interface locates its data through a buffer view, a byte offset and a stride, and
 * describes the element count, shape, component size and value bounds.
 */
using ElviDex.Public.Geometry;
using System;

namespace ElviDex.Public.Gltf
{
    public enum GltfAccessorAttributeType
    {
        POSITION,
        NORMAL,
        TEXCOORD_0,
        TEXCOORD_1,
        COLOR,
        WEIGHT,
        JOINT,
        INDICES
    }

    public enum GltfAccessorType
    {
        SCALAR,
        VEC2,
        VEC3,
        VEC4,
        MAT2,
        MAT3,
        MAT4
    }

    public enum GltfAccessorComponentType
    {
        /// <summary>
        /// These numbers match the componentType codes of the glTF specification, so a cast to int
        /// gives the spec's code, for example FLOAT gives 5126.
        /// </summary>
        BYTE = 5120,
        UNSIGNED_BYTE = 5121,
        SHORT = 5122,
        UNSIGNED_SHORT = 5123,
        INT = 5124,
        UNSIGNED_INT = 5125,
        FLOAT = 5126
    }

    public interface IGltfV1Accessor : IGltfV1Base
    {
        IGltfV1BufferView BufferView { get; }

        long ByteOffset { get; }

        uint ByteStride { get; }

        GltfAccessorComponentType ComponentType { get; }
        uint Count { get; }
        GltfAccessorType Type { get; }
        int NumberOfComponents { get; }
        int BytesPerComponent { get; }

        float[] Min { get; }
        float[] Max { get; }
        bool? Normalized { get; }
    }
}
