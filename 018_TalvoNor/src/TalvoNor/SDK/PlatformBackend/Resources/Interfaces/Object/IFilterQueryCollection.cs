namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Filter query.
/// </summary>
/// <typeparam name="T">Class of the query.</typeparam>
public interface IFilterQueryCollection<T> : IQueryCollection
{
  /// <summary>
  /// Property to query for.
  /// </summary>
  public IFilterProperty<T> Property { get; }

  /// <summary>
  /// Update property.
  /// </summary>
  /// <param name="property">New property.</param>
  public void UpdateProperty(IFilterProperty<T> property);

  /// <summary>
  /// Add query.
  /// </summary>
  /// <param name="query">Query to be added.</param>
  public void AddQuery(IFilterQuery query);
}
