/*
 * Carries the currency's remaining time and the shop. The time is written first as an int, then a
 * short count and one IchigoTrialCommodity bean per entry. Deserialize reads the int before the
 * count, matching that order field for field.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The Ichigo trial shop and the time its currency has left. Id 913261.
/// </summary>
public class ResIchigoTrialCommodityMessage : Message {
	private int _currencyLeftTime;
	private List<IchigoTrialCommodity> _ichigoCommodity = new List<IchigoTrialCommodity>();

	public ResIchigoTrialCommodityMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _currencyLeftTime);
		SerializeUtils.WriteShort(stream, (short)_ichigoCommodity.Count);
		foreach (var element in _ichigoCommodity) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_currencyLeftTime = SerializeUtils.ReadInt(stream);
		// A fresh list replaces the old one, so a list got from GetIchigoCommodity before reading
		// keeps its old entries.
		_ichigoCommodity = new List<IchigoTrialCommodity>();
		int _ichigoCommodityLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _ichigoCommodityLength; i++) {
			_ichigoCommodity.Add(SerializeUtils.ReadBean<IchigoTrialCommodity>(stream));
		}
	}

	public int CurrencyLeftTime {
		get { return _currencyLeftTime; }
		set { _currencyLeftTime = value; }
	}
	public List<IchigoTrialCommodity> GetIchigoCommodity() {
		return _ichigoCommodity;
	}
	public override int GetId() {
		return 913261;
	}
}
