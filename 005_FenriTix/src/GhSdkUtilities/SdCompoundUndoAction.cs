/*
 * Groups several Grasshopper canvas edits (objects added, input wiring changed, objects moved)
 * into a single undo step. Callers work through the recorder, and each Record call snapshots the
 * current sources of a parameter or the current pivot of an object, so it must be made before that
 * change is applied. Disposing the recorder registers the one action with the document's undo
 * utility. Undo first snapshots the present wires and pivots for redo, then removes the added
 * objects and restores the recorded state. Redo replays those redo snapshots.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;
using GH_IO.Serialization;
namespace ElviDex.Public.Grasshopper.Utilities
{
    internal class SdCompoundUndoAction : ISdCompoundUndoAction, IGH_UndoAction
    {
        /// <summary>
        /// Snapshot of one input parameter's sources, which the collection expression copies into a
        /// new list so that later rewiring leaves it unchanged.
        /// </summary>
        private class WireState { 
            public IGH_Param Target { get; set; }
            public List<IGH_Param> Sources { get; set; }
        }

        /// <summary>
        /// Snapshot of one attributes object's pivot; PointF is a struct, so the stored value stays
        /// fixed when the object later moves.
        /// </summary>
        private class PivotState
        {
            public IGH_Attributes Attributes { get; set; }
            public System.Drawing.PointF Pivot { get; set; }
        }

        private readonly List<IGH_DocumentObject> _addedObjects = new();
        /// <summary>
        /// The undo lists hold the state before the edit and are filled by the Record calls. The
        /// redo lists are filled by Undo with the state it finds just before it restores.
        /// </summary>
        private readonly List<WireState> _undoWires = new();
        private readonly List<WireState> _redoWires = new();
        private readonly List<PivotState> _undoPivots = new();
        private readonly List<PivotState> _redoPivots = new();
        public bool ExpiresSolution => true;
        public bool ExpiresDisplay => true;
        public GH_UndoState State { get; set; }
        /// <summary>
        /// Duplicate records are ignored, so an object added once is removed once on undo.
        /// </summary>
        public void RecordAddedObject(IGH_DocumentObject obj) {
            if (!_addedObjects.Contains(obj)) {
                _addedObjects.Add(obj);
            }
        }
        public void RecordParamSources(IGH_Param target)
        {
            // Only the first snapshot per parameter is kept, so recording the same target again
            // after a change still restores the state from before the first change.
            if (!_undoWires.Any(w => w.Target == target))
            {
                _undoWires.Add(new WireState { 
                    Target = target, 
                    Sources = [.. target.Sources] });
            }
        }
        public void RecordObjectPosition(IGH_DocumentObject obj)
        {
            // Objects without attributes are skipped. Duplicates are detected by attributes
            // instance, and the first pivot recorded wins.
            if (obj?.Attributes != null && !_undoPivots.Any(p => p.Attributes == obj.Attributes)) {
                _undoPivots.Add(new PivotState
                {
                    Attributes = obj.Attributes,
                    Pivot = obj.Attributes.Pivot
                });
            }
        }
        public void Undo(GH_Document doc)
        {
            // The redo snapshot is rebuilt on every undo, capturing the edited state before the
            // code below overwrites it. Redo depends on this, because its lists stay empty until
            // Undo has run.
            _redoWires.Clear();
            foreach (var wireState in _undoWires) {
                _redoWires.Add(new WireState
                {
                    Target = wireState.Target,
                    Sources = [.. wireState.Target.Sources],
                });
            }
            _redoPivots.Clear();
            foreach (var pivotState in _undoPivots)
            {
                _redoPivots.Add(new PivotState {
                    Attributes = pivotState.Attributes,
                    Pivot = pivotState.Attributes.Pivot
                });
            }
            foreach (IGH_DocumentObject addedObject in _addedObjects)
            {
                // The check skips objects already gone from the document, and removal passes
                // updateSolution false so that no solution is started here.
                if (doc.Objects.Contains(addedObject))
                {
                    doc.RemoveObject(addedObject, updateSolution: false);
                }
            }
            foreach (var pivotState in _undoPivots)
            {
                pivotState.Attributes.Pivot = pivotState.Pivot;
                pivotState.Attributes.ExpireLayout();
            }
            foreach (var wireState in _undoWires) {
                // Clearing before re-adding makes the restored source list exactly the recorded
                // one, in recorded order, rather than a merge with the current wires.
                wireState.Target.RemoveAllSources();
                foreach (var prevSource in wireState.Sources) {
                    wireState.Target.AddSource(prevSource);
                }
            }
            State = GH_UndoState.redo;
        }

        public void Redo(GH_Document doc)
        {
            // Added objects are put back before pivots and wires are restored, so wires that point
            // at them can be remade.
            foreach (IGH_DocumentObject addedObject in _addedObjects)
            {
                doc.AddObject(addedObject, false, int.MaxValue);
            }
            foreach (var pivotState in _redoPivots)
            {
                pivotState.Attributes.Pivot = pivotState.Pivot;
                pivotState.Attributes.ExpireLayout();
            }
            foreach (var wireState in _redoWires)
            {
                wireState.Target.RemoveAllSources();
                foreach (var prevSource in wireState.Sources)
                {
                    wireState.Target.AddSource(prevSource);
                }
            }
            State = GH_UndoState.undo;
        }
        public bool Read(GH_IReader reader)
        {
            /* This action should not be persistent */
            return true;
        }
        public bool Write(GH_IWriter writer)
        {
            /* This action should not be persistent */
            return true;
        }
    }

    internal class SdCompoundUndoActionRecorder : ISdCompoundUndoActionRecorder
    {
        private readonly GH_Document _doc;
        private readonly string _name;
        private readonly SdCompoundUndoAction _action = new();

        /// <summary>
        /// name becomes the label of the undo record. When doc is null, Dispose records nothing.
        /// </summary>
        public SdCompoundUndoActionRecorder(string name, GH_Document doc) {
            _name = name;
            _doc = doc;
        }
        public void RecordAddedObject(IGH_DocumentObject obj)
        {
            _action.RecordAddedObject(obj);
        }
        public void RecordParamSources(IGH_Param target)
        {
            _action.RecordParamSources(target);
        }
        public void RecordObjectPosition(IGH_DocumentObject obj)
        {
            _action.RecordObjectPosition(obj);
        }
        /// <summary>
        /// Registers the whole compound action as one undo step, so every edit recorded before
        /// disposal is undone and redone together.
        /// </summary>
        public void Dispose()
        {
            _doc?.UndoUtil.RecordEvent(_name, _action);
        }
    }
}
