namespace CyroNor.Mappings;

public static class TimestampExtensions
{
  /// <summary>
  /// A platform timestamp (seconds since 1970-01-01 UTC) as a UTC date and time; no timestamp gives none.
  /// </summary>
  public static DateTime? ToDateTime(this long? secondsSinceEpoch)
  {
    return secondsSinceEpoch.HasValue ? DateTimeOffset.FromUnixTimeSeconds(secondsSinceEpoch.Value).UtcDateTime : null;
  }
}
