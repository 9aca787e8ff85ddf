namespace ElviDex.Public.Grasshopper.Checker
{
    public interface IGhxDisallowedComponent : IGhxComponent, System.IEquatable<IGhxComponent>
    {
        /// <summary>
        /// Indicated whether the component is a script component. Will be false if the component is a library
        /// component.
        /// </summary>
        bool IsScriptComponent { get; }

        /// <summary>
        /// The reason why the component is disallowed. Is empty if no reason is defined.
        /// </summary>
        string Reason { get; }
    }

    /// <summary>
    /// A typed factory for a <see cref="IGhxDisallowedComponent"/> instance
    /// </summary>
    public interface IGhxDisallowedComponentTypedFactory
    {
        IGhxDisallowedComponent CreateGhxDisallowedComponent(
            System.Guid _id,
            string _name,
            System.Guid _lib);

        IGhxDisallowedComponent CreateGhxDisallowedComponent(
            System.Guid _id,
            string _name,
            System.Guid _lib,
            bool _bIsScriptComponent);

        IGhxDisallowedComponent CreateGhxDisallowedComponent(
            System.Guid _id,
            string _name,
            System.Guid _lib,
            bool _bIsScriptComponent,
            string _reason);
    }
}
