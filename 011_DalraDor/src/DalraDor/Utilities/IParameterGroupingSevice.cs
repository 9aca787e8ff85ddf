using Grasshopper.Kernel;

namespace DalraDor.Utilities
{
    /// <summary>
    /// Input and output grouping is dependent on peer connections. In order to group
    /// parameters correctly, one should always do so coming from the input side when constructing versions from
    /// scratch.
    /// </summary>
    public interface IParameterGroupingService
    {
        /// <summary>
        /// Refreshes the groups for inputs/outputs. Should be called when solving the
        /// grasshopper document.
        /// </summary>
        /// <param name="doc"></param>
        void UpdateGroupInformation(GH_Document doc);
    }
}
