/*
 * Carries a list of SpringCombination beans as a short count followed by each bean in order.
 * Deserialize mirrors that layout and builds a fresh list, so the getter only reflects the latest
 * read.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The lucky combinations of the hot spring. Id 910280.
/// </summary>
public class ResRefreshLuckyCombinationsMessage : Message
{
    private List<SpringCombination> _springCombinations = new List<SpringCombination>();

    public ResRefreshLuckyCombinationsMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count travels as a short, so more than 32767 combinations cannot come back whole.
        SerializeUtils.WriteShort(stream, (short)_springCombinations.Count);
        for (int i = 0; i < _springCombinations.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _springCombinations[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _springCombinations = new List<SpringCombination>();
        // If the count read is zero or negative the loop never runs and the list stays empty.
        short springCombinationsCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < springCombinationsCount; i++)
        {
            _springCombinations.Add(SerializeUtils.ReadBean<SpringCombination>(stream));
        }
    }

    public List<SpringCombination> GetSpringCombinations()
    {
        return _springCombinations;
    }

    public override int GetId()
    {
        return 910280;
    }
}
