/*
 * Shows a row of images named by the string array passed when the panel opens. It reuses a pool of
 * sprites that starts with the template. OnClosePanel calls OnWakeTipFinish and then closes the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class WakeTipsPanel : MonoBehaviour 
{
    public Callback OnWakeTipFinish;

    public UIGridSpec imgGrid;

    public UISprite templateImg;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Pool of sprite objects. Index 0 is the template itself, and the pool only grows.
    /// </summary>
    private List<UISprite> _spriteList;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        _spriteList = new List<UISprite>();
        _spriteList.Add(templateImg);
    }

    private void OnDestory()
    {
        _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
    }

    //界面开始显示
    private void OnPanelStartOpen(object param)
    {
        string[] spriteNames = param as string[];

        int index = 0;
        int arrayCount = spriteNames.Length;
        // Read before the loop, so sprites created during this call are skipped by the hiding
        // loop.
        int curImgCount = _spriteList.Count;
        Transform templateTransform = templateImg.transform;
        Transform gridTransform = imgGrid.transform;

        //初始化图片资源名称
        for (; index < arrayCount; index++)
        {
            UISprite icon;
            // Example: with 4 pooled sprites and 6 names, sprites 0 to 3 are reused and 2 new ones
            // are cloned. With 2 names, sprites 2 and 3 are hidden by the second loop.
            if (index < curImgCount)
            {
                icon = _spriteList[index];
            }
            else
            {
                icon = GameObject.Instantiate(templateImg, templateTransform.position, templateTransform.rotation) as UISprite;
                Transform transform = icon.transform;
                transform.parent = gridTransform;
                // Copies the template's local scale after the clone is moved under the grid, so
                // the clone matches the template's size.
                transform.localScale = templateTransform.localScale;

                _spriteList.Add(icon);
            }

            icon.spriteName = spriteNames[index];
            icon.gameObject.SetActive(true);
        }

        //隐藏掉其他图片
        for (; index < curImgCount; index++)
        {
            _spriteList[index].gameObject.SetActive(false);
        }

        // Lays out the grid again now that the set of active sprites has changed.
        imgGrid.Reposition();
    }

    public void OnClosePanel()
    {
        if (OnWakeTipFinish != null)
        {
            OnWakeTipFinish();
        }

        _openClosePanel.Close(false);
    }
}
