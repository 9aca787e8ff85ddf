// Stand-in for Grasshopper's data trees (Grasshopper.Kernel.Data, Grasshopper.DataTree<T>): paths, structures of goo
// and trees of plain values, with sorted paths, flatten, graft, simplify and merging.
using System.Collections;
using System.Globalization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
  public enum GH_GraftMode { None = 0, GraftAll = 1, IgnoreNulls = 2, IgnoreInvalids = 3 }
  /// <summary>
  /// This enum has no CollapseLeadingOverlaps member, which Grasshopper's GH_SimplifyMode has as
  /// value 1 between None and CollapseAllOverlaps.
  /// </summary>
  public enum GH_SimplifyMode { None = 0, CollapseAllOverlaps = 2 }

  [Serializable]
  public class GH_Path : IComparable<GH_Path>, IEquatable<GH_Path>
  {
    int[] m_indices;
    public GH_Path() { m_indices = new int[0]; }
    public GH_Path(int index) { m_indices = new[] { index }; }
    public GH_Path(params int[] args) { m_indices = args == null ? new int[0] : (int[])args.Clone(); }
    public GH_Path(GH_Path other) { m_indices = (int[])other.m_indices.Clone(); }
    public GH_Path(GH_Path other, int append) { m_indices = other.m_indices.Concat(new[] { append }).ToArray(); }
    public int[] Indices { get => (int[])m_indices.Clone(); set => m_indices = value == null ? new int[0] : (int[])value.Clone(); }
    public int Length => m_indices.Length;
    public int this[int index] { get => m_indices[index]; set => m_indices[index] = value; }
    public bool Valid => m_indices.All(i => i >= 0);
    public GH_Path AppendElement(int element) => new GH_Path(this, element);
    public GH_Path PrependElement(int element) => new GH_Path(new[] { element }.Concat(m_indices).ToArray());
    public int CompareTo(GH_Path other)
    {
      if (other is null) return 1;
      for (int i = 0; i < Math.Min(Length, other.Length); i++) if (m_indices[i] != other.m_indices[i]) return m_indices[i].CompareTo(other.m_indices[i]);
      return Length.CompareTo(other.Length);
    }
    public bool Equals(GH_Path other) => other is object && m_indices.SequenceEqual(other.m_indices);
    public override bool Equals(object obj) => obj is GH_Path p && Equals(p);
    public override int GetHashCode() { int h = 17; foreach (var i in m_indices) h = h * 31 + i; return h; }
    public static bool operator ==(GH_Path a, GH_Path b) => a is null ? b is null : a.Equals(b);
    public static bool operator !=(GH_Path a, GH_Path b) => !(a == b);
    public override string ToString() => "{" + string.Join(";", m_indices.Select(i => i.ToString(CultureInfo.InvariantCulture))) + "}";
    public static bool TryParse(string str, out GH_Path path)
    {
      path = null;
      if (str == null) return false;
      var s = str.Trim().TrimStart('{').TrimEnd('}').Trim();
      if (s.Length == 0) { path = new GH_Path(); return true; }
      var parts = s.Split(';', ',');
      var idx = new int[parts.Length];
      for (int i = 0; i < parts.Length; i++) if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out idx[i])) return false;
      path = new GH_Path(idx); return true;
    }
  }

  /// <summary>The shape both GH_Structure and DataTree share: paths in order, each with a branch of items.</summary>
  internal class PathMap<T>
  {
    public readonly SortedList<GH_Path, List<T>> Map = new SortedList<GH_Path, List<T>>();
    public List<T> Ensure(GH_Path path) { if (!Map.TryGetValue(path, out var b)) { b = new List<T>(); Map.Add(new GH_Path(path), b); } return b; }
    public IEnumerable<T> All => Map.Values.SelectMany(b => b);
    public void Flatten(GH_Path target) { var all = All.ToList(); Map.Clear(); Ensure(target ?? new GH_Path(0)).AddRange(all); }
    /// <summary>Each item gets its own branch (its index appended to the path); skipped items keep no branch.</summary>
    public void Graft(bool keepEmptyBranches, Func<T, bool> skip = null)
    {
      var old = Map.ToList(); Map.Clear();
      foreach (var kv in old)
      {
        if (kv.Value.Count == 0) { if (keepEmptyBranches) Ensure(kv.Key); continue; }
        for (int i = 0; i < kv.Value.Count; i++) if (skip == null || !skip(kv.Value[i])) Ensure(kv.Key.AppendElement(i)).Add(kv.Value[i]);
      }
    }
    /// <summary>
    /// Any mode other than None strips only the indices that every path shares at its front.
    /// Grasshopper's CollapseAllOverlaps also removes indices that all paths share further along
    /// the path.
    /// </summary>
    public void Simplify(GH_SimplifyMode mode)
    {
      // remove the leading indices all paths share (keeping at least one index)
      if (mode == GH_SimplifyMode.None || Map.Count == 0) return;
      var paths = Map.Keys.ToList();
      int min = paths.Min(p => p.Length), lead = 0;
      while (lead < min - 1 && paths.All(p => p[lead] == paths[0][lead])) lead++;
      if (Map.Count == 1) lead = Math.Max(0, paths[0].Length - 1);
      if (lead == 0) return;
      var old = Map.ToList(); Map.Clear();
      foreach (var kv in old) Ensure(new GH_Path(kv.Key.Indices.Skip(lead).ToArray())).AddRange(kv.Value);
    }
    public void Reverse() { foreach (var b in Map.Values) b.Reverse(); }
  }

  /// <summary>The items of a structure, in path order.</summary>
  public interface IGH_StructureEnumerator : IEnumerable<IGH_Goo> { }

  internal sealed class StructureEnumerator : IGH_StructureEnumerator
  {
    readonly List<IGH_Goo> m_items;
    public StructureEnumerator(IEnumerable<IGH_Goo> items) { m_items = items.ToList(); }
    public IEnumerator<IGH_Goo> GetEnumerator() => m_items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public interface IGH_Structure
  {
    IList<GH_Path> Paths { get; }
    int PathCount { get; }
    int DataCount { get; }
    IList get_Branch(GH_Path path);
    IList get_Branch(int index);
    GH_Path get_Path(int index);
    bool PathExists(GH_Path path);
    IGH_StructureEnumerator AllData(bool skipNulls);
    void Flatten(GH_Path path = null);
    void Graft(GH_GraftMode mode);
  }

  public class GH_Structure<T> : IGH_Structure, IPathItems, GH_IO.GH_ISerializable, IEnumerable<T> where T : IGH_Goo
  {
    readonly PathMap<T> m_data = new PathMap<T>();
    public GH_Structure() { }
    public GH_Structure(GH_Structure<T> other, bool shallowCopy)
    {
      foreach (var kv in other.m_data.Map) m_data.Ensure(kv.Key).AddRange(shallowCopy ? kv.Value : kv.Value.Select(x => x == null ? x : (T)x.Duplicate()));
    }
    public IList<GH_Path> Paths => m_data.Map.Keys.ToList();
    public IList<List<T>> Branches => m_data.Map.Values.ToList();
    public int PathCount => m_data.Map.Count;
    public int BranchCount => m_data.Map.Count;
    public int DataCount => m_data.Map.Values.Sum(b => b.Count);
    public bool IsEmpty => DataCount == 0;
    public IList get_Branch(GH_Path path) => m_data.Map.TryGetValue(path, out var b) ? b : null;
    public IList get_Branch(int index) => m_data.Map.Values[index];
    public GH_Path get_Path(int index) => m_data.Map.Keys[index];
    public T FirstItem(bool ignoreNulls) => get_FirstItem(ignoreNulls);
    public T get_FirstItem(bool ignoreNulls) => ignoreNulls ? m_data.All.FirstOrDefault(x => x != null) : m_data.All.FirstOrDefault();
    public bool PathExists(GH_Path path) => m_data.Map.ContainsKey(path);
    public List<T> EnsurePath(GH_Path path) => m_data.Ensure(path);
    public void Append(T data) => Append(data, new GH_Path(0));
    public void Append(T data, GH_Path path) => m_data.Ensure(path).Add(data);
    public void AppendRange(IEnumerable<T> data) => AppendRange(data, new GH_Path(0));
    public void AppendRange(IEnumerable<T> data, GH_Path path) => m_data.Ensure(path).AddRange(data);
    public void Insert(T data, GH_Path path, int index)
    {
      var b = m_data.Ensure(path);
      while (b.Count < index) b.Add(default);
      b.Insert(index, data);
    }
    public void MergeStructure(GH_Structure<T> other) { foreach (var kv in other.m_data.Map) m_data.Ensure(kv.Key).AddRange(kv.Value); }
    public IGH_StructureEnumerator AllData(bool skipNulls) => new StructureEnumerator(m_data.All.Where(x => !skipNulls || x != null).Cast<IGH_Goo>());
    public void Clear() => m_data.Map.Clear();
    public void Flatten(GH_Path path = null) => m_data.Flatten(path);
    public void Graft(GH_GraftMode mode)
    {
      if (mode == GH_GraftMode.None) return;
      m_data.Graft(true, mode == GH_GraftMode.IgnoreNulls ? (x => x == null) : mode == GH_GraftMode.IgnoreInvalids ? (x => x == null || !x.IsValid) : (Func<T, bool>)null);
    }
    public void Simplify(GH_SimplifyMode mode) => m_data.Simplify(mode);
    public void Reverse() => m_data.Reverse();
    public GH_Structure<T> Duplicate() => new GH_Structure<T>(this, false);
    public override string ToString() => PathCount == 0 ? "Empty structure" : PathCount + " branches, " + DataCount + " items";
    IEnumerable<(GH_Path, IEnumerable<object>)> IPathItems.Items => m_data.Map.Select(kv => (kv.Key, kv.Value.Cast<object>()));
    public IEnumerator<T> GetEnumerator() => m_data.All.ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    public bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      writer.SetInt32("PathCount", PathCount);
      for (int p = 0; p < PathCount; p++)
      {
        var branch = writer.CreateChunk("Branch", p);
        branch.SetString("Path", get_Path(p).ToString());
        var items = m_data.Map.Values[p];
        branch.SetInt32("Count", items.Count);
        for (int i = 0; i < items.Count; i++)
        {
          if (items[i] == null) continue;
          var item = branch.CreateChunk("Item", i);
          item.SetString("TypeName", items[i].GetType().AssemblyQualifiedName);
          items[i].Write(item);
        }
      }
      return true;
    }
    public bool Read(GH_IO.Serialization.GH_IReader reader)
    {
      Clear();
      for (int p = 0; reader.ChunkExists("Branch", p); p++)
      {
        var branch = reader.FindChunk("Branch", p);
        GH_Path.TryParse(branch.GetString("Path"), out var path);
        var list = m_data.Ensure(path);
        var count = branch.GetInt32("Count");
        for (int i = 0; i < count; i++)
        {
          var item = branch.FindChunk("Item", i);
          var type = item == null ? null : Type.GetType(item.GetString("TypeName"));
          if (type == null) { list.Add(default); continue; }
          var goo = (T)Activator.CreateInstance(type); goo.Read(item); list.Add(goo);
        }
      }
      return true;
    }
  }

  /// <summary>What the solve loop needs from any tree (GH_Structure or DataTree) handed to SetDataTree.</summary>
  internal interface IPathItems
  {
    IEnumerable<(GH_Path, IEnumerable<object>)> Items { get; }
  }
}

namespace Grasshopper
{
  using Grasshopper.Kernel.Data;

  public interface IGH_DataTree
  {
  }

  /// <summary>A tree of plain values (what script components and SetDataTree use).</summary>
  public class DataTree<T> : IGH_DataTree, IPathItems
  {
    readonly PathMap<T> m_data = new PathMap<T>();
    public DataTree() { }
    public IList<GH_Path> Paths => m_data.Map.Keys.ToList();
    public int BranchCount => m_data.Map.Count;
    public List<T> Branch(GH_Path path) => m_data.Map.TryGetValue(path, out var b) ? b : null;
    public List<T> EnsurePath(GH_Path path) => m_data.Ensure(path);
    public void Add(T data) => Add(data, new GH_Path(0));
    public void Add(T data, GH_Path path) => m_data.Ensure(path).Add(data);
    public void MergeTree(DataTree<T> other) { foreach (var kv in other.m_data.Map) m_data.Ensure(kv.Key).AddRange(kv.Value); }
    public override string ToString() => "Tree {P:" + BranchCount + "}";
    IEnumerable<(GH_Path, IEnumerable<object>)> IPathItems.Items => m_data.Map.Select(kv => (kv.Key, kv.Value.Cast<object>()));
  }
}
