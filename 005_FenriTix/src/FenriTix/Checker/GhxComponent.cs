using System;

namespace ElviDex.Public.Grasshopper.Checker
{
    /// <summary>
    /// Standard class to represent parsed Grasshopper definition components.
    /// </summary>
    public class GhxComponent : IGhxComponent
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="_id">The Id of the component.</param>
        /// <param name="_name">The name of the component.</param>
        /// <param name="_lib">The Id of the providing library.</param>
        /// <param name="_libVer">The revision ov the library. Can be <c>null</c>.</param>
        public GhxComponent(Guid _id, string _name, Guid _lib, string _libVer = null)
        {
            Id = _id;
            Name = _name != null ? _name : "";
            Lib = _lib;
            LibVer = _libVer;
        }

        /// <summary>
        /// The unique identifier of the component as assigned by Grasshopper.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// The name of the component.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The Id of the library this component belongs to as assigned by Grasshopper.
        /// </summary>
        public Guid Lib { get; private set; }

        /// <summary>
        /// The revision of the library the component belongs to. Can be <c>null</c>.
        /// </summary>
        public string LibVer { get; private set; }

        /// <summary>
        /// Virtual method to test the equality of components.
        /// </summary>
        /// <param name="other">Component to test the quality to.</param>
        /// <returns>The outcome of the equality test.</returns>
        public virtual bool Equals(IGhxComponent other)
        {
            if (this.Id != other.Id)
                return false;
            if (!this.Name.Equals(other.Name))
                return false;
            if (this.Lib != other.Lib)
                return false;
            if (this.LibVer != other.LibVer)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            int hashCode = 17;

            hashCode = hashCode * 23 + Id.GetHashCode();
            hashCode = hashCode * 23 + Name.GetHashCode();
            hashCode = hashCode * 23 + Lib.GetHashCode();
            hashCode = LibVer != null ? hashCode * 23 + LibVer.GetHashCode() : 0;

            return hashCode;
        }
    }
}
