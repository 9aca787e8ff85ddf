using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Sdgtf
{

  /// <summary>
  /// Returns an implementation of the ISdgtfBezierCurve
  /// </summary>
  internal class SdgtfBezierCurve : ISdgtfBezierCurve
  {
    /// <summary>
    /// Instantiates an SdgtfBezierCurve with (optional) SdgtfTransformations and with a default identifier
    /// </summary>
    /// <param name="controlPoints">An array of floats (each three representing an xyz point) </param>
    /// <param name="weights">An array of weight floats of the curve</param>
    /// <param name="knots">An array of knot floats of the curve</param>
    /// <param name="degree">Curve degree</param>
    /// <param name="transformations">An IEnumerable of transformations - can be null or empty</param>
    /// <param name="arrayConverter">An IArrayConverter instance is used to serialize the float arrays(s)</param>
    public SdgtfBezierCurve(float[] controlPoints, float[] weights, float[] knots, uint degree, IEnumerable<ISdgtfTransform> transformations, IArrayConverter arrayConverter)
    {
      ControlPoints = controlPoints;
      Weights = weights;
      Knots = knots;
      Degree = degree;
      Transformations = transformations;
      Id = new SdgtfPropertyId("beziercurve");
      ArrayConverter = arrayConverter;
    }

    /// <summary>
    /// The knots array float representing the curve
    /// </summary>
    public float[] Knots { get; private set; } = null;

    /// <summary>
    /// The weights array float representing the curve
    /// </summary>
    public float[] Weights { get; private set; } = null;

    /// <summary>
    /// The control points xyz array floats representing the curve
    /// </summary>
    public float[] ControlPoints { get; private set; } = null;

    /// <summary>
    /// The degree representing the curve
    /// </summary>
    public uint Degree { get; private set; } = 0;

    /// <summary>
    /// An IEnumerable of transformations - can be null or empty
    /// </summary>
    public IEnumerable<ISdgtfTransform> Transformations { get; private set; } 

    /// <summary>
    /// An IEnumerable of accessors
    /// </summary>
    public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }

    /// <summary>
    /// An SdgtfBezierCurve identifier with the literal "beziercurve"
    /// </summary>
    public ISdgtfPropertyId Id { get; private set; }

    /// <summary>
    /// An IArrayConverter instance is used to serialize the float arrays(s),
    /// preferrably provide it with the  <see cref="Converters.ArrayConverter"/> class
    /// </summary>
    public IArrayConverter ArrayConverter { get; set; }

    /// <summary>
    /// Prepares binary information about the curve knots, weights and control points and saves them into the buffer as accessors
    /// </summary>
    /// <param name="buffer"></param>
    public void CreateAccessors(ISdgtfBuffer buffer)
    {
      var accessors = new List<ISdgtfAccessor>();

      if (Knots != null)
      {
        var knotsArray = ArrayConverter.ConvertToByteArray(Knots);
        buffer.FillToMultipleBytes(4);
        var hOffset = buffer.Append(knotsArray);
        accessors.Add(new SdgtfAccessor(hOffset, knotsArray.Length, SdgtfAccessorComponentType.FLOAT, (uint)Knots.Length, SdgtfAccessorType.SCALAR, SdgtfAccessorName.KNOTS));
      }

      if (Weights != null)
      {
        var weightsArray = ArrayConverter.ConvertToByteArray(Weights);
        buffer.FillToMultipleBytes(4);
        var hOffset = buffer.Append(weightsArray);
        accessors.Add(new SdgtfAccessor(hOffset, weightsArray.Length, SdgtfAccessorComponentType.FLOAT, (uint)Weights.Length, SdgtfAccessorType.SCALAR, SdgtfAccessorName.WEIGHTS));
      }

      if (ControlPoints != null)
      {
        var verticesArray = ArrayConverter.ConvertToByteArray(ControlPoints);
        buffer.FillToMultipleBytes(4);
        var hOffset = buffer.Append(verticesArray);
        accessors.Add(new SdgtfAccessor(hOffset, verticesArray.Length, SdgtfAccessorComponentType.FLOAT, (uint)ControlPoints.Length / 3, SdgtfAccessorType.VEC3, SdgtfAccessorName.CONTROL_POINTS));
      }

      Accessors = accessors;
    }

    /// <summary>
    /// Serializes this curve into a JSON format
    /// </summary>
    /// <returns></returns>
    public JObject ToJObject()
    {
      return JObject.FromObject(
          o: new
          {
            transformations = Transformations?.Select(t => t.Id.Value),
            degree = Degree,
            accessors = Accessors.Select(a => a).ToDictionary(a => Enum.GetName(typeof(SdgtfAccessorName), a.Name), a => a.Id.Value)
          },
          jsonSerializer: new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore }
          );
    }
  }
}
