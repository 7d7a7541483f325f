/// <summary>
/// Single-method contract that maps a key path string to a full path string.
/// </summary>
public interface IPathCreater
{
    string GetFullPath(string keyPath);
}
