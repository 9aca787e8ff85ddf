using Grasshopper.Kernel;

namespace CyroNor.Component.Others
{
    /// <summary>
    /// Runtime message levels the components use beyond Grasshopper's names: Default is a plain message (Blank).
    /// </summary>
    public enum GH_RuntimeMessageLevel_Extension
    {
        Default = GH_RuntimeMessageLevel.Blank
    }
}
