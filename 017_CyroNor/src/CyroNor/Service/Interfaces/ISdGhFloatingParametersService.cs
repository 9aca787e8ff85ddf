/*
 * Declares the canvas-building operations: single objects tied to one input of a component, and
 * parameter groups built either from a saved state or from a model's parameter list.
 */
using System.Drawing;
using CyroNor.Models;
using ElviDex.SDK.GeometryBackend.DTO;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace CyroNor.Service.Interfaces
{
    /// <summary>
    /// Places parameters, groups, buttons and value lists on the canvas for the components.
    /// </summary>
    public interface ISdGhFloatingParametersService
    {
        GH_ButtonObject CreateButton(GH_Component component, int inputIndex, string buttonName);

        Task<Result<GH_Group>> CreateFloatingParameterInputGroup(ElviDexSavedState savedState, string groupName);

        /// <summary>
        /// Unlike the saved-state overload, this one takes the model id, a pivot and the parameters
        /// to place, and returns the created parameters keyed by string.
        /// </summary>
        Task<Result<Dictionary<string, IGH_Param>>> CreateFloatingParameterInputGroup(string platformModelId, string groupName, PointF rightMiddlePivot, List<GeometryBackendParameterDto> paramsToUse);

        Task<Result<GH_Group>> CreateFloatingParameterOutputGroup(ElviDexSavedState savedState, string groupName);

        GH_Group CreateGroupIfNotAlreadyCreated(string groupName, out GH_Group existingGroup);

        GH_ValueList CreateValueList(GH_Component component, int inputIndex, IEnumerable<GH_ValueListItem> valueListOptions);
    }
}
