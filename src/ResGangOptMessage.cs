using System.IO;

/// <summary>
/// The result Ret (a GangOperationResult) of the operation Opt (a GangOperation); Res is JSON such as
/// {"gangId":12} for refusals and exits. Id 909274.
/// </summary>
public class ResGangOptMessage : Message {
	private int _opt;
	private int _ret;
	private string _res;

	public ResGangOptMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _opt);
		SerializeUtils.WriteInt(stream, _ret);
		SerializeUtils.WriteString(stream, _res);
	}

	public override void Deserialize(Stream stream) {
		_opt = SerializeUtils.ReadInt(stream);
		_ret = SerializeUtils.ReadInt(stream);
		_res = SerializeUtils.ReadString(stream);
	}

	public int Opt {
		get { return _opt; }
		set { _opt = value; }
	}
	public int Ret {
		get { return _ret; }
		set { _ret = value; }
	}
	public string Res {
		get { return _res; }
		set { _res = value; }
	}
	public override int GetId() {
		return 909274;
	}
}
