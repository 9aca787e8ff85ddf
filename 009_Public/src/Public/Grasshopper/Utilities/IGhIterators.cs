using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Utilities
{
    public interface IGhIterators
    {
        /// <summary>
        /// Iterates input parameter data of a component and yields a dict for each new item, indexed by the Nicknames of
        /// the parameters. The content of each parameter is in a 1D list, no branching considered.
        /// </summary>
        /// <param name="comp">Grasshopper Component</param>
        /// <param name="parameterNames">If null or empty, all inputs are considered, otherwise the given nicknames are used</param>
        /// <returns>Returns a dict (key is the parameter's nickname) for each item in the 'cross product' of the input parameter data</returns>
        IEnumerable<Dictionary<string, IGH_Goo>> ComponentNamedInputDataIterator(
            IGH_Component comp,
            IEnumerable<string> parameterNames = null,
            bool bNullIfNoData = false);

        /// <summary>
        /// Iterates input parameter data of a component and yields a list of IGH_Goos for each new item.
        /// </summary>
        /// <param name="comp">Grasshopper Component</param>
        /// <param name="parameterNames">If null or empty, all inputs are considered, otherwise the given nicknames are
        /// used</param>
        /// <returns>Returns an IEnumerable, where each item yielded is an IEnumerable of all the IGH_Goos.</returns>
        IEnumerable<IEnumerable<IGH_Goo>> ComponentInputDataIterator(
            IGH_Component comp,
            IEnumerable<string> parameterNames = null,
            bool bNullIfNoData = false);

        /// <summary>
        /// This function iterates data of a set of DataBranches, which constitute one or multiple parameters. The
        /// return type is such that in each iteration of the outer IEnumerable, one set of DataBranches with one or
        /// multiple IGH_Goos is produced.
        /// </summary>
        /// <param name="parameters">Parameters to iterate over.</param>
        /// <param name="modeBranches">Whether to run 1 item par. branch, or the cross reference of all branches.</param>
        /// <param name="modeElements">Whether to run 1 item per element in the same branch across params, or the cross
        /// reference of all elements.</param>
        /// <returns>An IEnumerable, where each item yielded corresponds to one combination of the input parameter's
        /// data.</returns>
        IEnumerable<IEnumerable<IGH_Goo>> ParameterDataIterator(
            IEnumerable<IGH_Param> parameters,
            GH_DataComparison modeBranches,
            GH_DataComparison modeElements,
            bool bNullIfNoData = false);

        /// <summary>
        /// Iterates a list of IGH_Structures
        /// </summary>
        IEnumerable<IEnumerable<IGH_Goo>> StructureDataIterator(
            List<IGH_Structure> trees,
            GH_DataComparison modeBranches,
            GH_DataComparison modeElements);

        IEnumerable<IEnumerable<IGH_Goo>> StructureDataIteratorReturnNullIfNoData(
            List<IGH_Structure> trees,
            GH_DataComparison modeBranches,
            GH_DataComparison modeElements);

        IEnumerable<IGH_GeometricGoo> GeometricGooIterator(IGH_GeometricGoo goo);
    }
}
