namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// An entity whose properties can be filtered for in queries (see <see cref="QueryBuilder"/>).
/// </summary>
/// <typeparam name="T">Class of the entity.</typeparam>
public interface IQueriable<T>
{
}
