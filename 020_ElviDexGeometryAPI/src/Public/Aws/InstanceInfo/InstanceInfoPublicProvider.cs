using ElviDex.Public.InstanceInfo;

namespace ElviDex.Public.Aws.InstanceInfo
{
    public class InstanceInfoPublicProvider : IInstanceInfoPublicProvider
    {
        public IInstanceInfoAwsPublic InstanceInfoAwsPublic { private get; set; }

        public bool RunningOnElviDex
        {
            get { return InstanceInfoAwsPublic.RunningOnEC2; }
        }
    }
}
