/*
 * Builds the upload form: a model name or an existing model, a backend system, a comment, and
 * Cancel and Upload buttons that call OnCancel and OnUpload on UploadModelWidgetViewModel. When
 * HasModels is true, a radio list switches between two modes. Updating an existing model shows the
 * model drop-down with its read-only comment and locks the backend to that model's backend.
 * Creating a new model shows the name box and unlocks the backend. Without models, only the
 * create-new fields exist. Name, backend and model selections are bound two-way to DataContext,
 * and OnDataContextChanged points both drop-downs at the new data stores.
 */
using Eto.Drawing;
using Eto.Forms;
using DalraDor.Service.Ui;
using System;
using System.Linq;

namespace DalraDor.Service
{
    public class UploadModelWidget : DynamicLayout
    {
        /// <summary>
        /// Created only when HasModels is true, as are _modelDropDown and
        /// _selectedModelInfoTextArea. They stay null otherwise, which is why OnDataContextChanged
        /// checks _modelDropDown for null.
        /// </summary>
        private RadioButtonList _uploadNewModelButtonList;
        private const string ModelLabelUpdateExisting = "Model to update";
        private const string ModelLabelCreateNew = "Model name";
        private Label _modelLabel;
        private TextBox _modelNameTextBox;
        private DropDown _modelDropDown;
        private TextArea _selectedModelInfoTextArea;
        private DropDown _backendDropDown;
        private TextArea _commentTextArea;
        private Button _cancelButton, _uploadButton;

        private UploadModelWidgetViewModel ViewModel => DataContext as UploadModelWidgetViewModel;

        public UploadModelWidget(UploadModelWidgetViewModel viewModel)
        {
            DataContext = viewModel;
            DefaultSpacing = new Size(5, 5);

            // Starts with the create-new wording; the HasModels branch switches it to the update
            // wording because update is the default choice there.
            _modelLabel = new Label { Text = ModelLabelCreateNew };
            _modelNameTextBox = new SdTextBox { PlaceholderText = "Enter model name...", TextLengthMin = 5, TextLengthMax = 50 };

            _backendDropDown = new DropDown
            {
                ItemTextBinding = Binding.Property<ElviDex.SDK.PlatformBackend.DTO.BackendSystemDto, string>(b => b.Description),
                ItemKeyBinding = Binding.Property<ElviDex.SDK.PlatformBackend.DTO.BackendSystemDto, string>(b => b.Alias),
                DataStore = viewModel.BackendSystems
            };

            _commentTextArea = new SdTextArea { TextAlignment = TextAlignment.Left, Wrap = true, Size = new Size(-1, 100), TextLengthMax = 1000 };
            // Bound to the constructor's view model object rather than to DataContext, so unlike
            // the bindings at the end of the constructor it does not follow a later DataContext
            // change.
            _commentTextArea.Bind(c => c.Text, ViewModel, v => v.Comment, DualBindingMode.TwoWay);
            _commentTextArea.AcceptsTab = false;

            if (ViewModel.HasModels)
            {
                _modelLabel.Text = ModelLabelUpdateExisting;
                // Update is the default mode, and in that mode the backend comes from the chosen
                // model, so the user cannot change it.
                _backendDropDown.Enabled = false;

                _uploadNewModelButtonList = new RadioButtonList()
                {
                    Items =
                    {
                        new ListItem() { Text = "Update existing model", Key = "update" },
                        new ListItem() { Text = "Create new model", Key = "new" }
                    },
                    Spacing = new Size(15, 15),
                    SelectedKey = "update"
                };

                _modelDropDown = new DropDown
                {
                    ItemTextBinding = Binding.Property<ElviDex.SDK.PlatformBackend.DTO.ModelPublicDto, string>(m => $"{m.Title} ({m.Slug}, {(m.CreatedAt.HasValue ? DateTimeOffset.FromUnixTimeSeconds(m.CreatedAt.Value).ToLocalTime().ToString("yyyy-MM-dd HH:mm") : string.Empty)})"),
                    ItemKeyBinding = Binding.Property<ElviDex.SDK.PlatformBackend.DTO.ModelPublicDto, string>(m => m.Id),
                    DataStore = viewModel.Models,
                    Enabled = ViewModel.Models.Count > 1
                };

                var selectedModel = viewModel.GetSelectedModel() as ElviDex.SDK.PlatformBackend.DTO.ModelDto;
                _selectedModelInfoTextArea = new TextArea { Text = selectedModel?.Comment, Size = new Size(-1, 100), TextAlignment = TextAlignment.Left, Wrap = true, ReadOnly = true };


                // Hidden because update is preselected; the radio handler toggles it.
                _modelNameTextBox.Visible = false;


                // Choosing new shows the name box, hides the model drop-down and comment, enables
                // the backend and restores SelectedBackendForCreating as SelectedBackend. Choosing
                // update reverses this and applies SelectedModelBackend, leaving SelectedBackend
                // unchanged when that is null.
                _uploadNewModelButtonList.SelectedIndexChanged += (sender, e) =>
                {
                    var createNewModel = _uploadNewModelButtonList.SelectedKey == "new";
                    ViewModel.CreateNewModel = createNewModel;

                    _modelNameTextBox.Visible = createNewModel;
                    _modelDropDown.Visible = !createNewModel;
                    _modelLabel.Text = createNewModel ? ModelLabelCreateNew : ModelLabelUpdateExisting;
                    _backendDropDown.Enabled = createNewModel;
                    _selectedModelInfoTextArea.Visible = !createNewModel;

                    if (!createNewModel)
                    {
                        var modelBackendIndex = ViewModel.SelectedModelBackend;
                        if (modelBackendIndex is not null)
                            ViewModel.SelectedBackend = modelBackendIndex;
                    }
                    else
                        ViewModel.SelectedBackend = ViewModel.SelectedBackendForCreating;
                };
                _modelDropDown.SelectedIndexChanged += (sender, e) =>
                {
                    // A null backend from GetModelBackend leaves the current SelectedBackend in
                    // place; otherwise the backend drop-down follows the model through its two-way
                    // binding.
                    var modelBackendIndex = ViewModel.GetModelBackend(_modelDropDown.SelectedKey);
                    if (modelBackendIndex is not null)
                        ViewModel.SelectedBackend = modelBackendIndex;

                    var selectedModel = ViewModel.Models.Where(m => m.Id == _modelDropDown.SelectedKey).FirstOrDefault() as ElviDex.SDK.PlatformBackend.DTO.ModelDto;
                    _selectedModelInfoTextArea.Text = selectedModel?.Comment;
                };
                _backendDropDown.SelectedIndexChanged += (sender, e) =>
                {
                    // The pick is stored as SelectedBackendForCreating only in create-new mode, so
                    // backend changes made while an existing model is selected do not replace the
                    // choice kept for a new model.
                    if (_uploadNewModelButtonList.SelectedKey == "new")
                        ViewModel.SelectedBackendForCreating = _backendDropDown.SelectedKey;
                };
            }
            _cancelButton = new Button { Text = "Cancel" };
            _cancelButton.Click += (sender, e) =>
            {
                ViewModel.OnCancel?.Invoke();
            };
            _uploadButton = new Button { Text = "Upload" };
            _uploadButton.Click += (sender, e) =>
            {
                // The whole view model is passed, carrying name, backend, comment, model Id and
                // CreateNewModel for the upload.
                ViewModel.OnUpload?.Invoke(ViewModel);
            };

            if (ViewModel.HasModels)
            {
                AddRow(_uploadNewModelButtonList);
                AddRow(_modelLabel);
                AddRow(_modelDropDown);
                AddRow(_modelNameTextBox);
                AddRow(_selectedModelInfoTextArea);
                AddRow(new Label { Text = "Backend" });
                AddRow(_backendDropDown);
                AddRow(new Label { Text = "Comment" });
                // Scaled in both directions, so the comment box takes the leftover space.
                Add(_commentTextArea, true, true);
            }
            else
            {
                AddRow(_modelLabel);
                AddRow(_modelNameTextBox);
                AddRow(new Label { Text = "Backend" });
                AddRow(_backendDropDown);
                AddRow(new Label { Text = "Comment" });
                Add(_commentTextArea, true, true);
            }

            // The leading null is a stretchable spacer that pushes both buttons to the right edge.
            AddSeparateRow(null, _cancelButton, _uploadButton);



            DataContextChanged += OnDataContextChanged;

            _modelNameTextBox.TextBinding.BindDataContext<UploadModelWidgetViewModel>(vm => vm.ModelName, DualBindingMode.TwoWay);
            _backendDropDown.SelectedKeyBinding.BindDataContext<UploadModelWidgetViewModel>(vm => vm.SelectedBackend, DualBindingMode.TwoWay);
            // The model binding is made only when the drop-down was created.
            if (ViewModel.HasModels)
                _modelDropDown.SelectedKeyBinding.BindDataContext<UploadModelWidgetViewModel>(vm => vm.SelectedModelId, DualBindingMode.TwoWay);
        }

        private void OnDataContextChanged(object sender, EventArgs e)
        {
            var vm = this.ViewModel;
            if (vm is null)
                return;

            if (_backendDropDown is not null) _backendDropDown.DataStore = vm.BackendSystems;
            if (_modelDropDown is not null) _modelDropDown.DataStore = vm.Models;
        }
    }
}
