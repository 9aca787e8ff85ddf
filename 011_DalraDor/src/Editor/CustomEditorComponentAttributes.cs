using DalraDor.Editor;
using System;
using System.Drawing;
using System.Threading;

namespace DalraDor.Editor
{
    internal class CustomEditorComponentAttributes : Grasshopper.Kernel.Attributes.GH_ComponentAttributes
    {
        // this timer is used to give the reference manager proper feedback when the pivot has been moved.
        // for some reason the Pivot.Set method is called repeadedly by Grasshopper while dragging a component, 
        // in addition to these calls there is no way of telling whether the component moved or not from outside the assembly
        private System.Threading.Timer _timer;

        // when Grasshopper calls back after 1000 ms the Pivot.Set method we compare the current pivot with this last known pivot
        private PointF LastKnownPivot { get; set; }

        public CustomEditorComponentAttributes(Grasshopper.Kernel.IGH_Component comp) : base(comp)
        {
            LastKnownPivot = Pivot;
        }

        private void SetOrUpdatePivotNotificationCallback(int milliseconds)
        {
            if (this._timer == null)
            {
                TimerCallback tcb = this.TriggerUpdate;
                this._timer = new Timer(tcb, null, milliseconds, -1);
            }
            else
            {
                _timer.Change(milliseconds, -1);
            }
        }

        private void TriggerUpdate(object dummy)
        {
            // this is called from a different thread(timer)
            if (Pivot != LastKnownPivot)
            {
                OnPivotMoved(new PivotMovedEventArgs(Owner.InstanceGuid, Owner.ComponentGuid, LastKnownPivot, this.Pivot));
            }
        }

        public override PointF Pivot
        {
            get { return base.Pivot; }
            set
            {
                base.Pivot = value;

                if (Pivot != LastKnownPivot)
                {
                    SetOrUpdatePivotNotificationCallback(1000);
                }
            }
        }

        public event EventHandler PivotMoved;
        private void OnPivotMoved(PivotMovedEventArgs e)
        {
            PivotMoved?.Invoke(this, e);
            LastKnownPivot = new PointF(Pivot.X, Pivot.Y);
        }
    }
}
