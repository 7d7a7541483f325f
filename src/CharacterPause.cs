/*
 * Pauses a UI grid's repositioning while a character panel shows the soul pieces for this
 * component's reward item, then resumes it. Awake gets the shared panel from the UI manager and
 * subscribes to its open-finished event. When this object is enabled during a reposition and the
 * item's pieces are enough, OnEnable pauses the grid and opens the panel. The handler resumes the
 * grid only while this object is active.
 */
using UnityEngine;

public class CharacterPause : MonoBehaviour
{
    public UIGridSpecControl gridControl;

    public ItemIconInfo item;


    OpenClosePanel _characterShowPanel;


    void Awake()
    {
        if (item == null || gridControl == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("character pause bind errors");
            }
            return;
        }
        _characterShowPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.CharacterShowingPanel);
        _characterShowPanel.OnOpenFinishedEvent += OnCharacterShowPanelClosed;
    }

    void OnDestroy()
    {
        if (_characterShowPanel != null)
        {
            _characterShowPanel.OnOpenFinishedEvent -= OnCharacterShowPanelClosed;
        }
    }


    public void SetItemInfo( LotteryRewardItem itemInfo  )
    {
        item.SetItem(IconSystemId.Item, itemInfo.ItemId, itemInfo.ItemCount, 0);
    }

    void OnEnable()
    {
        if (!gridControl.Grid.IsRepositioning)
        {
            return;
        }

        var id = item.ItemId;
        var count = item.ItemCount;

        if (LotteryMgr.IsEnoughSoulPieces(id, count))
        {
            gridControl.PauseReposition();
            _characterShowPanel.Open(false, new SoulPieceInfo(id, count,true,true));
        }
    }



    void OnCharacterShowPanelClosed()
    {
        // An object that is inactive in the hierarchy returns here and skips ResumeReposition.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        gridControl.ResumeReposition();
    }
}
