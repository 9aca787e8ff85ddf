using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace DalraDor.Editor
{
    /// <summary>
    /// Data transfer object for queuing parameter update
    /// </summary>
    public class SdParamSynchronisationDTO
    {
        /// <summary>
        /// Parameter queued for addition/update
        /// </summary>
        public IGH_Param Source { get; set; }
        /// <summary>
        /// Is the source parameter supposed to be 'consumed'
        /// </summary>
        public bool ConsumeContent { get; set; }
        /// <summary>
        /// The source parameter's location index
        /// </summary>
        public int LocationIndex { get; set; }

        public SdParamSynchronisationDTO(IGH_Param source, bool consumeContent, int locationIndex)
        {
            Source = source;
            ConsumeContent = consumeContent;
            LocationIndex = locationIndex;
        }
    }
}
