namespace DalraDor
{
    /// <summary>
    /// The type a JSON input component reports for its value (<see cref="SdJsonInputComponentBase{Tvalue}.Type"/>).
    /// </summary>
    public enum SdJsonInputTypeEnum
    {
        /// <summary>
        /// Underlying values follow declaration order (0, 1, 2); reordering changes them.
        /// </summary>
        Number,
        interaction,
        Drawing,
    }
}
