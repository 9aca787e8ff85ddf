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
        GltfComponentTypeByte = 5120,
        GltfComponentTypeUnsignedByte = 5121,
        GltfComponentTypeShort = 5122,
        GltfComponentTypeUnsignedShort = 5123,
        GltfComponentTypeInt = 5124,
        GltfComponentTypeUnsignedInt = 5125,
        GltfComponentTypeFloat = 5126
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
