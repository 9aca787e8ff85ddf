/*
 * Binds the value-list settings model to a Grasshopper goo through AppBuilderBaseGoo, with no
 * members of its own.
 */
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
    public class AppBuilderParamSettingsValueListSettingsGoo : AppBuilderBaseGoo<
        AppBuilderParamSettingsValueListSettings,
        AppBuilderParamSettingsValueListSettingsGoo>
    {
    }
}
