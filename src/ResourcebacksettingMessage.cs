/// <summary>
/// The resource retrieve settings as they come off the wire. RetrieveMgr attaches to the event
/// OnResourcebacksettingMessage and reads the message as ResResourcebacksettingMessage, so the class
/// the event is named after is a ResResourcebacksettingMessage with the same id and layout; the id
/// table takes this one because it has the event.
/// </summary>
public class ResourcebacksettingMessage : ResResourcebacksettingMessage
{
}
