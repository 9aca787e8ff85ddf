using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Sdgtf
{
  /// <summary>
  /// Returns an implementation of the SdgtfSurfacePatch
  /// </summary>
  internal class SdgtfSurfacePatch : ISdgtfSurfacePatch
  {
    /// <summary>
    /// Instantiates an SdgtfSurfacePatch with (optional) SdgtfTransformations and with a default identifier
    /// </summary>
    /// <param name="controlPoints">An array of floats (each three representing an xyz point) </param>
    /// <param name="weights">An array of weight floats of the surface</param>
    /// <param name="knotsU">Knot U floats of the surface</param>
    /// <param name="knotsV">Knot V floats of the surface</param>
    /// <param name="degreeU"> Degree U of the surface</param>
    /// <param name="degreeV">Degree V of the surface</param>
    /// <param name="cpCountU">Control Points count U of the surface</param>
    /// <param name="cpCountV">Control Points count V of the surface</param>
    /// <param name="transformations">An IEnumerable of transformations - can be null or empty</param>
    /// <param name="arrayConverter">An IArrayConverter instance is used to serialize the float arrays(s)</param>
    public SdgtfSurfacePatch(float[] controlPoints, float[] weights, float[] knotsU, float[] knotsV, uint degreeU, uint degreeV, uint cpCountU, uint cpCountV, IEnumerable<ISdgtfTransform> transformations, IArrayConverter arrayConverter)
    {
      ControlPoints = controlPoints;
      Weights = weights;
      KnotsU = knotsU;
      KnotsV = knotsV;
      DegreeU = degreeU;
      DegreeV = degreeV;
      CpCountU = cpCountU;
      CpCountV = cpCountV;
      Transformations = transformations;
      Id = new SdgtfPropertyId("surfacepatch");
      ArrayConverter = arrayConverter;
    }

    /// <summary>
    /// The knots array float representing the surface
    /// </summary>
    public float[] KnotsU { get; private set; } = null;

    /// <summary>
    /// The knots array float representing the surface
    /// </summary>
    public float[] KnotsV { get; private set; } = null;

    /// <summary>
    /// The weights array float representing the surface
    /// </summary>
    public float[] Weights { get; private set; } = null;

    /// <summary>
    /// The control points xyz array floats representing the surface
    /// </summary>
    public float[] ControlPoints { get; private set; } = null;

    /// <summary>
    /// Degree U of the surface
    /// </summary>
    public uint DegreeU { get; private set; }

    /// <summary>
    /// Degree V of the surface
    /// </summary>
    public uint DegreeV { get; private set; }

    /// <summary>
    /// Control Points count U of the surface
    /// </summary>
    public uint CpCountU { get; private set; }

    /// <summary>
    /// Control Points count V of the surface
    /// </summary>
    public uint CpCountV { get; private set; }

    /// <summary>
    /// An IEnumerable of transformations - can be null or empty
    /// </summary>
    public IEnumerable<ISdgtfTransform> Transformations { get; private set; }

    /// <summary>
    /// An IEnumerable of accessors
    /// </summary>
    public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }

    /// <summary>
    /// An SdgtfSurfacePatch identifier with the literal "surfacepatch"
    /// </summary>
    public ISdgtfPropertyId Id { get; private set; }

    /// <summary>
    /// An IArrayConverter instance is used to serialize the float arrays(s),
    /// preferrably provide it with the  <see cref="Converters.ArrayConverter"/> class
    /// </summary>
    public IArrayConverter ArrayConverter { get; set; }

    /// <summary>
    /// Prepares binary information about the surface knots, weights and control points and saves them into the buffer as accessors
    /// </summary>
    /// <param name="buffer"></param>
    public void CreateAccessors(ISdgtfBuffer buffer)
    {
      var accessors = new List<ISdgtfAccessor>();

      if (KnotsU != null)
      {
        var knotsArray = ArrayConverter.ConvertToByteArray(KnotsU);
        buffer.FillToMultipleBytes(4);
        var hOffset = buffer.Append(knotsArray);
        accessors.Add(new SdgtfAccessor(hOffset, knotsArray.Length, SdgtfAccessorComponentType.FLOAT, (uint)KnotsU.Length, SdgtfAccessorType.SCALAR, SdgtfAccessorName.KNOTS_U));
      }

      if (KnotsV != null)
      {
        var knotsArray = ArrayConverter.ConvertToByteArray(KnotsV);
        buffer.FillToMultipleBytes(4);
        var hOffset = buffer.Append(knotsArray);
        accessors.Add(new SdgtfAccessor(hOffset, knotsArray.Length, SdgtfAccessorComponentType.FLOAT, (uint)KnotsV.Length, SdgtfAccessorType.SCALAR, SdgtfAccessorName.KNOTS_V));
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
    /// Serializes this surface patch into a JSON format
    /// </summary>
    /// <returns></returns>
    public JObject ToJObject()
    {
      return JObject.FromObject(
          o: new
          {
            transformations = Transformations?.Select(t => t.Id.Value),
            accessors = Accessors.Select(a => a).ToDictionary(a => Enum.GetName(typeof(SdgtfAccessorName), a.Name), a => a.Id.Value),
            degreeU = DegreeU,
            degreeV = DegreeV,
            cpCountU = CpCountU,
            cpCountV = CpCountV
          },
          jsonSerializer: new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore }
          );
    }
  }
}
