using System;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating specifics for GlTFv1 attribute accessors
  /// </summary>
  internal class GltfV1AttributeAccessor : GltfV1Accessor, IGltfV1AttributeAccessor
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="bufferView">See <see cref="IGltfV1Accessor.BufferView" /></param>
    /// <param name="byteOffset">See <see cref="IGltfV1Accessor.ByteOffset" /></param>
    /// <param name="componentType">See <see cref="IGltfV1Accessor.ComponentType" /></param>
    /// <param name="count">See <see cref="IGltfV1Accessor.Count" /></param>
    /// <param name="type">See <see cref="IGltfV1Accessor.Type" /></param>
    /// <param name="attributeType">See <see cref="IGltfV1AttributeAccessor.AttributeType" /></param>
    /// <param name="min">See <see cref="IGltfV1Accessor.Min" /></param>
    /// <param name="max">See <see cref="IGltfV1Accessor.Max" /></param>
    /// <param name="normalized">See <see cref="IGltfV1Accessor.Normalized" /></param>
    public GltfV1AttributeAccessor(
      IGltfV1BufferView bufferView,
      long byteOffset,
      GltfAccessorComponentType componentType,
      uint count,
      GltfAccessorType type,
      GltfAccessorAttributeType attributeType,
      float[]? min = null,
      float[]? max = null,
      Boolean? normalized = null)
      : base(bufferView, byteOffset, componentType, count, type, min, max, normalized)
    {
      AttributeType = attributeType;
    }

    /// <inheritdoc />
    public GltfAccessorAttributeType AttributeType { get; private set; }

    /// <inheritdoc />
    public string GetAttributeTypeName(IGltfBuilderOptions options)
    {
      if (!options.UseGlTFv1)
      {
        if (AttributeType == GltfAccessorAttributeType.COLOR)
          return "COLOR_0";
        if (AttributeType == GltfAccessorAttributeType.JOINT)
          return "JOINTS_0";
        if (AttributeType == GltfAccessorAttributeType.WEIGHT)
          return "WEIGHTS_0";
      }
      return Enum.GetName(typeof(GltfAccessorAttributeType), AttributeType);
    }
  }
}
