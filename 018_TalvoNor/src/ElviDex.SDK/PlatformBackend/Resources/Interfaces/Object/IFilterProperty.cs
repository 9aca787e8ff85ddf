namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Filter property.
/// </summary>
/// <typeparam name="T">Class of the collection.</typeparam>
public interface IFilterProperty<T>
{
  /// <summary>
  /// Name of the property to be filtered for.
  /// </summary>
  public string PropertyName { get; }

  /// <summary>
  /// The query collection this filter operator is part of.
  /// </summary>
  public IFilterQueryCollection<T> Collection { get; }

  /// <summary>
  /// The entity handling the query.
  /// </summary>
  public IQueriable<T> SourceObject { get; }
}
