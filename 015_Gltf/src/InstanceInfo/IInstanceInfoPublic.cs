/*
 * Declares read-only flags for running on the cloud server, running in headless worker mode, and
 * forcing that mode for local testing.
 */
namespace ElviDex.Public.InstanceInfo
{
    public interface IInstanceInfoPublic
    {
        bool RunningOnElviDexCloudServer { get; }
        bool RunningInHeadlessElviDexWorkerMode { get; }
        bool ForceHeadlessElviDexWorkerModeForLocalTesting { get; }
    }
}
