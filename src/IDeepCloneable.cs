/// <summary>
/// Generic contract whose DeepClone returns a value of the type parameter T.
/// </summary>
public interface IDeepCloneable<T>
{
    T DeepClone();
}
