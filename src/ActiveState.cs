/// <summary>
/// Three states valued 0 to 2: not finished, finished and received.
/// </summary>
public enum ActiveState
{
    NotFinish,
    Finished,
    Received
}
