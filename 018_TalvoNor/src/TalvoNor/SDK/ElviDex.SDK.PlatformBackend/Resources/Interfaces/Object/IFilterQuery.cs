namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Filter operator.
/// </summary>
public interface IFilterQuery
{
  /// <summary>
  /// Prefix of the query string.
  /// </summary>
  public string Prefix { get; }
  /// <summary>
  /// Name of the property to be filtered for.
  /// </summary>
  public string PropertyName { get; }
  /// <summary>
  /// Query operator.
  /// </summary>
  public string Operator { get; }
  /// <summary>
  /// Value to be filtered for.
  /// </summary>
  public object Value { get; }
}
