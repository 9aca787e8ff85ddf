using ElviDexAppEditor.ViewModels;
using DalraDor.Editor;

namespace DalraDor.ContextMenu
{
    /// <summary>
    /// The event handlers for the <see cref="AddTextInputSideMenu"/>
    /// </summary>
    public class AddTextInputSideMenuEvents
    {
        /// <summary>
        /// Delegate for the ok button 
        /// </summary>
        public System.Action<string> OnCommit;
        /// <summary>
        /// Delegate for the cancel button 
        /// </summary>
        public System.Action OnCancel;
        /// <summary>
        /// Delegate commiting the changes to the character limit 
        /// </summary>
        public System.Action<int> OnMaxLengthCommit;
        /// <summary>
        /// Delegate registering a failed character limit 
        /// </summary>
        public System.Action<string> OnMaxLengthCommitFailed;
        /// <summary>
        /// Delegate for character limit cancel button 
        /// </summary>
        public System.Action OnMaxLengthCancelled;
    }
}
