using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Editor;
using ElviDexParams.ViewModels;
using System;

namespace DalraDor.Utilities
{
    /// <summary>
    /// This factory creates the required parameter view models.
    /// </summary>
    public interface IGhParamViewModelFactory
    {
        /// <summary>
        /// Inspects the source parameter (<paramref name="param" />), and, if creation from the source parameter
        /// is supported, returns a corresponding view model in <paramref name="locationIndex" />.
        /// </summary>
        /// <param name="param">source parameter</param>
        /// <param name="locationIndex">the view model's index</param>
        /// <param name="groupGuid">the group of the input view model</param>
        /// <param name="validator">an implementation of <see cref="IGhParamValidation"/> used for classification</param>
        IBaseParamViewModel ParseInputParameter(IGH_Param param, int locationIndex, Guid groupGuid, IGhParamValidation validator);

        /// <summary>
        /// Inspects the source parameter (<paramref name="param" />), and, if creation from the source parameter
        /// is supported, returns a corresponding view model in <paramref name="locationIndex" />.
        /// </summary>
        /// <param name="param">source parameter</param>
        /// <param name="locationIndex">the view model's index</param>
        /// <param name="groupGuid">the group of the output view model</param>
        /// <param name="validator">an implementation of <see cref="IGhParamValidation"/> used for classification</param>
        IBaseParamViewModel ParseOutputParameter(IGH_Param param, int locationIndex, Guid groupGuid, IGhParamValidation validator);
    }
}
