/*
 * Shows a row of stars, one per growth level, by pooling clones of a template star under a grid.
 * Every star is named by its pool index, and the grid's custom sort orders stars by that name as a
 * number. SetGrowthLevelStar clones stars until the pool holds growthLevel of them, shows the
 * first growthLevel stars, hides the rest, and repositions the grid at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrowthLevelStars : MonoBehaviour {
    public GameObject templateStar;
    public UIGrid grid;
    private List<GameObject> _starList = new List<GameObject>();

    void Awake() {
        if(templateStar == null || grid == null) {
            if(Global.DEBUG) {
                Debug.LogWarning("GrowthLevelStar bind error");
            }
            return;
        }

        grid.sorting = UIGrid.Sorting.Custom;
        // The custom sort orders stars by pool index rather than by scene order.
        grid.onCustomSort = SortItem;
        _starList.Add(templateStar);
        // The template becomes star "0" and starts hidden; it is reused as the first star.
        templateStar.name = "0";
        templateStar.SetActive(false);
    }

    /// <summary>
    /// Walks up the parents until it finds one whose name contains "UI Root", and returns the name
    /// of the object just below it. If no such parent exists, it returns the top object's name with
    /// a marker prefix.
    /// </summary>
    string GetParent(Transform obj) {
        string name = obj.name;
        Transform parent = obj.parent;
        if(parent == null) {
            return "******:  " + name;
        }
        if(parent.name.Contains("UI Root")) {
            return name;
        }
        return GetParent(parent);
    }

    /// <summary>
    /// Prebuilds stars up to the setting's MaxGrowthLevel: clones named "1" to MaxGrowthLevel-1 go
    /// under the grid, and then every pooled star is hidden.
    /// </summary>
    void InitStars() {
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = SortItem;
        _starList.Add(templateStar);
        templateStar.name = "0";

        ExceedGrowthSetting setting = Singleton<ConfigManager>.Instance.ExceedGrowthSetting.GetConfigById(1);
        int count = setting.MaxGrowthLevel;
        Transform trans = templateStar.transform;
        for(int i = 1; i < count; i++) {
            GameObject star = GameObject.Instantiate(templateStar, trans.position, trans.rotation) as GameObject;
            Transform childTrans = star.transform;
            childTrans.parent = grid.transform;
            childTrans.localScale = Vector3.one;
            childTrans.localRotation = trans.localRotation;
            star.name = i.ToString();
            _starList.Add(star);
        }

        for(int i = 0; i < _starList.Count; i++) {
            _starList[i].SetActive(false);
        }
    }

    public void SetGrowthLevelStar(int growthLevel) {
        // For example, a pool of 1 and growth level 3 create stars "1" and "2", so indices 0 to 2
        // exist.
        if(_starList.Count < growthLevel) {
            Transform trans = templateStar.transform;
            for(int i = _starList.Count; i < growthLevel; i++) {
                GameObject star = GameObject.Instantiate(templateStar, trans.position, trans.rotation) as GameObject;
                Transform childTrans = star.transform;
                childTrans.parent = grid.transform;
                childTrans.localScale = Vector3.one;
                childTrans.localRotation = trans.localRotation;
                star.name = i.ToString();
                _starList.Add(star);
            }
        }

        for(int i = 0; i < _starList.Count; i++) {
            // Shows exactly the first growthLevel stars; a level of 0 or less hides all of them.
            _starList[i].SetActive(i < growthLevel);
        }
        grid.Reposition();
    }

    /// <summary>
    /// Names are parsed as integers, so "10" sorts after "9" instead of after "1" as in string
    /// order.
    /// </summary>
    static int SortItem(Transform a, Transform b) {
        int aId = System.Convert.ToInt32(a.name);
        int bId = System.Convert.ToInt32(b.name);
        return aId.CompareTo(bId);
    }
}
