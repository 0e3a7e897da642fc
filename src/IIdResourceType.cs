/// <summary>
/// Exposes a resource's id, and the info interfaces here extend it with their own id type.
/// </summary>
public interface IIdResourceType<TId>
{
    TId id { get; }
}
