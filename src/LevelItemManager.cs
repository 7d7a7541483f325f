/*
 * Pools the normal level items, the boss level items and the small point sprites, and hands them
 * out through one cursor per kind. Reset rewinds the three cursors, so the next round of
 * GetLevelItem and GetLevelPoint calls returns the same instances in the same order. Only calls
 * that go past the end of a pool instantiate a prefab and append the new object. New instances get
 * no parent here, so callers must place and attach them.
 */
#region Using Directives

using UnityEngine;

using System.Collections.Generic;
#endregion

/// <summary>
/// 单例类，管理关卡面板Item对象的缓存
/// </summary>
public class LevelItemManager : SceneSingleton<LevelItemManager>
{
    /// <summary>
    /// 默认关卡预制体
    /// </summary>
    public GameObject normalLevelItem = null ;

    /// <summary>
    /// Boss预制体
    /// </summary>
    public GameObject bossLevelItem = null ;

    /// <summary>
    /// 预制体（小圆点）
    /// </summary>
    public GameObject levelPoint = null ;


    /// <summary>
    /// Cursors into the three pools, each naming the slot the next call of that kind will hand out.
    /// </summary>
    private int _pointIndex = 0 ;

    private int _normalLevelIndex = 0 ;

    private int _bossLevelIndex = 0 ;

    /// <summary>
    /// 关卡选择条目模板
    /// </summary>
    private List<LevelItemController> _normalTemplateList = new List<LevelItemController>();

    /// <summary>
    /// Boss关卡模板列表
    /// </summary>
    private List<LevelItemController> _bossTemplateList = new List<LevelItemController>();

    /// <summary>
    /// 小圆点模板列表
    /// </summary>
    private List<UISprite> _pointList = new List<UISprite>();
    #region function

    /// <summary>
    /// 重置标识
    /// </summary>
    public void Reset()
    {
        // Rewinds the cursors without destroying anything, so every instance handed out earlier
        // stays in its pool and is reused in order.
        this._pointIndex = 0 ;
        this._normalLevelIndex = 0 ;
        this._bossLevelIndex = 0 ;
    }

    public LevelItemController GetLevelItem(LevelItemType type)
    {
        // Any type other than Normal is served from the boss pool and the boss prefab.
        bool isNormalType = (type == LevelItemType.Normal) ;
        List<LevelItemController> list = null ;
        int index = 0 ;
        if(isNormalType)
        {
            list = this._normalTemplateList ;
            index = this._normalLevelIndex ;
            // The cursor advances whether the slot is reused or created, so each call uses up
            // exactly one slot.
            ++_normalLevelIndex ;
        }
        else
        {
            list = this._bossTemplateList ;
            index = this._bossLevelIndex ;
            ++_bossLevelIndex ;
        }
        
        LevelItemController item = null ;
        // Cursors grow by one per call and created items are appended, so a miss always has index
        // equal to list.Count. For example, with two pooled items the third call gets index 2,
        // creates one, and it lands at slot 2.
        if(index < list.Count)
        {
            item = list[index] ;
        }
        else
        {
            item = CreateLevelItemInstance(type) ;
        }
        
        return item ;
    }

    /// <summary>
    /// 得到新的关卡项
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    private LevelItemController CreateLevelItemInstance(LevelItemType itemType)
    {
        bool isNormalType = (itemType == LevelItemType.Normal) ;
        GameObject template = null ;
        List<LevelItemController> list = null ;
        if(isNormalType)
        {
            template = this.normalLevelItem ;
            list = this._normalTemplateList ;
        }
        else
        {
            template = this.bossLevelItem ;
            list = this._bossTemplateList ;
        }
        
        // The prefab must carry a LevelItemController. The new controller is appended, which puts
        // it at the slot the caller's cursor just used.
        GameObject itemInstance = Object.Instantiate(template) as GameObject ;
        LevelItemController itemInfo = itemInstance.GetComponent<LevelItemController>() ;

        list.Add(itemInfo) ;

        return itemInfo ;
    }

    /// <summary>
    /// 得到新的小圆点
    /// </summary>
    /// <returns></returns>
    public UISprite GetLevelPoint()
    {
        UISprite point = null ;
        // Same reuse-or-create rule as GetLevelItem. The cursor is advanced after the lookup, on
        // both paths.
        if(_pointIndex < _pointList.Count)
        {
            point = _pointList[this._pointIndex] ;
        }
        else
        {
            GameObject pointObj = Object.Instantiate(this.levelPoint) as GameObject ;
            point = pointObj.GetComponent<UISprite>() ;
            _pointList.Add(point) ;
        }
        ++_pointIndex ;
        return point ;
    }

    #endregion function
}
