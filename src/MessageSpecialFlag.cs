/// <summary>
/// Values run 0, 1, 2 in sequence, so they are not separate combinable bits.
/// </summary>
public enum MessageSpecialFlag : int
{
    None = 0,
    Compressed,
    Encrypted,
}
