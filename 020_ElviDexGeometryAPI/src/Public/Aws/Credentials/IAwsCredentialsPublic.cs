using Amazon;
using Amazon.Runtime;

namespace ElviDex.Public.Aws.Credentials
{
    /// <summary>
    /// The AWS profile the plug-ins use, from the usual AWS configuration (the shared credentials and config files).
    /// </summary>
    public interface IAwsCredentialsPublic
    {
        /// <summary>
        /// Name of the profile ("DalraDor").
        /// </summary>
        string ProfileName { get; }

        /// <summary>
        /// The profile's credentials and region (null if it names none); false if the configuration has no such profile.
        /// </summary>
        bool TryGetCredentials(out AWSCredentials credentials, out RegionEndpoint region);
    }
}
