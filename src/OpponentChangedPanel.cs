/*
 * Sets this panel's label text each time its OpenClosePanel starts opening, choosing one of two
 * localized strings from the state that the opener passes in.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class OpponentChangedPanel : MonoBehaviour 
{
    public UILabel labelShowInfo;

    private OpenClosePanel _openClosePanel;
    void Awake () 
    {
        if (labelShowInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;    
        }
    }

    private void OnOpenStart(object param)
    {
        // The open parameter must be a boxed OpponentChangedState, or the cast throws. Player
        // selects the first string and every other value selects the second.
        OpponentChangedState opponentState = (OpponentChangedState)param;
        if (opponentState == OpponentChangedState.Player)
        {
            labelShowInfo.text = LanUtil.GetLanStr(2535);
        }
        else
        {
            labelShowInfo.text = LanUtil.GetLanStr(2547);
        }
    }

}
