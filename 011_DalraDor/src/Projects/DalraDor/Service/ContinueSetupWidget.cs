/*
 * Lists the user's confirmed models in a drop-down, shows the chosen model's comment, and passes
 * Cancel, Ignore and Continue clicks to the matching callbacks on ContinueSetupWidgetViewModel.
 * The drop-down's key is bound two-way to SelectedModelId. Its SelectedIndexChanged handler looks
 * that key up in Models to refresh the read-only comment box. A DataContext change points the
 * drop-down at the new Models list.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Linq;

namespace DalraDor.Service
{
    public class ContinueSetupWidget : DynamicLayout
    {
        private DropDown _modelDropDown;
        private TextArea _selectedModelInfoTextArea;
        private Button _cancelButton, _ignoreButton, _continueButton;

        /// <summary>
        /// Null when DataContext holds something other than a ContinueSetupWidgetViewModel;
        /// OnDataContextChanged returns early in that case.
        /// </summary>
        private ContinueSetupWidgetViewModel ViewModel => DataContext as ContinueSetupWidgetViewModel;

        public ContinueSetupWidget(ContinueSetupWidgetViewModel viewModel)
        {
            DataContext = viewModel;
            DefaultSpacing = new Size(5, 5);


            // Create model drop down
            _modelDropDown = new DropDown
            {
                ItemTextBinding = Binding.Property<ElviDex.SDK.PlatformBackend.DTO.ModelPublicDto, string>(m => $"{m.Title} ({m.Slug}, {(m.CreatedAt.HasValue ? DateTimeOffset.FromUnixTimeSeconds(m.CreatedAt.Value).ToLocalTime().ToString("yyyy-MM-dd HH:mm") : string.Empty)})"),
                ItemKeyBinding = Binding.Property<ElviDex.SDK.PlatformBackend.DTO.ModelPublicDto, string>(m => m.Id),
                DataStore = viewModel.Models,
                Enabled = ViewModel.Models.Count > 1
            };
            // Items read as Title (Slug, CreatedAt as local yyyy-MM-dd HH:mm from Unix seconds,
            // empty when null). The key is the model Id, so SelectedModelId holds an Id, and
            // choosing is disabled unless there are at least two models.
            _modelDropDown.SelectedKeyBinding.BindDataContext<ContinueSetupWidgetViewModel>(vm => vm.SelectedModelId, DualBindingMode.TwoWay);



            // Create textarea for model comment
            var selectedModel = viewModel.GetSelectedModel() as ElviDex.SDK.PlatformBackend.DTO.ModelDto;
            // The comment shows only when the selected item is a ModelDto; any other item, or no
            // selection, leaves the box empty.
            _selectedModelInfoTextArea = new TextArea { Text = selectedModel?.Comment, Size = new Size(-1, 100), TextAlignment = TextAlignment.Left, Wrap = true, ReadOnly = true };
            _modelDropDown.SelectedIndexChanged += (sender, e) =>
            {
                // Takes the first model whose Id equals the new key; with no match the cast yields
                // null and the box is cleared.
                var selectedModel = ViewModel.Models.Where(m => m.Id == _modelDropDown.SelectedKey).FirstOrDefault() as ElviDex.SDK.PlatformBackend.DTO.ModelDto;
                _selectedModelInfoTextArea.Text = selectedModel?.Comment;
            };


            _cancelButton = new Button { Text = "Cancel" };
            _cancelButton.Click += (sender, e) =>
            {
                ViewModel.OnCancel?.Invoke();
            };

            _ignoreButton = new Button { Text = "Ignore", ToolTip = "Ignore the selected model" };
            _ignoreButton.Click += (sender, e) =>
            {
                ViewModel.OnIgnore?.Invoke();
            };

            _continueButton = new Button { Text = "Continue setup", ToolTip = "Continue setup of the selected model" };
            _continueButton.Click += (sender, e) =>
            {
                ViewModel.OnContinue?.Invoke();
            };



            // Exactly one model gives the singular sentence; any other count, zero included, gives
            // the plural one.
            AddRow(new Label { Text = ViewModel.Models.Count == 1 ? "One of your previously uploaded models was confirmed." : "Some of your previously uploaded models were confirmed." });
            AddRow(new Label { Text = "Confirmed models" });
            AddRow(_modelDropDown);
            AddRow(new Label { Text = "Comment" });
            AddRow(_selectedModelInfoTextArea);

            AddSpace();
            // The null entries are stretchable spacers that keep the three buttons centred.
            AddSeparateRow(null, _cancelButton, _ignoreButton, _continueButton, null);



            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, EventArgs e)
        {
            var vm = this.ViewModel;
            if (vm is null)
                return;

            if (_modelDropDown is not null) _modelDropDown.DataStore = vm.Models;
        }
    }
}
