/*
 * Provides the change-notification base for the upload dialog's view models, plus a
 * model-selection view model and a variant with three button callbacks. BaseModelViewModel seeds
 * itself from a Grasshopper document: it selects the first model, if any, and derives a model name
 * from the document's display name or file name. Every ModelName assignment, including the one in
 * the constructor, passes through the same 5 to 50 character clamp and raises PropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SDK = ElviDex.SDK;

namespace DalraDor.Service
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public delegate void ButtonEventHandler();

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class BaseModelViewModel : BaseViewModel
    {
        public const int MAX_MODEL_NAME_LENGTH = 50;
        public const int MIN_MODEL_NAME_LENGTH = 5;

        public BaseModelViewModel(
            Grasshopper.Kernel.GH_Document document,
            List<SDK.PlatformBackend.DTO.ModelPublicDto> models = null)
        {
            Document = document;
            Models = models ?? new List<SDK.PlatformBackend.DTO.ModelPublicDto>();

            SelectedModelId = Models.FirstOrDefault()?.Id;

            // A name ending in '*' loses that single trailing character before clamping, e.g.
            // 'Roof*' becomes 'Roof', which is four characters and so is padded to 'Roof-'.
            var name = document.DisplayName ?? System.IO.Path.GetFileNameWithoutExtension(document.FilePath);
            if (name.EndsWith("*"))
            {
                name = name.Substring(0, name.Length - 1);
            }
            this.ModelName = EnforceModelNameLengthBounds(name);
        }

        public Grasshopper.Kernel.GH_Document Document { get; }

        /// <summary>
        /// Padding runs before truncation, and only one can apply since the minimum is below the
        /// maximum; an empty name becomes '-----' and a 60-character name keeps its first 50
        /// characters.
        /// </summary>
        private string EnforceModelNameLengthBounds(string modelName)
        {
            // Pad right if needed
            if(modelName.Length < MIN_MODEL_NAME_LENGTH)
            {
                modelName = modelName.PadRight(MIN_MODEL_NAME_LENGTH, '-');
            }

            // Substring if needed
            if(modelName.Length > MAX_MODEL_NAME_LENGTH)
            {
                modelName = modelName.Substring(0, MAX_MODEL_NAME_LENGTH);
            }

            return modelName;
        }

        private string _ModelName = string.Empty;
        public string ModelName
        {
            get { return _ModelName; }
            set
            {
                // Override user set value to limit the length
                _ModelName = EnforceModelNameLengthBounds((value ?? ""));
                OnPropertyChanged(nameof(this.ModelName));
            }
        }

        public List<SDK.PlatformBackend.DTO.ModelPublicDto> Models { get; set; }

        public SDK.PlatformBackend.DTO.ModelPublicDto GetSelectedModel()
        {
            // Returns null when SelectedModelId is null or matches no model, which is the case
            // whenever Models is empty.
            return Models.Where(m => m.Id == SelectedModelId).FirstOrDefault();
        }

        public string SelectedModelId { get; set; }

        public bool HasModels => Models != null ? Models.Count > 0 : false;
    }

    public class ContinueSetupWidgetViewModel : BaseModelViewModel
    {
        public BaseViewModel.ButtonEventHandler OnContinue;
        public BaseViewModel.ButtonEventHandler OnIgnore;
        public BaseViewModel.ButtonEventHandler OnCancel;

        public ContinueSetupWidgetViewModel(
            Grasshopper.Kernel.GH_Document document,
            List<SDK.PlatformBackend.DTO.ModelPublicDto> models = null)
            : base(document, models)
        { }
    }
}
