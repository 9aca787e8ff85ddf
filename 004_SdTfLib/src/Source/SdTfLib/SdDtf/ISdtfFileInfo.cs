/*
 * sdTF file information; every field is read-only except the version, which SetVersion sets.
 */
namespace ElviDex.Public.SdDtf
{
  public interface ISdtfFileInfo : ISdDtfBase
  {
    string Generator { get; }
    string Copyright { get; }
    string Version { get; }
    void SetVersion(string version);
    void SetVersion(uint majorVersion);
  }
}
