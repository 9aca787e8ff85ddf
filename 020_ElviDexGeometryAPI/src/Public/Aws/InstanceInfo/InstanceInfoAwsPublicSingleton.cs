using System;
using System.IO;

namespace ElviDex.Public.Aws.InstanceInfo
{
    public class InstanceInfoAwsPublicSingleton : IInstanceInfoAwsPublic
    {
        private bool? _RunningOnEC2;

        /// <summary>
        /// EC2 machines say so in their firmware: the hypervisor UUID (Xen) starts with "ec2",
        /// the system vendor (Nitro) is "Amazon EC2". The environment variable SD_RUNNING_ON_EC2 (true/false) decides instead when set.
        /// </summary>
        public bool RunningOnEC2
        {
            get
            {
                if (_RunningOnEC2 == null)
                {
                    _RunningOnEC2 = bool.TryParse(Environment.GetEnvironmentVariable("SD_RUNNING_ON_EC2"), out var setting)
                        ? setting
                        : StartsWith("/sys/hypervisor/uuid", "ec2")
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
