/*
 * Carries one sdTF chunk between Grasshopper and the asset builder: a goo data tree, the chunk
 * name and its attribute dictionary, all fixed at construction because the setters are private.
 */
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  public class GhSdDtfChunkData : IGhSdDtfChunkData
  {
    public GhSdDtfChunkData( GH_Structure< IGH_Goo > tree, string name, IDictionary<string, object> attributes )
    {
      GH_Structure = tree;
      Name = name;
      Attributes = attributes;
    }

    public string Name { get; private set; }

    public GH_Structure<IGH_Goo> GH_Structure { get; private set; }

    public IDictionary<string, object> Attributes { get; private set; }

  } 
}
