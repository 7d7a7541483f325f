/*
 * A message carrying a result code and a nested player info bean. Serialize writes the int then
 * the bean, and Deserialize reads them in the same order, handing the bean's reading to
 * SerializeUtils.ReadBean.
 */
using System.IO;

public class ResViewPlayerInfoMessage : Message
{
private int _result;
private PlayerSyncSimpleInfo _playerSyncSimpleInfo;

	public ResViewPlayerInfoMessage() {
	}

	public override void Serialize(Stream stream)
	{
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteBean(stream, _playerSyncSimpleInfo);
	}

	public override void Deserialize(Stream stream)
	{
		_result = SerializeUtils.ReadInt(stream);
		_playerSyncSimpleInfo = SerializeUtils.ReadBean<PlayerSyncSimpleInfo>(stream);
	}

public int Result
{
	set
	{
		_result = value;
	}
	get
	{
		return _result;
	}
}

public PlayerSyncSimpleInfo PlayerSyncSimpleInfo
{
	set
	{
		_playerSyncSimpleInfo = value;
	}
	get
	{
		return _playerSyncSimpleInfo;
	}
}

	public override int GetId() {
		return 223101;
	}
}
