namespace ElviDex.Public.Aws.ClientFactory
{
    /// <summary>
    /// Makes AWS clients for the "DalraDor" profile. The clients are returned as object
    /// (callers cast them to Amazon.S3.IAmazonS3 and Amazon.DynamoDBv2.IAmazonDynamoDB); null if the profile is missing.
    /// </summary>
    public interface IAwsClientFactoryPublic
    {
        /// <summary>
        /// An Amazon.S3.IAmazonS3 client, or null.
        /// </summary>
        object GetS3Client();

        /// <summary>
        /// An Amazon.DynamoDBv2.IAmazonDynamoDB client for the given region (null: the profile's region), or null.
        /// </summary>
        object GetDynamoDBv2Client(string region = null);
    }
}
