/*
 * Shows or hides one named widget inside a UI panel. Each call asks UIManager for the panel of
 * targetPanel, reads that panel's SpecTransformList, looks up targetWidget in it and sets the
 * found object's active flag. It returns quietly when any link in that chain is missing.
 */
using UnityEngine;

public class ActiveGameObjectInPanelAction : MonoBehaviour
{
	[SerializeField]
	public PanelType targetPanel;

	[SerializeField]
	public string targetWidget;


	/// <summary>
	/// When no panel is chosen this only warns in debug builds; the component stays enabled, so
	/// Active and Deactive still try their lookups.
	/// </summary>
	private void Awake()
	{
		if (targetPanel == PanelType.None)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ActiveGameObjectInPanelAction Target Panel is None");
			}
			return;
		}
	}

	public void Active()
	{
		OpenClosePanel panel = UIManager.Instance.GetPanel(targetPanel);
		if (panel == null)
		{
			return;
		}
		SpecTransformList list = panel.GetComponent<SpecTransformList>();
		if (list == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("Can't Find SpecTransformList Script");
			}
			return;
		}
		Transform target = list.GetTransform(targetWidget);
		if (target == null)
		{
			return;
		}
		target.gameObject.SetActive(true);
	}

	public void Deactive()
	{
		OpenClosePanel panel = UIManager.Instance.GetPanel(targetPanel);
		if (panel == null)
		{
			return;
		}
		SpecTransformList list = panel.GetComponent<SpecTransformList>();
		if (list == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("Can't Find SpecTransformList Script");
			}
			return;
		}
		Transform target = list.GetTransform(targetWidget);
		if (target == null)
		{
			return;
		}
		target.gameObject.SetActive(false);
	}
}
