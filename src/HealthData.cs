using System.IO;

/// <summary>
/// One day of missed stamina that can be retrieved: the date, the stamina and experience left and the times bought.
/// </summary>
public class HealthData : IMessageSerialize {
	private string _time;
	private int _healthTimes;
	private int _exp;
	private int _buyTimes;

	public HealthData() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _time);
		SerializeUtils.WriteInt(stream, _healthTimes);
		SerializeUtils.WriteInt(stream, _exp);
		SerializeUtils.WriteInt(stream, _buyTimes);
	}

	public void Deserialize(Stream stream) {
		_time = SerializeUtils.ReadString(stream);
		_healthTimes = SerializeUtils.ReadInt(stream);
		_exp = SerializeUtils.ReadInt(stream);
		_buyTimes = SerializeUtils.ReadInt(stream);
	}

	public string Time {
		get { return _time; }
		set { _time = value; }
	}
	public int HealthTimes {
		get { return _healthTimes; }
		set { _healthTimes = value; }
	}
	public int Exp {
		get { return _exp; }
		set { _exp = value; }
	}
	public int BuyTimes {
		get { return _buyTimes; }
		set { _buyTimes = value; }
	}
}
