/*
 * Implements the platform pipeline contract for Grasshopper, with a fixed client identity and
 * readiness checks that report success unconditionally.
 */
using ElviDex.Public.Pipeline;

namespace ElviDex.Public.Grasshopper.Pipeline
{
    public class GrasshopperPlatformPipelineSingleton : IPlatformPipeline
    {
        public string ClientId => "E3F8FF7E-AA8B-4968-A0F7-DF8E1DACDC79";

        public string ClientName => "Grasshopper";

        /// <summary>
        /// Each of the three readiness checks sets a null message and returns true, so callers
        /// never receive failure text from them.
        /// </summary>
        public bool IsPipelineClientInstalled(out string message)
        {
            message = null;
            return true;
        }

        public bool IsPipelineClientRunning(out string message)
        {
            message = null;
            return true;
        }

        public bool IsPipelineClientReadyForGetAndBake(out string message)
        {
            message = null;
            return true;
        }
    }
}
