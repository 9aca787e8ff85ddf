using ElviDex.Public.Misc;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Sdgtf
{
  /// <summary>
  /// A helper class to which contains information needed to store the geometry transformation
  /// </summary>
  internal class SdgtfTransform : ISdgtfTransform
  {
    /// <summary>
    /// Overriding constructor for this class using the ISdgtfTransform interface
    /// </summary>
    /// <param name="matrix"></param>
    public SdgtfTransform(float[] matrix)
    {
      Matrix = matrix;
      Id = new SdgtfPropertyId("transform");
    }

    /// <summary>
    /// Stores the transformation matrix values
    /// </summary>
    public float[] Matrix { get; private set; }

    /// <summary>
    /// Stores the transformation id
    /// </summary>
    public ISdgtfPropertyId Id { get; private set; }

    /// <summary>
    /// Serializes this transformation matrix into a JSON object
    /// </summary>
    /// <returns></returns>
    public JObject ToJObject()
    {
      return JObject.FromObject(new { matrix = Matrix });
    }
  }
}
