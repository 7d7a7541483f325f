/*
 * Fills the discovery header with the current level name and a row of treasure boxes. Box
 * instances are kept in a pool that grows to the configured count and hides extras. The first
 * OpenedChestNum boxes are unlocked.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class DiscoveryLevelNameBack : MonoBehaviour
{
    public UILabel _levelName;

    public UIGrid _boxUiGrid;

    public DiscoveryBoxControl _boxTemplate;

    private List<DiscoveryBoxControl> _boxList;

    private bool _isInitialized = false;

    /// <summary>
    /// If any binding is missing, _isInitialized is set to true, and that makes
    /// UpdateLevelNamePanel return at once for the life of the object.
    /// </summary>
    private void Start()
    {
        if (_levelName == null || _boxUiGrid == null || _boxTemplate == null)
        {
            _isInitialized = true;
            if (Global.DEBUG)
            {
                Debug.LogWarning("discoveryPanel playerInfo don't refresh");
            }
        }
    }

    public void UpdateLevelNamePanel()
    {
        if (_isInitialized)
        {
            return;
        }

        DiscoveryMgr discoveryMgr = Singleton<GameManager>.Instance.DiscoveryMgr;
        var discoveryInfo = discoveryMgr.CurDiscoveryInfo;
        if (discoveryInfo == null)
            return;

        var discoveryConfig = discoveryMgr.CurDiscoveryConfig;

        // The shared global builder is cleared before reuse so text left over from other callers
        // does not leak into the title.
        StringBuilder strBuilder = Global.defaultStringBuilder;
        strBuilder.Clear();
        _levelName.text = strBuilder.Append(LanUtil.GetLanStr(discoveryConfig.Name))
                                .Append("    Lv.")
                                .Append(discoveryInfo.DiscoveryId)
                                .ToString();

        int totalBoxCount = discoveryConfig.TreasureBox;
        int openedBoxCount = discoveryInfo.OpenedChestNum;
        // The first call creates exactly TreasureBox instances, and later calls only add what is
        // missing. Instances are never destroyed, only hidden.
        if (_boxList == null)
        {
            _boxList = new List<DiscoveryBoxControl>();
            for (int i = 1; i <= totalBoxCount; i++)
            {
                var itemBox = Instantiate(_boxTemplate);
                if (itemBox != null)
                {
                    itemBox.transform.parent = _boxUiGrid.transform;
                    itemBox.transform.localScale = Vector3.one;
                    itemBox.gameObject.SetActive(true);
                }
                _boxList.Add(itemBox);
            }
        }
        else if (_boxList.Count > totalBoxCount)
        {
            // For example, with 5 pooled boxes and a new count of 3, boxes 3 and 4 are hidden. The
            // final loop sets the same active state again.
            for (int i = totalBoxCount; i < _boxList.Count; i++)
            {
                var box = _boxList[i];
                if (box != null)
                    box.gameObject.SetActive(false);
            }
        }
        else if (_boxList.Count < totalBoxCount)
        {
            for (int i = _boxList.Count; i < totalBoxCount; i++)
            {
                var itemBox = Instantiate(_boxTemplate);
                if (itemBox != null)
                {
                    itemBox.transform.parent = _boxUiGrid.transform;
                    itemBox.transform.localScale = Vector3.one;
                    itemBox.gameObject.SetActive(true);
                }
                _boxList.Add(itemBox);
            }
        }

        for (int i = 0; i < _boxList.Count; i++)
        {
            var box = _boxList[i];
            if (box != null)
            {
                box.gameObject.SetActive(i < totalBoxCount);
                // Boxes with an index below OpenedChestNum are unlocked. For example, 2 opened out
                // of 4 unlocks boxes 0 and 1 and locks boxes 2 and 3.
                box.SetLock(i < openedBoxCount ? false : true);
                box.name = i.ToString();
            }
        }

        // Setting repositionNow makes the NGUI grid lay out its children again on its next update,
        // which picks up added or hidden boxes.
        _boxUiGrid.repositionNow = true;
    }
}
