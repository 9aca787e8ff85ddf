/*
 * Holds the state a status panel binds to: a progress value, a message log, an error text, a
 * cancel button and up to three one-time action buttons. Every setter raises OnPropertyChanged,
 * and several cascade. A non-empty ErrorMessage enables cancelling, relabels the cancel button
 * Close and sets progress to 100, while an action label decides its button's visibility. The
 * constructor wires OnCancel, which flags IsCancelled and so disables the cancel button. It also
 * wires OnAction1 to OnAction3, each of which clears all three stored delegates before running its
 * own, so a delegate set by SetOneTimeAction runs at most once.
 */
using System;
using System.Collections.Generic;

namespace DalraDor.Service
{
    public class StatusWidgetViewModel : BaseViewModel
    {
        #region Progress

        /// <summary>
        /// Starts at -1, so a new panel shows indeterminate progress until UpdateProgress gets a
        /// value from 0 to 100.
        /// </summary>
        public int ProgressValue { get; private set; }

        /// <summary>
        /// Any value outside 0–100 counts as indeterminate: -1 or 150 give true, while 0 and 100
        /// give false.
        /// </summary>
        public bool IsProgressIndeterminate => ProgressValue < 0 || ProgressValue > 100;

        /// <summary>
        /// Both properties are notified because IsProgressIndeterminate is computed from
        /// ProgressValue and raises nothing itself.
        /// </summary>
        public void UpdateProgress(int value)
        {
            ProgressValue = value;
            OnPropertyChanged(nameof(ProgressValue));
            OnPropertyChanged(nameof(IsProgressIndeterminate));
        }

        #endregion



        #region Messages

        public string ErrorMessage
        {
            get => _ErrorMessage;
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));

                // Setting null or empty only notifies; it does not undo the Close label,
                // cancelling or progress set by an earlier error.
                if (!string.IsNullOrEmpty(value))
                {
                    AllowCancelling = true;
                    CancelButtonText = "Close";
                    UpdateProgress(100);
                }
            }
        }
        private string _ErrorMessage;

        public string Messages { get; private set; }

        public void AddMessage(string message)
        {
            if (message is null)
                return;

            // Null is ignored and only consecutive repeats are dropped, so adding A, A, B, A gives
            // A, B, A joined with newlines.
            if (_Messages.Count == 0 || message != _Messages[_Messages.Count - 1])
            {
                _Messages.Add(message);
                Messages = string.Join(Environment.NewLine, _Messages);
                OnPropertyChanged(nameof(Messages));
            }
        }

        public void ResetMessages()
        {
            _Messages.Clear();
            Messages = string.Empty;
            ErrorMessage = string.Empty;
            OnPropertyChanged(nameof(Messages));
            OnPropertyChanged(nameof(ErrorMessage));
        }

        /// <summary>
        /// Unlike ClearOnetimeAction, this restores the default Cancel label and leaves
        /// AllowCancelling and IsCancelled untouched.
        /// </summary>
        public void ClearActions()
        {
            Action1ButtonText = string.Empty;
            Action2ButtonText = string.Empty;
            Action3ButtonText = string.Empty;

            _Action1 = null;
            _Action2 = null;
            _Action3 = null;

            CancelButtonText = DefaultCancelButtonText;
        }

        private List<string> _Messages;

        #endregion



        #region Cancelling

        public StatusWidgetViewModel()
        {
            _Messages = new List<string>();

            Messages = string.Empty;
            _ErrorMessage = string.Empty;

            ProgressValue = -1;

            _CancelButtonText = DefaultCancelButtonText;
            OnCancel += () =>
            {
                IsCancelled = true;
                // While the label is still the default, the click is a cancel request and gets
                // logged; once an error has relabelled the button Close, nothing is added.
                if (CancelButtonText == DefaultCancelButtonText)
                    AddMessage("Cancelling...");
            };
            OnAction1 += () =>
            {
                // The delegate is copied before ClearOnetimeAction nulls the fields. Clearing
                // comes first so that an action which calls SetOneTimeAction keeps the new buttons
                // it sets.
                var action = _Action1;
                ClearOnetimeAction();
                action?.Invoke();
            };
            OnAction2 += () =>
            {
                var action = _Action2;
                ClearOnetimeAction();
                action?.Invoke();
            };
            OnAction3 += () =>
            {
                var action = _Action3;
                ClearOnetimeAction();
                action?.Invoke();
            };
        }

        public ButtonEventHandler OnCancel;

        public bool IsCancelled
        {
            get => _IsCancelled;
            private set
            {
                _IsCancelled = value;
                OnPropertyChanged(nameof(IsCancelled));

                // Cancelling disables the cancel button; only an AllowCancelling assignment sets
                // IsCancelled back to false.
                CancelButtonEnabled = !value;
            }
        }
        private bool _IsCancelled;

        public string CancelButtonText
        {
            get => _CancelButtonText;
            set
            {
                _CancelButtonText = value;
                OnPropertyChanged(nameof(CancelButtonText));
            }
        }
        private string _CancelButtonText;

        public bool CancelButtonEnabled
        {
            get => _CancelButtonEnabled;
            set
            {
                _CancelButtonEnabled = value;
                OnPropertyChanged(nameof(CancelButtonEnabled));
            }
        }
        private bool _CancelButtonEnabled = true;

        /// <summary>
        /// Any assignment, false included, clears IsCancelled and so re-enables the cancel button.
        /// </summary>
        public bool AllowCancelling
        {
            get => _AllowCancelling;
            set
            {
                _AllowCancelling = value;
                IsCancelled = false;
                OnPropertyChanged(nameof(AllowCancelling));
            }
        }
        private bool _AllowCancelling;

        #endregion



        #region Onetime actions

        /// <summary>
        /// A null or empty label hides its button. allowCancelling defaults to false, though the
        /// assignment still resets IsCancelled.
        /// </summary>
        public void SetOneTimeAction(string label1, string label2, string label3, Action action1, Action action2, Action action3, bool allowCancelling = false)
        {
            Action1ButtonText = label1;
            Action2ButtonText = label2;
            Action3ButtonText = label3;

            _Action1 = action1;
            _Action2 = action2;
            _Action3 = action3;

            AllowCancelling = allowCancelling;
        }

        public string Action1ButtonText
        {
            get => _Action1ButtonText;
            set
            {
                _Action1ButtonText = value;
                OnPropertyChanged(nameof(Action1ButtonText));

                Action1ButtonVisible = !string.IsNullOrEmpty(value);
            }
        }
        private string _Action1ButtonText = string.Empty;

        public string Action2ButtonText
        {
            get => _Action2ButtonText;
            set
            {
                _Action2ButtonText = value;
                OnPropertyChanged(nameof(Action2ButtonText));

                Action2ButtonVisible = !string.IsNullOrEmpty(value);
            }
        }
        private string _Action2ButtonText = string.Empty;

        public string Action3ButtonText
        {
            get => _Action3ButtonText;
            set
            {
                _Action3ButtonText = value;
                OnPropertyChanged(nameof(Action3ButtonText));

                Action3ButtonVisible = !string.IsNullOrEmpty(value);
            }
        }
        private string _Action3ButtonText = string.Empty;

        private void ClearOnetimeAction()
        {
            Action1ButtonText = string.Empty;
            Action2ButtonText = string.Empty;
            Action3ButtonText = string.Empty;

            _Action1 = null;
            _Action2 = null;
            _Action3 = null;

            // After an action fires, cancelling is allowed again and any earlier cancel flag is
            // cleared.
            AllowCancelling = true;
        }

        public bool Action1ButtonVisible
        {
            get => _Action1ButtonsVisible;
            set
            {
                _Action1ButtonsVisible = value;
                OnPropertyChanged(nameof(Action1ButtonVisible));
            }
        }
        private bool _Action1ButtonsVisible;

        public bool Action2ButtonVisible
        {
            get => _Action2ButtonsVisible;
            set
            {
                _Action2ButtonsVisible = value;
                OnPropertyChanged(nameof(Action2ButtonVisible));
            }
        }
        private bool _Action2ButtonsVisible;

        public bool Action3ButtonVisible
        {
            get => _Action3ButtonsVisible;
            set
            {
                _Action3ButtonsVisible = value;
                OnPropertyChanged(nameof(Action3ButtonVisible));
            }
        }
        private bool _Action3ButtonsVisible;

        public ButtonEventHandler OnAction1, OnAction2, OnAction3;

        /// <summary>
        /// Compared in the OnCancel handler to tell a cancel request from a Close click.
        /// </summary>
        private const string DefaultCancelButtonText = "Cancel";

        private Action _Action1, _Action2, _Action3;

        #endregion
    }
}
