using ElviDex.Public.Misc;
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json;
using System.Linq;
using System;

namespace ElviDex.Public.Sdgtf
{
  /// <summary>
  /// Returns an implementation of the ISdgtfPointArray
  /// </summary>
  internal class SdgtfPointArray : ISdgtfPointArray
  {
    /// <summary>
    /// Instantiates an SdgtfPointArray with optional SdgtfTransformations and with a default identifier
    /// </summary>
    /// <param name="points"></param>
    /// <param name="transformations"></param>
    /// <param name="arrayConverter"></param>
    public SdgtfPointArray(float[] points, IEnumerable<ISdgtfTransform> transformations, IArrayConverter arrayConverter)
    {
      Points = points;
      Transformations = transformations;
      Id = new SdgtfPropertyId("point");
      ArrayConverter = arrayConverter;
    }

    /// <summary>
    /// An SdgtfPointArray identifier with the literal "point"
    /// </summary>
    public ISdgtfPropertyId Id { get; private set; }

    /// <summary>
    /// An IEnumerable of transformations - can be null or empty
    /// </summary>
    public IEnumerable<ISdgtfTransform> Transformations { get; private set; }

    /// <summary>
    /// An IEnumerable of accessors
    /// </summary>
    public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }

    /// <summary>
    ///An array of floats (each three representing an xyz point)
    /// </summary>
    public float[] Points { get; private set; } = null;

    /// <summary> 
    /// An IArrayConverter instance is used to serialize the float arrays(s),
    /// preferrably provide it with the  <see cref="Converters.ArrayConverter"/> class
    /// </summary>
    public IArrayConverter ArrayConverter { get; set; }

    /// <summary>
    /// Prepares binary information about point array and saves them into the buffer as accessors
    /// </summary>
    /// <param name="buffer"></param>
    public void CreateAccessors(ISdgtfBuffer buffer)
    {
      var accessors = new List<ISdgtfAccessor>();

      if (Points != null && Points.Count() > 0)
      {
        var pointsArray = ArrayConverter.ConvertToByteArray(Points);
        buffer.FillToMultipleBytes(4);
        var hOffset = buffer.Append(pointsArray);
        accessors.Add(new SdgtfAccessor(hOffset, pointsArray.Length, SdgtfAccessorComponentType.FLOAT, (uint)Points.Length / 3, SdgtfAccessorType.VEC3, SdgtfAccessorName.POINT_ARRAY));
      }

      Accessors = accessors;
    }

    /// <summary>
    /// Serializes this object into a JSON format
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
