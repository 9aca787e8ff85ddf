using System.Collections;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;


namespace ElviDex.Public.Grasshopper.Utilities;

public class GhIteratorsSingleton : IGhIterators
{
  #region IGhIterators

  public IEnumerable<IEnumerable<IGH_Goo>> ComponentInputDataIterator(IGH_Component comp, IEnumerable<string> parameterNames = null, bool bNullIfNoData = false)
  {
    // Determine if we want all input parameters or subset of given names
    if (parameterNames == null || parameterNames.Count() == 0)
    {
      return ParameterDataIterator(comp.Params.Input, comp.DataComparison, comp.DataComparison, bNullIfNoData);
    }

    // Get input parameters matching `parameterNames`
    var params_subset = comp.Params.Input.Where(p => parameterNames.Contains(p.Name));

    // Check if the provided parameter names do not exist
    if (params_subset.Count() != parameterNames.Count())
    {
      // Also thrown when parameterNames holds a name twice or two inputs share a name, because
      // either makes the counts differ.
      throw new ArgumentOutOfRangeException("At least one of the provided parameter names does not exist.");
    }

    return ParameterDataIterator(params_subset, comp.DataComparison, comp.DataComparison, bNullIfNoData);
  }

  /// <summary>
  /// Iterate through all combinations of the component's input data as a collection of dictionaries, the keys of which are the provided 'parameterNames'(or all parameters if none are given)
  /// 
  /// Note: Can include empty entries if some trees have more branches or items than others
  /// </summary>
  /// <param name="parameterNames">If null or an empty list, all parameters will be taken</param>
  /// <param name="bNullIfNoData">The iteration will only return empty entries when no data exists</param>
  public IEnumerable<Dictionary<string, IGH_Goo>> ComponentNamedInputDataIterator(IGH_Component comp, IEnumerable<string> parameterNames = null, bool bNullIfNoData = false)
  {
    IEnumerable<string> param_names_for_dict = null;
    IEnumerable<string> param_names_for_input = null;

    // Determine if we want all input parameters or subset of given names
    if (parameterNames == null || parameterNames.Count() == 0)
    {
      param_names_for_dict = comp.Params.Input.Select(p => p.Name);
    }
    else
    {
      // Names come out in the component's input order, not the caller's order. This is the same
      // order ComponentInputDataIterator yields values in, so the Zip below pairs each value with
      // its own name.
      param_names_for_input = comp.Params.Input.Where(p => parameterNames.Contains(p.Name)).Select(p => p.Name);
      param_names_for_dict = param_names_for_input;
    }

    // Nothing to iterate when the provided parameter names do not exist
    if (param_names_for_dict.Count() == 0)
    {
      // Names that match no input are dropped here without an error. Only when none match is the
      // result empty.
      yield break;
    }

    // A null name list means all inputs. This method is an iterator, so nothing is read until the
    // first MoveNext.
    IEnumerable<IEnumerable<IGH_Goo>> component_input_data_iterator = ComponentInputDataIterator(comp, param_names_for_input, bNullIfNoData);

    foreach (var goo_enumerable in component_input_data_iterator)
    {
      var dict = new Dictionary<string, IGH_Goo>();

      // Zip stops at the shorter sequence. Null values from the null-if-no-data mode are kept as
      // dictionary values.
      foreach (var (param_goo, param_name) in goo_enumerable.Zip(param_names_for_dict, (a, b) => (a, b)))
      {
        // Add throws if two inputs share a name.
        dict.Add(param_name, param_goo);
      }

      yield return dict;
    }
  }

  public IEnumerable<IGH_GeometricGoo> GeometricGooIterator(IGH_GeometricGoo goo)
  {
    var goo_group = goo as GH_GeometryGroup;

    if (goo_group != null)
    {
      foreach (var goo_item in goo_group.Objects)
      {
        yield return goo_item;
      }
    }
    else
    {
      yield return goo;
    }
  }

  /// <summary>
  /// This is SD equivalent to Grasshopper.Kernel.Parameters.Param_GenericObject.CreateIterator(List<IGH_Param>src, GH_DataComparison modePathsPT, GH_DataComparison modeDataPT)
  /// (which only returns IGH_Goo objects as objecs, not containing Notes or ElviDex.API.Data objects.)
  ///
  ///
  /// Test case:
  /// - Input1 with RefPt, ExplicitInput others
  /// - Input2 with RefPt, ExplicitInput others
  /// - Input3 with RefPt, ExplicitInput others
  ///
  /// </summary>
  public IEnumerable<IEnumerable<IGH_Goo>> ParameterDataIterator(IEnumerable<IGH_Param> parameters, GH_DataComparison modeBranches, GH_DataComparison modeElements, bool bNullIfNoData = false)
  {
    var list_of_trees_to_iterate = new List<IGH_Structure>();

    // Use V8 rules: override PT for list access and replace with directive
    // see http://wiki.mcneel.com/developer/scriptsamples/listparameters
    // see Grasshopper.Kernel.Parameters.Param_GenericObject.CreateIterator()
    foreach (var param in parameters)
    {
      if (param.DataMapping == GH_DataMapping.Flatten)
      {
        // Flatten and Graft change a structure in place, so they work on a copy and leave the
        // parameter's own data alone.
        var new_tree = CopyStructure(param.VolatileData);
        new_tree.Flatten(null);
        list_of_trees_to_iterate.Add(new_tree);
      }
      else if (param.DataMapping == GH_DataMapping.Graft)
      {
        IGH_Structure new_tree = CopyStructure(param.VolatileData);
        new_tree.Graft(GH_GraftMode.GraftAll);
        list_of_trees_to_iterate.Add(new_tree);
      }
      else
      {
        list_of_trees_to_iterate.Add(param.VolatileData);
      }
    }
    
    // The trees are collected now, when this method is called. Items are only read when the result
    // is enumerated.
    if (bNullIfNoData)
    {
      return StructureDataIteratorReturnNullIfNoData(list_of_trees_to_iterate, modeBranches, modeElements);
    }
    else
    {
      // each yielded IEnumerable will have length of number of trees 'n' in "list_of_trees_to_iterate", where each element i corresponds to a different tree
      return StructureDataIterator(list_of_trees_to_iterate, modeBranches, modeElements);
    }
  }

  /// <summary>
  /// This is like VisualScriptingUtilities.StructureDataIterator(), overridden to return a null entry when an input tree or branch is empty
  /// 
  /// Use this when the data trees are likely to have different branch count or item count. 
  /// </summary>
  public IEnumerable<IEnumerable<IGH_Goo>> StructureDataIteratorReturnNullIfNoData(List<IGH_Structure> trees, GH_DataComparison modeBranches, GH_DataComparison modeElements)
  {
    var branch_counts = trees.Select(tree => tree.PathCount).ToList();
    var branch_iterators = Enumerable.Repeat(0, trees.Count).ToList(); // Initial value of 0 for every data tree

    // Shortest list: as many branches as the tree with the fewest branches has, otherwise as many as the tree with the most branches has
    int branch_iteration_count = 0;
    if (modeBranches == GH_DataComparison.ShortestList)
    {
      // Min and Max throw on an empty sequence, so trees must hold at least one structure.
      branch_iteration_count = Enumerable.Min(branch_counts);
    }
    else
    {
      branch_iteration_count = Enumerable.Max(branch_counts);
    }

    // For example, trees with 3 and 1 branches under longest list give 3 passes, and the second
    // tree reuses its only branch each time.
    for (int i = 0; i < branch_iteration_count; i++)
    {
      var item_count = new List<int>();
      var branches = new List<IList>(trees.Count);

      for (int tree_index = 0; tree_index < trees.Count; tree_index++)
      {
        // Add empty list when data tree has no branches
        if (trees[tree_index].PathCount > 0)
        {
          // A tree with no branches gets an empty list, so every entry for that tree comes out as
          // null.
          branches.Add(trees[tree_index].get_Branch(branch_iterators[tree_index]));
        }
        else
        {
          branches.Add(new List<object>());
        }
      }

      item_count = branches.Select(branch => branch.Count).ToList();

      // Item positions restart at 0 for every branch.
      var item_iterators = Enumerable.Repeat(0, trees.Count).ToList(); // Initial value of 0 for every data tree in 'trees'

      // Shortest list: as many items as the shortest branch has, otherwise as many as the longest branch has
      int item_iteration_count = 0;
      if (modeElements == GH_DataComparison.ShortestList)
      {
        item_iteration_count = Enumerable.Min(item_count);
      }
      else
      {
        item_iteration_count = Enumerable.Max(item_count);
      }

      for (int k = 0; k < item_iteration_count; k++)
      {
        List<IGH_Goo> parameter_data = new List<IGH_Goo>(trees.Count);

        for (int j = 0; j < trees.Count; j++)
        {
          // Return null where the branch is empty
          if (item_iterators[j] < branches[j].Count)
          {
            var goo = (IGH_Goo)branches[j][item_iterators[j]];
            parameter_data.Add(goo);
          }
          else
          {
            // This also covers a tree with no branches, whose only branch is empty.
            parameter_data.Add(null);
          }
        }

        // A new list is built for every combination, so callers may keep the lists they receive.
        yield return parameter_data;

        // Move on 1 iteration on each data tree list's item_iterator unless it is already at its last item
        for (int j = 0; j < trees.Count; j++)
        {
          // A shorter branch stays on its last item, which repeats it under longest list. For
          // example, items a0..a2 and b0 give (a0,b0), (a1,b0), (a2,b0). An empty branch has Count
          // - 1 = -1, so its position stays 0 and it keeps producing null.
          if (item_iterators[j] < branches[j].Count - 1)
          {
            item_iterators[j]++;
          }
        }
      }

      // Move on 1 iteration on each data tree's branch_iterator
      for (int j = 0; j < trees.Count; j++)
      {
        // A tree with fewer branches stays on its last branch, so that branch is paired again with
        // the other trees' later branches.
        if (branch_iterators[j] < trees[j].PathCount - 1)
        {
          branch_iterators[j]++;
        }
      }
    }
  }

  /// <summary>
  /// Iterates through the combinations of the items of the given data trees.
  /// 
  /// Nothing is returned when a data tree has no branches, and branches are skipped where a data tree has no items.
  /// </summary>
  public IEnumerable<IEnumerable<IGH_Goo>> StructureDataIterator(List<IGH_Structure> trees, GH_DataComparison modeBranches, GH_DataComparison modeElements)
  {
    var branch_counts = trees.Select(tree => tree.PathCount).ToList();
    var branch_iterators = Enumerable.Repeat(0, trees.Count).ToList(); // Initial value of 0 for every data tree

    // A single tree with no branches ends the whole iteration, even under longest list.
    if (Enumerable.Min(branch_counts) == 0)
    {
      yield break;
    }

    // Shortest list: as many branches as the tree with the fewest branches has, otherwise as many as the tree with the most branches has
    int branch_iteration_count = 0;
    if (modeBranches == GH_DataComparison.ShortestList)
    {
      branch_iteration_count = Enumerable.Min(branch_counts);
    }
    else
    {
      branch_iteration_count = Enumerable.Max(branch_counts);
    }

    for (int i = 0; i < branch_iteration_count; i++)
    {
      var item_count = new List<int>();
      var branches = new List<IList>(trees.Count);

      for (int tree_index = 0; tree_index < trees.Count; tree_index++)
      {
        branches.Add(trees[tree_index].get_Branch(branch_iterators[tree_index]));
      }

      item_count = branches.Select(branch => branch.Count).ToList();

      // If any tree's branch is empty, this branch index yields nothing, but the branch positions
      // still advance below.
      if (Enumerable.Min(item_count) > 0)
      {
        var item_iterators = Enumerable.Repeat(0, trees.Count).ToList(); // Initial value of 0 for every data tree in 'trees'

        // Shortest list: as many items as the shortest branch has, otherwise as many as the longest branch has
        int item_iteration_count = 0;
        if (modeElements == GH_DataComparison.ShortestList)
        {
          item_iteration_count = Enumerable.Min(item_count);
        }
        else
        {
          item_iteration_count = Enumerable.Max(item_count);
        }

        for (int k = 0; k < item_iteration_count; k++)
        {
          List<IGH_Goo> parameter_data = new List<IGH_Goo>(trees.Count);

          for (int j = 0; j < trees.Count; j++)
          {
            // Branch items are assumed to implement IGH_Goo, so other item types fail this cast.
            var goo = (IGH_Goo)branches[j][item_iterators[j]];
            parameter_data.Add(goo);
          }

          // "parameter_data" will have length of number of trees 'n' in "list_of_trees_to_iterate", where each element i corresponds to an item in a different tree
          yield return parameter_data;

          // Move on 1 iteration on each data tree list's item_iterator unless it is already at its last item
          for (int j = 0; j < trees.Count; j++)
          {
            if (item_iterators[j] < branches[j].Count - 1)
            {
              item_iterators[j]++;
            }
          }
        }
      }

      // Move on 1 iteration on each data tree's branch_iterator
      for (int j = 0; j < trees.Count; j++)
      {
        if (branch_iterators[j] < trees[j].PathCount - 1)
        {
          branch_iterators[j]++;
        }
      }
    }
  }
  #endregion

  private static GH_Structure<IGH_Goo> CopyStructure(IGH_Structure source)
  {
    var copy = new GH_Structure<IGH_Goo>();
    for (int i = 0; i < source.PathCount; i++)
    {
      // Paths and branches are new, but the goo items are the same objects as in the source.
      copy.EnsurePath(source.get_Path(i)).AddRange(source.get_Branch(i).Cast<IGH_Goo>());
    }
    return copy;
  }
}
