using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Sdgtf
{
  /// <summary>
  /// Returns an implementation of the ISdgtfPolyline
  /// </summary>
  internal class SdgtfPolyline : ISdgtfPolyline
  {
    /// <summary>
    /// Instantiates an SdgtfPolyline without sub-polylines, with (optional) SdgtfTransformations and with a default identifier
    /// </summary>
    /// <param name="vertices">An array of floats (each three representing an xyz point) </param>
    /// <param name="transformations">An IEnumerable of transformations - can be null or empty</param>
    /// <param name="arrayConverter">An IArrayConverter instance is used to serialize the float arrays(s)</param>
    public SdgtfPolyline(float[] vertices, IEnumerable<ISdgtfTransform> transformations, IArrayConverter arrayConverter)
    {
      Vertices = vertices;
      Transformations = transformations;
      Id = new SdgtfPropertyId("polyline");
      ArrayConverter = arrayConverter;
    }

    /// <summary>
    /// An array of floats (each three representing an xyz point), default polyline
    /// </summary>
    public float[] Vertices { get; private set; }

    /// <summary>
    /// An IEnumerable of transformations - can be null or empty
    /// </summary>
    public IEnumerable<ISdgtfTransform> Transformations { get; private set; }

    /// <summary>
    /// An IEnumerable of accessors
    /// </summary>
    public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }

    /// <summary>
    /// An SdgtfPolyline identifier with the literal "polyline"
    /// </summary>
    public ISdgtfPropertyId Id { get; private set; }

    /// <summary>
    /// An IArrayConverter instance is used to serialize the float arrays(s),
    /// preferrably provide it with the  <see cref="Converters.ArrayConverter"/> class
    /// </summary>
    public IArrayConverter ArrayConverter { get; set; }

    /// <summary>
    /// Prepares binary information about polyline vertices and saves them into the buffer as accessors
    /// </summary>
    /// <param name="buffer"></param>
    public void CreateAccessors(ISdgtfBuffer buffer)
    {
      var accessors = new List<ISdgtfAccessor>();

      if (Vertices != null)
      {
        var verticesArray = ArrayConverter.ConvertToByteArray(Vertices);
        buffer.FillToMultipleBytes(4);
        var hOffset = buffer.Append(verticesArray);
        accessors.Add(new SdgtfAccessor(hOffset, verticesArray.Length, SdgtfAccessorComponentType.FLOAT, (uint)Vertices.Length / 3, SdgtfAccessorType.VEC3, SdgtfAccessorName.POSITION));
      }

      Accessors = accessors;
    }

    /// <summary>
    /// Serializes this polyline into a JSON format
    /// </summary>
    /// <returns></returns>
    public JObject ToJObject()
    {
      return JObject.FromObject(
          o: new
          {
            transformations = Transformations?.Select(t => t.Id.Value),
            accessors = Accessors.Select(a => a).ToDictionary(a => Enum.GetName(typeof(SdgtfAccessorName), a.Name), a => a.Id.Value)
          },
          jsonSerializer: new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore }
          );
    }
  }
}
