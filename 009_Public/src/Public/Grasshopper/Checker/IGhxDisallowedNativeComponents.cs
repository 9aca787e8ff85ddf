namespace ElviDex.Public.Grasshopper.Checker
{
    /// <summary>
    /// An object exposing enumerable disallowed native components.
    /// </summary>
    public interface IGhxDisallowedNativeComponents
    {
        System.Collections.Generic.IEnumerable<IGhxDisallowedComponent> DisallowedNativeComponents { get; }
    }
}
