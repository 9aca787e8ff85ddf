using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  /// <summary>
  /// The data of one sdTF chunk as Grasshopper sees it: a tree of goo with the chunk's name and attributes.
  /// </summary>
  public interface IGhSdDtfChunkData
  {
    string Name { get; }

    GH_Structure<IGH_Goo> GH_Structure { get; }

    IDictionary<string, object> Attributes { get; }
  }
}
