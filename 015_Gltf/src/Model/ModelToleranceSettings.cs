/*
 * Declares model tolerances with an integer unit system and display precision, a clone, and an
 * IsValid check.
 */
namespace ElviDex.Public.Model
{
    public interface IModelToleranceSettings
    {
        double AbsoluteTolerance { get; }
        double RelativeTolerance { get; }
        double AngleToleranceDegrees { get; }
        int UnitSystem { get; }
        int DistanceDisplayPrecision { get; }

        IModelToleranceSettings Clone();

        bool IsValid { get; }
    }
}
