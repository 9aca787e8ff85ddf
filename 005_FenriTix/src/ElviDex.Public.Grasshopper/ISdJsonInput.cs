namespace ElviDex.Public.Model
{
    /// <summary>
    /// An input component whose value is JSON text (drawn points, selections, gumball transformations).
    /// </summary>
    public interface ISdJsonInput
    {
        /// <summary>
        /// Sets the component's value from its JSON text; true if the value changed.
        /// </summary>
        bool SetDefaultValue(string strval, bool force, bool expire);
    }
}
