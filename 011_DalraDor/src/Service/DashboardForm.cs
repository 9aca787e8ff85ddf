/*
 * Builds the non-closable upload dialog around a DashboardViewModel, rebuilding its content on
 * every view-model property change and cancelling the status widget when the form closes.
 */
using Eto.Forms;

namespace DalraDor.Service
{
    public partial class DashboardForm : Form
    {
        public DashboardViewModel ViewModel { get { return this.DataContext as DashboardViewModel; } }

        public DashboardForm(DashboardViewModel viewModel)
        {
            Rhino.UI.EtoExtensions.UseRhinoStyle(this);

            AutoSize = true;
            Closeable = false;
            Size = new Eto.Drawing.Size(400, -1);
            // DataContext must be set before UpdateContent and the PropertyChanged subscription,
            // because the ViewModel property reads it back through a cast.
            DataContext = viewModel;
            Title = "Upload to ElviDex";
            Resizable = true;
            Maximizable = false;
            UpdateContent();

            ViewModel.PropertyChanged += (s, e) => { UpdateContent(); };

            Owner = Rhino.UI.RhinoEtoApp.MainWindow;
            Closing += (s, e) =>
            {
                // Checking IsCancelled first keeps OnCancel from being called again when the
                // status widget is already cancelled.
                if (!ViewModel.StatusWidget.IsCancelled)
                    ViewModel.StatusWidget.OnCancel();
            };
        }
    }
}
