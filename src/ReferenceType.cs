/// <summary>
/// Simple object to get around the reference limitation of C#.
/// </summary>
public class ReferenceType<T>
{
    public T value;
}
