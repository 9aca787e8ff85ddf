/*
 * Lays out the upload dialog's status panel as an Eto DynamicLayout: a progress bar, a read-only
 * message log, a red error label and a row with a cancel button and three action buttons. Each
 * control binds to a StatusWidgetViewModel, so text, visibility, enablement and progress follow
 * the view model, and each button click is forwarded to the matching view-model method.
 */
using Eto.Drawing;
using Eto.Forms;
using DalraDor.Service.Ui;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DalraDor.Service
{
    public class StatusWidget : DynamicLayout
    {
        private StatusWidgetViewModel ViewModel { get { return this.DataContext as StatusWidgetViewModel; } }
        private SdRichTextArea _textArea;
        private ProgressBar _progressBar;
        private Label _errorLabel;
        private Button _cancelButton;
        private Button _action1Button;
        private Button _action2Button;
        private Button _action3Button;

        public StatusWidget(StatusWidgetViewModel viewModel)
        {
            // DataContext is set first because the later bindings and click handlers reach the
            // view model through the ViewModel property, which casts DataContext.
            DataContext = viewModel;
            DefaultSpacing = new Size(5, 5);

            _textArea = new SdRichTextArea() { ReadOnly = true, TextAlignment = TextAlignment.Left, Wrap = true, Size = new Size(-1, 100) };
            _textArea.Bind(c => c.Text, viewModel, vm => vm.Messages);
            _textArea.AcceptsTab = false;
            // Scrolling to the end on each text change keeps the newest message in view whenever
            // the bound Messages text is updated.
            _textArea.TextChanged += (s, e) => { _textArea.ScrollToEnd(); };

            // The bar starts indeterminate with a 0 to 100 range; the two bindings below let the
            // view model switch it to a determinate value.
            _progressBar = new ProgressBar { MinValue = 0, MaxValue = 100, Indeterminate = true };
            _progressBar.Bind(c => c.Value, ViewModel, vm => vm.ProgressValue);
            _progressBar.Bind(c => c.Indeterminate, ViewModel, vm => vm.IsProgressIndeterminate);

            // elements for error label
            _errorLabel = new Label
            {
                TextColor = Colors.Red
            };
            _errorLabel.Bind(c => c.Text, viewModel, vm => vm.ErrorMessage);

            // elements for cancel button
            _cancelButton = new Button();
            _cancelButton.Bind(c => c.Visible, ViewModel, vm => vm.AllowCancelling);
            _cancelButton.Bind(c => c.Enabled, ViewModel, vm => vm.CancelButtonEnabled);
            _cancelButton.Bind(c => c.Text, ViewModel, vm => vm.CancelButtonText);
            // Each click handler reads ViewModel when the click happens, so it calls whatever view
            // model DataContext holds at that moment.
            _cancelButton.Click += (s, e) => { ViewModel.OnCancel(); };

            // elements for action1 button
            _action1Button = new Button();
            _action1Button.Bind(c => c.Visible, ViewModel, vm => vm.Action1ButtonVisible);
            _action1Button.Bind(c => c.Text, ViewModel, vm => vm.Action1ButtonText);
            _action1Button.Click += (s, e) => { ViewModel.OnAction1(); };

            // elements for action2 button
            _action2Button = new Button();
            _action2Button.Bind(c => c.Visible, ViewModel, vm => vm.Action2ButtonVisible);
            _action2Button.Bind(c => c.Text, ViewModel, vm => vm.Action2ButtonText);
            _action2Button.Click += (s, e) => { ViewModel.OnAction2(); };

            // elements for action3 button
            _action3Button = new Button();
            _action3Button.Bind(c => c.Visible, ViewModel, vm => vm.Action3ButtonVisible);
            _action3Button.Bind(c => c.Text, ViewModel, vm => vm.Action3ButtonText);
            _action3Button.Click += (s, e) => { ViewModel.OnAction3(); };

            // add elements to widget
            AddRow(_progressBar);
            AddRow(new Label { Text = "Messages"});
            // Both scale flags are set, so the message area takes the spare width and height when
            // the form is resized.
            Add(_textArea, true, true);
            AddRow(_errorLabel);
            // The null entries on both sides of the row act as Eto spacers that take up the free
            // width, centring the four buttons.
            AddSeparateRow(null, _cancelButton, _action1Button, _action2Button, _action3Button, null);
        }
    }
}
