/// <summary>
/// Single-method contract exposing a parameterless Destroy that returns nothing.
/// </summary>
public interface IDestroy
{
    void Destroy();
}
