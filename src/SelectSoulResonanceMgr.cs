/*
 * Holds up to three selected soul resonance ids in selection order and notifies listeners. Select
 * ignores duplicates and, when three are held, drops the oldest before appending; UnSelect removes
 * an id if it is present. Init replaces the contents with a copy of the caller's list, a first
 * login clears it, and ConfirmSelect only relays the caller's decision through ConfirmSelectEvent.
 */
using System.Collections.Generic;

public class SelectSoulResonanceMgr : GameSystem
{
    private List<int> _soulResonanceList = new List<int>();

    public SelectSoulResonanceMgr()
    {
        
    }

    public event Callback SelectEvent;

    public event Callback<bool> ConfirmSelectEvent;

    public List<int> SoulResonanceList
    {
        get { return _soulResonanceList; }
    }

    public override void Destroy()
    {  
    }

    public override void OnLogin(bool isInit)
    {
        if(!isInit)
        {
            return;
        }
        _soulResonanceList.Clear();
    }

    public void Init(List<int> soulResonanceList)
    {
        _soulResonanceList.Clear();
        // soulResonanceList must not be null, since AddRange throws on null.
        _soulResonanceList.AddRange(soulResonanceList);
    }

    public void Select(int soulResonanceId)
    {
        if(_soulResonanceList.Contains(soulResonanceId))
        {
            return;
        }

        // Example: with [a, b, c], selecting d removes a and gives [b, c, d].
        if(_soulResonanceList.Count == 3)
        {
            _soulResonanceList.RemoveAt(0);
        }

        _soulResonanceList.Add(soulResonanceId);
        if (SelectEvent != null)
        {
            SelectEvent();
        }
    }

    public void UnSelect(int soulResonanceId)
    {
        int index = _soulResonanceList.IndexOf(soulResonanceId);
        if(index < 0)
        {
            return;
        }
        _soulResonanceList.RemoveAt(index);
        if (SelectEvent != null)
        {
            SelectEvent();
        }
    }

    public bool IsSelected(int soulResonanceId)
    {
        return _soulResonanceList.Contains(soulResonanceId);
    }

    public void ConfirmSelect(bool isConfirm)
    {
        if (ConfirmSelectEvent != null)
        {
            ConfirmSelectEvent(isConfirm);
        }
    }

}
