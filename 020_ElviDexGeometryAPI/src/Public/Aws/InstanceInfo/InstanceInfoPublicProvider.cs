/*
 * Answers the cloud-server question by passing through the injected AWS instance info's EC2 flag.
 */
using ElviDex.Public.InstanceInfo;

namespace ElviDex.Public.Aws.InstanceInfo
{
    public class InstanceInfoPublicProvider : IInstanceInfoPublicProvider
    {
        public IInstanceInfoAwsPublic InstanceInfoAwsPublic { private get; set; }

        public bool RunningOnElviDexCloudServer
        {
            // InstanceInfoAwsPublic must be set before this is read.
            get { return InstanceInfoAwsPublic.RunningOnEC2; }
        }

        public bool DisableHeadlessElviDexWorkerMode => false;
    }
}
