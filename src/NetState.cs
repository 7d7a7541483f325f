/// <summary>
/// Disconnected is 0, so a default state reads as disconnected; Droped is 3.
/// </summary>
public enum NetState
{
    Disconnected = 0,
    Connecting,       
    Connected,
    Droped
}
