/*
 * Holds the name for the new player and moves it to and from a stream as one string. The name
 * starts empty, so a message sent before Name is set carries an empty string.
 */
using System.IO;

/// <summary>
/// Creates the account's player; the reply is ResCreatePlayerResultMessage.
/// </summary>
public class ReqCreatePlayerMessage : Message {
    private string _name = string.Empty; // Player name

    public ReqCreatePlayerMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteString(stream, _name);
    }

    public override void Deserialize(Stream stream) {
        _name = SerializeUtils.ReadString(stream);
    }

    public string Name {
        get {
            return this._name;
        }
        set {
            this._name = value;
        }
    }

    public override int GetId () {
        return 100204;
    }
}
