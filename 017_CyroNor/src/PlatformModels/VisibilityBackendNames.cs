namespace CyroNor.Models
{
    /// <summary>
    /// The platform's names of the visibilities (<see cref="ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum"/>), as the
    /// models and saved states carry them.
    /// </summary>
    public static class VisibilityBackendNames
    {
        public const string Public = "public";
        public const string Organization = "organization";
        public const string Private = "private";
    }
}
