/*
 * Shows one spring option. SetSpaInfo stores the spring id and fills the property labels from that
 * spring's buff attributes, and a click on btnChose raises OnChoseSpa with the stored id.
 */
using UnityEngine;

public class SpaChoseItem : MonoBehaviour 
{
	public UIButton btnChose;
	public UILabel[] propertyList;
	
	public delegate void OnChose(int id);
	public event OnChose OnChoseSpa;
	
	int _spaId;
	
	void Awake()
	{
		if(null == btnChose)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("SpaChoseItem component not bind");
			}
		}
		
		EventDelegate.Add(btnChose.onClick,new EventDelegate.Callback(OnChoseClick));
	}
	
	/// <summary>
	/// Fires only once SetSpaInfo has stored a non-zero id and a listener is subscribed, so a click
	/// before that does nothing.
	/// </summary>
	void OnChoseClick()
	{
		if(null != OnChoseSpa && 0 != _spaId)
		{
			OnChoseSpa(_spaId);
		}
	}
	
	public void SetSpaInfo(int spaId)
	{
		// The id is stored before the config lookup, so a click still reports it even when no
		// config is found and the labels are left unchanged.
		_spaId = spaId;
		SpringConfig config = HotSpringMgr.GetSpringConfig(spaId);
		if(null == config)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning(string.Format("can;t find springConfig:{0}",spaId));
			}
			return;
		}
		
		SystemBuffConfig bufferConfig = HotSpringMgr.GetSringBuffConfig(config.Buff);
		if(null != bufferConfig)
		{
			AttributeTypeValueEx[] list = bufferConfig.Attributes;
			// Label i shows attribute i. For example, three labels and two attributes show labels
			// 0 and 1 and hide label 2.
			for(int i=0;i<propertyList.Length;i++)
			{
				UILabel label = propertyList[i];
				if(i < list.Length)
				{
					AttributeTypeValueEx attriValue = list[i];
					string tempMessage = LanUtil.GetLanStr(CharacterAttributes.GetAttributeNameId((AttributeType)attriValue.type));
					label.text = string.Format(tempMessage,attriValue.value);
					label.gameObject.SetActive(true);
				}
				else
				{
					label.gameObject.SetActive(false);
				}
			}
		}
	}
}
