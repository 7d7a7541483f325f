/*
 * Keeps a grid of system buttons laid out. In Awake it gathers the SystemButton children of
 * whichever grid is bound, sets that grid to sort alphabetically, and subscribes to each button's
 * lock-state change. The grid is repositioned when the panel starts opening and, while it is open,
 * on each lock-state change.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemGridPanel : MonoBehaviour {
    public UIGrid systemGrid;
    public UIGridSpec systemGridSpec;

    private OpenClosePanel _openClosePanel;
    private List<SystemButton> _systemButtonList = new List<SystemButton>();

    void Awake() {
        // Awake stops only when both grids are missing. When both are bound, systemGrid is used.
        if (systemGrid == null && systemGridSpec == null) {
            if (Global.DEBUG) {
                Debug.LogError("SystemGridRefreshController component not bind!");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        if (_openClosePanel == null && Global.DEBUG) {
            Debug.LogWarning("OpenClosePanel not bind properly!");
        }

        // Relies on an OpenClosePanel on the same object.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        if (systemGrid != null) {
            // Alphabetic sorting orders the buttons by object name.
            systemGrid.GetComponentsInChildren(_systemButtonList);

            // 设置Grid为按Name排序
            systemGrid.sorting = UIGrid.Sorting.Alphabetic;
        } else {
            systemGridSpec.GetComponentsInChildren(_systemButtonList);

            // 设置Grid为按Name排序
            systemGridSpec.sorting = UIGridSpec.Sorting.Alphabetic;
        }

        var systemButtonCount = _systemButtonList.Count;
        for (int i = 0; i < systemButtonCount; i++) {
            // Only the buttons found here are listened to.
            _systemButtonList[i].OnSystemLockStateChangeEvent += OnSystemLockStateChange;
        }
    }

    void OnDestroy() {
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    void OnPanelStartOpen(object param) {
        RepositionGrid();
    }

    void OnSystemLockStateChange() {
        // Changes made while the panel is closed are skipped, because the next open repositions
        // the grid anyway.
        if (!_openClosePanel.IsOpened) {
            return;
        }

        RepositionGrid();
    }

    void RepositionGrid() {
        if (systemGrid != null) {
            systemGrid.Reposition();
        } else {
            systemGridSpec.Reposition();
        }
    }
}
