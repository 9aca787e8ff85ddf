using System;
using System.IO;

namespace ElviDex.Public.Aws.InstanceInfo
{
    public class InstanceInfoAwsPublicSingleton : IInstanceInfoAwsPublic
    {
        private bool? _RunningOnEC2;

        /// <summary>
        /// EC2 machines say so in their firmware: the hypervisor UUID (Xen) starts with "ec2",
        /// the system vendor (Nitro) is "Amazon EC2".
        /// </summary>
        public bool RunningOnEC2
        {
            get
            {
                if (_RunningOnEC2 == null)
                {
                    _RunningOnEC2 = StartsWith("/sys/hypervisor/uuid", "ec2")
                        || StartsWith("/sys/devices/virtual/dmi/id/sys_vendor", "Amazon EC2");
                }
                return _RunningOnEC2.Value;
            }
        }

        private static bool StartsWith(string path, string start)
        {
            try
            {
                return File.Exists(path) && File.ReadAllText(path).StartsWith(start, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
