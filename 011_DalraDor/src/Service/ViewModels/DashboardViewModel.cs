/*
 * Aggregates the dashboard's child view models: the status widget is created once and never
 * replaced, while the upload and continue widgets can be swapped, each swap raising
 * PropertyChanged so the dashboard form rebuilds its content.
 */
namespace DalraDor.Service
{
    public class DashboardViewModel : BaseViewModel
    {
        private UploadModelWidgetViewModel _Upload;
        private ContinueSetupWidgetViewModel _Continue;

        public DashboardViewModel()
        {
            StatusWidget = new StatusWidgetViewModel();
        }

        public UploadModelWidgetViewModel UploadWidget
        {
            get { return _Upload; }
            set { _Upload = value; OnPropertyChanged(nameof(UploadWidget)); }
        }

        public ContinueSetupWidgetViewModel ContinueWidget
        {
            get { return _Continue; }
            set { _Continue = value; OnPropertyChanged(nameof(ContinueWidget)); }
        }

        public StatusWidgetViewModel StatusWidget { get; }
    }
}
