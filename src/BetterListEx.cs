/// <summary>
/// Growable buffer the widgets fill with their vertices, uvs and colours (NGUI's BetterList
/// pattern): buffer holds size valid items.
/// </summary>
public class BetterListEx<T>
{
    public T[] buffer;
    public int size;

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            System.Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length << 1);
        }
        buffer[size++] = item;
    }
}
