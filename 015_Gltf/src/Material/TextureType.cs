namespace ElviDex.Public.Material
{
    public enum TextureType
    {
        Unknown,
        Color,
        Metalness,
        Roughness,
        Bump,
        Normal,
        Transparency,
        Environment,
        Emissive
    }
}
