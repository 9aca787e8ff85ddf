namespace ElviDex.Common.Attributes
{
    /// <summary>
    /// Which object attributes are taken over when attributes are converted (e.g. from and to Rhino objects).
    /// </summary>
    public interface IAttributeInclusionSettings
    {
        bool Name { get; set; }
        bool Layer { get; set; }
        bool NestedLayer { get; set; }
        bool ObjectColor { get; set; }
        bool PlotColor { get; set; }
        bool PlotWeight { get; set; }
        bool Material { get; set; }
        bool UserText { get; set; }

        /// <summary>
        /// If true, user text wins over a reserved attribute of the same key.
        /// </summary>
        bool UserTextPriority { get; set; }
    }
}
