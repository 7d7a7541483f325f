/*
 * Messages report an id and read and write themselves on streams; MessageEvent wraps an event
 * whose + and - operators add and remove handlers.
 */
using System.IO;

public class MessageEvent{
	public delegate void MessageDelegate(Message msg);
	private event MessageDelegate messageEvent;

	public void Dispatch(Message msg){
		if (null != messageEvent) 
			messageEvent(msg);
	}

	/// <summary>
	/// Both operators change and return the same instance, so `e += handler` keeps e the same
	/// wrapper.
	/// </summary>
	public static MessageEvent operator +(MessageEvent element, MessageDelegate msgDelegate) {
		element.messageEvent += msgDelegate;
		return element;
	}

	public static MessageEvent operator -(MessageEvent element, MessageDelegate msgDelegate) {
		element.messageEvent -= msgDelegate;
		return element;
	}
}

public abstract class Message : IMessageSerialize {
	public abstract int GetId();
	public abstract void Serialize(Stream stream);
	public abstract void Deserialize(Stream stream);
}
