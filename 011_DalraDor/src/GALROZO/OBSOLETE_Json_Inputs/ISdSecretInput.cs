namespace DalraDor
{
    /// <summary>
    /// An input component giving a secret stored on the platform, found by its name; on a server the value is set from
    /// outside once the secret has been fetched.
    /// </summary>
    public interface ISdSecretInput
    {
        /// <summary>
        /// The name of the secret.
        /// </summary>
        string SecretName { get; }

        /// <summary>
        /// Sets the secret's value (expiring the component when it changed).
        /// </summary>
        void SetSecretValue(string value);
    }
}
