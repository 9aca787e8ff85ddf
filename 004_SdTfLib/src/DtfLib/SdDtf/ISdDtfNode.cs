/*
 * A node of an sdTF tree: named, with child nodes, data items, a type hint and attributes.
 */
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfNode : ISdDtfBase, IHasTypeHint
  {
    string Name { get; }
    IEnumerable<ISdDtfNode> Nodes { get; }
    IEnumerable<ISdDtfDataItem> Items { get; }
    ISdDtfAttributes Attributes { get; }
  }
}
