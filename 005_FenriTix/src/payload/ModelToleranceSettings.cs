/*
 * An immutable record of a document's tolerances, unit system and display precision, with a
 * validity check and a copy method.
 */
namespace ElviDex.Public.Model
{
  /// <summary>
  /// The tolerances and units of the document a model was made in.
  /// </summary>
  public class ModelToleranceSettings : IModelToleranceSettings
  {
    public ModelToleranceSettings(double absoluteTolerance, double relativeTolerance, double angleToleranceDegrees, int unitSystem, int distanceDisplayPrecision)
    {
      AbsoluteTolerance = absoluteTolerance;
      RelativeTolerance = relativeTolerance;
      AngleToleranceDegrees = angleToleranceDegrees;
      UnitSystem = unitSystem;
      DistanceDisplayPrecision = distanceDisplayPrecision;
    }

    public double AbsoluteTolerance { get; }

    public double RelativeTolerance { get; }

    public double AngleToleranceDegrees { get; }

    public int UnitSystem { get; }

    public int DistanceDisplayPrecision { get; }

    /// <summary>
    /// Relative tolerance and unit system are not checked. The default payload settings (-1, -1,
    /// -1, -1, 0) fail because the absolute tolerance -1 is not above zero.
    /// </summary>
    public bool IsValid => AbsoluteTolerance > 0 && AngleToleranceDegrees > 0 && DistanceDisplayPrecision >= 0;

    public IModelToleranceSettings Clone()
    {
      return new ModelToleranceSettings(AbsoluteTolerance, RelativeTolerance, AngleToleranceDegrees, UnitSystem, DistanceDisplayPrecision);
    }
  }
}
