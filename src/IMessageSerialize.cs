/*
 * Contract to write an object to a Stream and to read it back from one.
 */
using System.IO;

public interface IMessageSerialize
{
    void Serialize(Stream stream);

    void Deserialize(Stream stream);
}
