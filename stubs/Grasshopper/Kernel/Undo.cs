// Stand-in for Grasshopper's undo system (Grasshopper.Kernel.Undo): records, an undo/redo server per document and the
// generic object action that restores an object from an archive of its state.
using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel.Undo.Actions;

namespace Grasshopper.Kernel.Undo
{
  public enum GH_UndoState { undo = 0, redo = 1 }

  public interface IGH_UndoAction : GH_ISerializable
  {
    bool ExpiresSolution { get; }
    bool ExpiresDisplay { get; }
    GH_UndoState State { get; }
    void Undo(GH_Document doc);
    void Redo(GH_Document doc);
  }

  public class GH_UndoRecord
  {
    readonly List<IGH_UndoAction> m_actions = new List<IGH_UndoAction>();
    public GH_UndoRecord(string name) { Name = name; Guid = Guid.NewGuid(); }
    public GH_UndoRecord(string name, IGH_UndoAction action) : this(name) { AddAction(action); }
    public string Name { get; }
    public Guid Guid { get; }
    public void AddAction(IGH_UndoAction action) { if (action != null) m_actions.Add(action); }
  }

  public class GH_UndoServer
  {
    readonly GH_Document m_doc;
    readonly Stack<GH_UndoRecord> m_undo = new Stack<GH_UndoRecord>();
    internal GH_UndoServer(GH_Document doc) { m_doc = doc; }
    /// <summary>
    /// Records are only pushed and the document marked modified; nothing in this stub pops a record
    /// or runs its actions, whereas Grasshopper's undo server performs undo and redo from its
    /// stacks.
    /// </summary>
    public void PushUndoRecord(GH_UndoRecord record) { m_undo.Push(record); m_doc.Modified(); }
    public Guid PushUndoRecord(string name, IGH_UndoAction action) { var r = new GH_UndoRecord(name, action); PushUndoRecord(r); return r.Guid; }
  }

  public class GH_UndoUtil
  {
    readonly GH_Document m_doc;
    internal GH_UndoUtil(GH_Document doc) { m_doc = doc; }
    public Guid RecordEvent(string name, IGH_UndoAction action) => m_doc.UndoServer.PushUndoRecord(name, action);
    public Guid RecordGenericObjectEvent(string name, IGH_DocumentObject obj) => RecordEvent(name, new GH_GenericObjectAction(obj));
  }

  public abstract class GH_UndoAction : IGH_UndoAction
  {
    public virtual bool ExpiresSolution => false;
    public virtual bool ExpiresDisplay => true;
    public GH_UndoState State { get; protected set; } = GH_UndoState.undo;
    public void Undo(GH_Document doc) { Internal_Undo(doc); State = GH_UndoState.redo; }
    public void Redo(GH_Document doc) { Internal_Redo(doc); State = GH_UndoState.undo; }
    protected abstract void Internal_Undo(GH_Document doc);
    protected abstract void Internal_Redo(GH_Document doc);
    public virtual bool Write(GH_IWriter writer) => true;
    public virtual bool Read(GH_IReader reader) => true;
  }
}

namespace Grasshopper.Kernel.Undo.Actions
{
  /// <summary>Restores an object's archived state (swapping it with the current one, so redo works the same way).</summary>
  public class GH_GenericObjectAction : GH_UndoAction
  {
    readonly Guid m_id; GH_Archive m_state;
    public GH_GenericObjectAction(IGH_DocumentObject obj) { m_id = obj.InstanceGuid; m_state = Archive(obj); }
    public override bool ExpiresSolution => true;
    static GH_Archive Archive(IGH_DocumentObject obj) { var a = new GH_Archive(); a.CreateTopLevelNode("UndoState"); a.AppendObject(obj, "Object"); return a; }
    void Swap(GH_Document doc)
    {
      var obj = doc.FindObject(m_id, false); if (obj == null) return;
      var current = Archive(obj); m_state.ExtractObject(obj, "Object"); m_state = current;
    }
    protected override void Internal_Undo(GH_Document doc) => Swap(doc);
    protected override void Internal_Redo(GH_Document doc) => Swap(doc);
  }
}

namespace Grasshopper.Kernel
{
  public enum GH_DataComparison { Longer = 1, ShorterOrEqual = 4, ShortestList = 5, LongestList = 6 }
}
