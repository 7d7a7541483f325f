/*
 * A message with no payload: both methods touch nothing, so only its id matters.
 */
using System.IO;

public class ResRefreshGiftInfoMessage : Message
{

	public ResRefreshGiftInfoMessage() {
	}

	public override void Serialize(Stream stream)
	{
	}

	public override void Deserialize(Stream stream)
	{
	}

	public override int GetId() {
		return 223118;
	}
}
