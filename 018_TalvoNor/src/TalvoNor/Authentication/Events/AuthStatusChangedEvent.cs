using System;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Delegate for event raised when the authentication status changes.
    /// </summary>
    public delegate void AuthStatusChangedEventHandler(object sender, AuthStatusChangedEventArgs e);

    /// <summary>
    /// Event arguments for authentication status changed events.
    /// </summary>
    public class AuthStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Whether the user is authenticated or not at the moment of the event.
        /// </summary>
        public bool IsAuthenticated { get; private set; }

        /// <summary>
        /// Constructs a new AuthStatusChangedEventArgs instance.
        /// </summary>
        /// <param name="isAuthenticated"><see cref="IsAuthenticated"/></param>
        public AuthStatusChangedEventArgs(bool isAuthenticated)
        {
            IsAuthenticated = isAuthenticated;
        }
    }
}
