using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf.Builder
{
  /// <summary>
  /// Builds an sdTF asset from Grasshopper data trees: a chunk per tree, a node per branch.
  /// </summary>
  public interface ISdDtfAssetBuilder : IDisposable
  {
    /// <summary>
    /// Whether every item of the tree is a value sdTF holds.
    /// </summary>
    bool IsObjectSupported( GH_Structure<IGH_Goo> structure );

    /// <summary>
    /// Adds the tree as a chunk with the given name and attributes.
    /// </summary>
    void AddChunk( GH_Structure<IGH_Goo> structure, string name, IDictionary<string, object> attributes );

    ISdDtfAsset CreateAsset();
  }
}
