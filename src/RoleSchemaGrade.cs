/*
 * Serializable data row of six integers, which RoleSchemaGrades stores in a dictionary keyed by
 * ConfigId, so two rows that share a ConfigId make its OnAfterDeserialize throw when
 * Dictionary.Add meets the duplicate.
 */
using System;

[Serializable]
public class RoleSchemaGrade
{
	[UnityEngine.SerializeField]
	private int _configId;
	
	/// <summary>
	/// Private fields here persist only because each one carries [SerializeField], so removing the
	/// attribute drops that value from serialized data.
	/// </summary>
	[UnityEngine.SerializeField]
	private int _rTotalGrade;
	
	[UnityEngine.SerializeField]
	private int _sRTotalGrade;
	
	[UnityEngine.SerializeField]
	private int _sSRTotalGrade;
	
	[UnityEngine.SerializeField]
	private int _additionLevel;
	
	[UnityEngine.SerializeField]
	private int _addition;
	
	public int ConfigId {
		get {
			return _configId;
		}
		set {
			_configId = value;
		}
	}
	
	public int RTotalGrade {
		get {
			return _rTotalGrade;
		}
		set {
			_rTotalGrade = value;
		}
	}
	
	public int SRTotalGrade {
		get {
			return _sRTotalGrade;
		}
		set {
			_sRTotalGrade = value;
		}
	}
	
	public int SSRTotalGrade {
		get {
			return _sSRTotalGrade;
		}
		set {
			_sSRTotalGrade = value;
		}
	}
	
	public int AdditionLevel {
		get {
			return _additionLevel;
		}
		set {
			_additionLevel = value;
		}
	}
	
	public int Addition {
		get {
			return _addition;
		}
		set {
			_addition = value;
		}
	}
}
