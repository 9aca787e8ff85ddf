using Grasshopper.Kernel;
using System;

namespace ElviDex.Public.Grasshopper.Utilities
{
    /// <summary>
    /// Creates recorders of compound undo actions.
    /// </summary>
    public interface ISdGhUndoActionFactory
    {
        ISdCompoundUndoActionRecorder CreateCompoundUndoActionRecorder(string name, GH_Document doc);
    }

    /// <summary>
    /// One undo action made of the added objects, the changed wires and the moved objects recorded into it.
    /// </summary>
    public interface ISdCompoundUndoAction
    {
        void RecordAddedObject(IGH_DocumentObject obj);

        void RecordParamSources(IGH_Param target);

        void RecordObjectPosition(IGH_DocumentObject obj);
    }

    /// <summary>
    /// Records into a compound undo action; disposing it adds the action to the document's undo records.
    /// </summary>
    public interface ISdCompoundUndoActionRecorder : ISdCompoundUndoAction, IDisposable
    {
    }
}
