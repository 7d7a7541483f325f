using System.IO;

/// <summary>
/// One peerless super star of the warriors arena: the champion's ranking entry and when the title was won
/// (the list is shown newest first).
/// </summary>
public class PeerlessSuperStar : IMessageSerialize {
	private TopArenaRankingInfo _superStar = new TopArenaRankingInfo();
	private int _time;

	public void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _superStar);
		SerializeUtils.WriteInt(stream, _time);
	}

	public void Deserialize(Stream stream) {
		_superStar = SerializeUtils.ReadBean<TopArenaRankingInfo>(stream);
		_time = SerializeUtils.ReadInt(stream);
	}

	public TopArenaRankingInfo SuperStar {
		get { return _superStar; }
		set { _superStar = value; }
	}
	public int Time {
		get { return _time; }
		set { _time = value; }
	}
}
