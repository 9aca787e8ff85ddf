namespace CyroNor.Common
{
    /// <summary>
    /// Where a component instance came from: placed by the user from the component library (a new instance, which
    /// sets up its value lists and buttons), or read from a file or a copy.
    /// </summary>
    public enum ComponentInstanceSource
    {
        UserAddedFromLibrary,
        Reader
    }
}
