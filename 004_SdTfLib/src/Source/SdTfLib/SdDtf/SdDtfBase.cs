/*
 * Holds a property kind and a serial number that stays -1 until assigned.
 */
namespace ElviDex.Public.SdDtf
{
  public class SdDtfPropertyId : ISdDtfPropertyId
  {
    public SdDtfPropertyId(string type)
    {
      this.Type = type;
      this.Serial = -1;
    }

    public int Serial
    {
      get;
      set;
    }

    private string Type { get; set; }
  }
}
