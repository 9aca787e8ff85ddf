/*
 * Builds Amazon S3 and DynamoDB clients for the credentials profile that IAwsCredentialsPublic
 * names. The profile is looked up again on each call, and the result is null when the profile or
 * its credentials are not found. Both clients go through Configure, which attaches the profile and
 * a region when one is known. Callers receive object and must cast it.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.Runtime;
using Amazon.S3;
using ElviDex.Public.Aws.Credentials;

namespace ElviDex.Public.Aws.ClientFactory
{
    public class AwsClientFactoryPublicSingleton : IAwsClientFactoryPublic
    {
        public AwsClientFactoryPublicSingleton(IAwsCredentialsPublic awsCredentialsPublic)
        {
            AwsCredentialsPublic = awsCredentialsPublic;
        }

        private IAwsCredentialsPublic AwsCredentialsPublic { get; }

        public object GetS3Client()
        {
            if (!AwsCredentialsPublic.TryGetCredentials(out var credentials, out var region))
                return null;
            return new AmazonS3Client(credentials, Configure(new AmazonS3Config(), region));
        }

        public object GetDynamoDBv2Client(string region = null)
        {
            if (!AwsCredentialsPublic.TryGetCredentials(out var credentials, out var profileRegion))
                return null;
            // A region name given by the caller wins over the profile's region. With none given,
            // the profile's region is used, and that may itself be null.
            var endpoint = region == null ? profileRegion : RegionEndpoint.GetBySystemName(region);
            return new AmazonDynamoDBClient(credentials, Configure(new AmazonDynamoDBConfig(), endpoint));
        }

        /// <summary>
        /// The client takes the profile's settings as the SDK reads them, among them the service URL
        /// (endpoint_url in the profile, or the AWS_ENDPOINT_URL[_S3|_DYNAMODB] environment variables).
        /// </summary>
        private T Configure<T>(T config, RegionEndpoint region) where T : ClientConfig
        {
            config.Profile = new Profile(AwsCredentialsPublic.ProfileName);
            if (region != null)
                config.RegionEndpoint = region;
            return config;
        }
    }
}
