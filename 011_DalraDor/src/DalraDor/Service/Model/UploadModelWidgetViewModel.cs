using Grasshopper.Kernel;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Service
{
    public class UploadModelWidgetViewModel : BaseModelViewModel
    {
        public const int MAX_COMMENT_LENGTH = 1000;

        private string _Comment = string.Empty;
        /// <summary>
        /// User comment that will be attached to the model version.
        /// </summary>
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                _Comment = EnforceCommentLengthBounds(value ?? "");
                OnPropertyChanged(nameof(Comment));
            }
        }

        private string EnforceCommentLengthBounds(string comment)
        {
            if (comment.Length > UploadModelWidgetViewModel.MAX_COMMENT_LENGTH)
            {
                comment = comment.Substring(0, MAX_COMMENT_LENGTH);
            }
            return comment;
        }

        private string _SelectedBackend;
        /// <summary>
        /// The selected backend system. Depends on model used and specified by the .gh file.
        /// </summary>
        public string SelectedBackend
        {
            get
            {
                return _SelectedBackend;
            }
            set
            {
                _SelectedBackend = value;
                OnPropertyChanged(nameof(SelectedBackend));
            }
        }

        /// <summary>
        /// The backend system to be used for creating a new model. Provided by the user via GUI.
        /// </summary>
        public string SelectedBackendForCreating
        {
            get;
            set;
        }

        /// <summary>
        /// If true a new model will be created on the backend.
        /// </summary>
        public bool CreateNewModel
        {
            get;
            set;
        }

        public delegate void UploadEventHandler(UploadModelWidgetViewModel e);
        /// <summary>
        /// Action which gets triggered once the user has approved the upload.
        /// </summary>
        public UploadModelWidgetViewModel.UploadEventHandler OnUpload;
        /// <summary>
        /// Action which gets triggered once the user has cancelled the upload.
        /// </summary>
        public BaseViewModel.ButtonEventHandler OnCancel;

        /// <summary>
        /// Backend systems available for selection.
        /// </summary>
        public List<BackendSystemDto> BackendSystems
        {
            get;
        }

        public UploadModelWidgetViewModel(GH_Document document, List<BackendSystemDto> backendSystems, BackendSystemDto defaultBackendSystem, List<ModelPublicDto> models = null) : base(document, models)
        {
            BackendSystems = backendSystems;

            this.SelectedBackend = defaultBackendSystem?.Alias ?? backendSystems.FirstOrDefault()?.Alias;
            this.SelectedBackendForCreating = this.SelectedBackend;

            this.CreateNewModel = Models.Count == 0;
        }

        /// <summary>
        /// Returns the backend system for the specified model
        /// </summary>
        /// <param name="modelId">Id of the model</param>
        public string GetModelBackend(string modelId)=>this.Models.Where(m => m.Id == modelId).FirstOrDefault()?.BackendSystem?.Alias;
        /// <summary>
        /// Returns the backend system of the selected model
        /// </summary>
        public string SelectedModelBackend => GetModelBackend(SelectedModelId);
    }
}
