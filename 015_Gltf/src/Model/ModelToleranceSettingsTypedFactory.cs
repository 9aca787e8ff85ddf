/*
 * Declares building tolerance settings from five explicit values, given in the same order as the
 * properties of IModelToleranceSettings, or from defaults.
 */
namespace ElviDex.Public.Model
{
    public interface IModelToleranceSettingsTypedFactory
    {
        IModelToleranceSettings Create(
            double absoluteTolerance,
            double relativeTolerance,
            double angleToleranceDegrees,
            int unitSystem,
            int distanceDisplayPrecision);

        IModelToleranceSettings CreateDefault();
    }
}
