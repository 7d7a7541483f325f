/// <summary>
/// Three integers: a buffer size, a read size and a special flag.
/// </summary>
public struct BufferInfo
{
    public int bufferSize;
    public int readSize;
    public int specialFlag;
}
