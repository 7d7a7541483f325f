/*
 * Test driver for the force-guide mask. It opens the force-guide panel through the UI manager,
 * then refreshes its hollow and arrow every frame from the inspector fields. When an NPC binder is
 * set, the binder's transform replaces the target, and its world position is converted to screen
 * space first.
 */
using UnityEngine;

[RequireComponent(typeof(ForceGuidePanel))]
public class UIMaskPanelTest : MonoBehaviour
{
    public Transform target;
    public NpcBinder npcBinder;
    public Vector2 hollowOffset;
    public float hollowSize;
    public ArrowDirection arrowDirection;
    public Vector2 arrowOffset;
    public int label;
    public bool isShowMask = true;

    private ForceGuidePanel _guidePanel;
    void Start()
    {
        _guidePanel = GetComponent<ForceGuidePanel>();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.ForceGuidePanel,false);
        if(npcBinder != null)
        {
            target = npcBinder.transform;
        }
    }
    void Update()
    {
        if (npcBinder != null)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(target.position);
            _guidePanel.RefreshMaskPanelV2(pos, hollowOffset, hollowSize, arrowDirection, arrowOffset, label, isShowMask);
        }
        else
        {
            // Without a binder, the target's world position is passed unconverted to the other
            // refresh method.
            _guidePanel.RefreshMaskPanel(target.position, hollowOffset, hollowSize, arrowDirection, arrowOffset, label, isShowMask);
        }
    }
}
