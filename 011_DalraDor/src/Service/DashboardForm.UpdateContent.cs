using Eto.Drawing;
using Eto.Forms;

namespace DalraDor.Service
{
    public partial class DashboardForm
    {
        private StatusWidget _statusWidget;

        /// <summary>
        /// Lays out the widgets the view model holds: the upload or the continue-setup widget above the status widget.
        /// </summary>
        private void UpdateContent()
        {
            if (_statusWidget == null)
                _statusWidget = new StatusWidget(ViewModel.StatusWidget);

            var layout = new DynamicLayout { DefaultSpacing = new Size(5, 5) };
            if (ViewModel.UploadWidget != null)
                layout.AddRow(new UploadModelWidget(ViewModel.UploadWidget));
            if (ViewModel.ContinueWidget != null)
                layout.AddRow(new ContinueSetupWidget(ViewModel.ContinueWidget));
            layout.AddRow(_statusWidget);
            Content = layout;
        }
    }
}
