/// <summary>
/// Gets state as an object, and sets it from one, returning a bool.
/// </summary>
public interface ISerializableScenarioObject
{
    object Get();
    bool Set(object o);
}
