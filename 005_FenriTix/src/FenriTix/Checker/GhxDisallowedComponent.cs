using System;

namespace ElviDex.Public.Grasshopper.Checker
{
    /// <summary>
    /// Standard class to represent parsed Grasshopper disallowed components.
    /// </summary>
    public class GhxDisallowedComponent : GhxComponent, IGhxDisallowedComponent
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="_id">The Id of the component.</param>
        /// <param name="_name">The name of the component.</param>
        /// <param name="_lib">The Id of the providing library.</param>
        /// <param name="_bIsScriptComponent">Flag determining if this this component a standard C# or VisualBasic script component. Hence no contributed component.</param>
        /// <param name="_libVer">The revision ov the library. Can be <c>null</c>.</param>
        public GhxDisallowedComponent(Guid _id, string _name, Guid _lib, bool _bIsScriptComponent = false, string _libVer = null) : base(_id, _name, _lib, _libVer)
        {
            this.IsScriptComponent = _bIsScriptComponent;
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="_id">The Id of the component.</param>
        /// <param name="_name">The name of the component.</param>
        /// <param name="_lib">The Id of the providing library.</param>
        /// <param name="_bIsScriptComponent">Flag determining if this this component a standard C# or VisualBasic script component. Hence no contributed component.</param>
        /// <param name="_reason">The reason why the respective component was classified as disallowed.</param>
        /// <param name="_libVer">The revision ov the library. Can be <c>null</c>.</param>
        public GhxDisallowedComponent(Guid _id, string _name, Guid _lib, bool _bIsScriptComponent, string _reason, string _libVer = null) : base(_id, _name, _lib, _libVer)
        {
            this.IsScriptComponent = _bIsScriptComponent;
            this.Reason = _reason;
        }

        /// <summary>
        /// Flag determining if this this component a standard C# or VisualBasic script component. Hence no contributed component.
        /// </summary>
        public bool IsScriptComponent { get; private set; }

        /// <summary>
        /// The reason why this component was classified as disallowed.
        /// </summary>
        public string Reason { get; private set; }

        public override bool Equals(IGhxComponent other)
        {
            IGhxDisallowedComponent dothercomponent = other as IGhxDisallowedComponent;

            if (dothercomponent == null)
                return false;

            if (!base.Equals(other))
                return false;
            if (!this.IsScriptComponent.Equals(dothercomponent.IsScriptComponent))
                return false;

            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode() * 23 + IsScriptComponent.GetHashCode();
        }
    }
}
