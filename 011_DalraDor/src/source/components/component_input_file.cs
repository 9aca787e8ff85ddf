/*
 * Gives file input components a double-click editor. A left double-click inside the component
 * bounds opens FileInputForm, filled with the owner's file size limits and format lists.
 * Confirming the dialog writes the chosen size and checked formats back to the owner and
 * recomputes it.
 */
using System;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;

namespace DalraDor
{
    public class ElviDexFileInputComponentBaseAttributes : Grasshopper.Kernel.Attributes.GH_ComponentAttributes
    {
        public ElviDexFileInputComponentBaseAttributes(ElviDexFileInputComponentBase owner)
            :
            base(owner)
        {
        }
        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // The cast assumes these attributes belong to an ElviDexFileInputComponentBase, which
            // the constructor's parameter type requires.
            ElviDexFileInputComponentBase owner = (ElviDexFileInputComponentBase)Owner;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (Bounds.Contains(e.CanvasLocation))
                {
                    FileInputForm form = new FileInputForm();
                    form.SetMaximumFileSize(owner.maximum_file_size, owner.maximum_file_size_max, owner.default_file_size_max);
                    form.SetFileFormats(owner.allowed_file_formats, owner.selected_file_formats);
                    DialogResult res = form.ShowDialog(Grasshopper.Instances.DocumentEditor);
                    if (res == DialogResult.OK)
                    {
                        // The undo record is taken before the fields change, so undo restores the
                        // previous size and formats.
                        Owner.RecordUndoEvent("Default changed");
                        owner.maximum_file_size = form.GetMaximumFileSize();
                        owner.selected_file_formats = form.GetCheckedFileFormats();
                        Owner.ExpireSolution(true);
                    }
                    // Returned even when the dialog is cancelled, so the base handler never sees a
                    // left double-click inside the bounds.
                    return GH_ObjectResponse.Handled;
                }
            }
            return base.RespondToMouseDoubleClick(sender, e);
        }
    }
}
