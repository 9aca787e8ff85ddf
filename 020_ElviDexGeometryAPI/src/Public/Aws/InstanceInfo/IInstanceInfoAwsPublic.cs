namespace ElviDex.Public.Aws.InstanceInfo
{
    /// <summary>
    /// What is known about the AWS machine the code runs on.
    /// </summary>
    public interface IInstanceInfoAwsPublic
    {
        /// <summary>
        /// True when the code runs on an Amazon EC2 instance (a cloud worker), false on a user's machine.
        /// </summary>
        bool RunningOnEC2 { get; }
    }
}
