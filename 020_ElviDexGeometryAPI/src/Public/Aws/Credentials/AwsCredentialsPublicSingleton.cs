using Amazon;
using Amazon.Runtime;
using Amazon.Runtime.CredentialManagement;

namespace ElviDex.Public.Aws.Credentials
{
    public class AwsCredentialsPublicSingleton : IAwsCredentialsPublic
    {
        public string ProfileName => "DalraDor";

        /// <summary>
        /// Reads the profile anew on each call (the SDK's profile stores: ~/.aws/credentials and ~/.aws/config,
        /// or the files AWS_SHARED_CREDENTIALS_FILE and AWS_CONFIG_FILE name), so a profile configured later is found.
        /// </summary>
        public bool TryGetCredentials(out AWSCredentials credentials, out RegionEndpoint region)
        {
            credentials = null;
            region = null;
            var chain = new CredentialProfileStoreChain();
            if (!chain.TryGetProfile(ProfileName, out var profile) || !chain.TryGetAWSCredentials(ProfileName, out credentials))
                return false;
            region = profile.Region;
            return true;
        }
    }
}
