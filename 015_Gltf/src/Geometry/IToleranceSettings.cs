/*
 * Declares read-only tolerances (absolute, relative and angle in degrees), plus an integer display
 * precision and an integer unit system.
 */
namespace ElviDex.Public.Geometry
{
    public interface IToleranceSettings
    {
        double AbsoluteToleramce { get; }
        double RelativeTolerance { get; }
        double AngleToleranceDegrees { get; }
        int DistanceDisplayPrecision { get; }
        int UnitSystem { get; }
    }
}
