/*
 * Declares two read-only flags: running on the cloud server and disabling headless worker mode.
 */
namespace ElviDex.Public.InstanceInfo
{
    public interface IInstanceInfoPublicProvider
    {
        bool RunningOnElviDexCloudServer { get; }
        bool DisableHeadlessElviDexWorkerMode { get; }
    }
}
