namespace ElviDex.SDK.GeometryBackend.DTO.Response
{
    public enum LibraryLicense
    {
        Unset,
        Expired,
        Alpha,
        Beta,
        Free,
        OpenSource,
        Trial,
        Commercial,
        Educational,
        Developer,
        Reseller,
        Other
    }

    public enum LoadingMechanism
    {
        Unknown = -1,  // This has to be -1, as the underlying (code) tping expects -1
        COFF = 1,
        Direct,
    }
}
