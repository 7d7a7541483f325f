/*
 * Carries a list of GirlDayRefreshInfo beans. Serialize writes a short count and then each bean in
 * list order, and Deserialize reads that same layout into a fresh list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The girls' daily dating state after the day's refresh. Id 910261.
/// </summary>
public class ResGirlDayRefreshMessage : Message {
	private List<GirlDayRefreshInfo> _infos = new List<GirlDayRefreshInfo>();

	public ResGirlDayRefreshMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_infos.Count);
		foreach (var element in _infos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	/// <summary>
	/// A new list is built here, so a list fetched earlier through GetInfos keeps its old contents.
	/// </summary>
	public override void Deserialize(Stream stream) {
		_infos = new List<GirlDayRefreshInfo>();
		int _infosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _infosLength; i++) {
			_infos.Add(SerializeUtils.ReadBean<GirlDayRefreshInfo>(stream));
		}
	}

	public List<GirlDayRefreshInfo> GetInfos() {
		return _infos;
	}
	public override int GetId() {
		return 910261;
	}
}
