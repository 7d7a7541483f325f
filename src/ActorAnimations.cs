/*
 * Supplies animation clips for one actor by name. Load fills a runtime list once. When the bundle
 * named by BundleName is known to AssetBundleManager, it loads each clip named in
 * allAnimationNameList through ResourcesManager; otherwise it copies the serialized AnimationList.
 * GetAnimation searches that runtime list first and then falls back to the serialized array, so it
 * also works before Load. BundleName is resolved lazily from the GameObject name and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorAnimations : MonoBehaviour
{
    [SerializeField]
    private AnimationClip[] _animationList;

    // 다른 녀석들과 Bundle 하나를 공유하하는 경우에, 실제 본인이 사용하는 Animation 을 Load 합니다.
    // ex> Boss001
    public List<string> animationNameList = new List<string>();
    /// <summary>
    /// Every clip name that Load requests; animationNameList above only decides which missing clips
    /// produce a warning.
    /// </summary>
    public List<string> allAnimationNameList = new List<string>();
    private List<AnimationClip> _animationsList = new List<AnimationClip>();
    /// <summary>
    /// Set after the first Load so later calls return at once; nothing in this class clears it
    /// again, including UnLoad.
    /// </summary>
    private bool _isLoad = false;
    private string _bundleName = string.Empty;

    public AnimationClip[] AnimationList
    {
        get { return _animationList; }
        set { _animationList = value; }
    }

    public AnimationClip GetAnimation(string name)
    {
        // The first clip with an exactly matching name wins, so a runtime clip shadows a
        // serialized clip of the same name.
        for (int i = 0; i < _animationsList.Count; ++i)
        {
            var loaded = _animationsList[i];
            if (loaded != null && loaded.name.Equals(name))
            {
                return loaded;
            }
        }

        // Reaching here means no runtime clip matched; a null serialized array ends the search
        // with null.
        if (_animationList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Character {0} animation list is null", this.name));
            }
            return null;
        }

        for (int i = 0; i < _animationList.Length; ++i)
        {
            var anim = _animationList[i];
            if (anim != null && anim.name.Equals(name))
            {
                return anim;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find animation {0}, for Character {1}", name, this.gameObject.name));
        }
        return null;
    }

    public void Load()
    {
        if (_isLoad == true)
            return;

        string bundleName = this.BundleName;
        // Only bundles the manager knows go through the per-name load; otherwise the serialized
        // clips are used as they are.
        if (Singleton<AssetBundleManager>.Instance.HasAssetBundle(bundleName))
        {
            _animationsList = LoadAnimationClip(_animationsList, allAnimationNameList, bundleName);
        }
        else
        {
            _animationsList.Clear();
            _animationsList.AddRange(this.AnimationList);
        }

        _isLoad = true;
    }

    private List<AnimationClip> LoadAnimationClip(List<AnimationClip> animationClipList, List<string> animationClipNameList, string bundleName)
    {
        // The list passed in is cleared, refilled in place and returned, so Load gets back the
        // same list instance it passed.
        animationClipList.Clear();

        for (int i = 0; i < animationClipNameList.Count; i++)
        {
            string animationName = animationClipNameList[i];
            string finalBundleName = GetFinalBundleName(animationName, bundleName);
            // Clips are loaded by name alone. A clip that fails to load is skipped, and a warning
            // is logged only when its name is also in animationNameList.
            AnimationClip animationClip = Singleton<ResourcesManager>.Instance.LoadAsset<AnimationClip>(animationName);
            if (animationClip != null)
                animationClipList.Add(animationClip);
            else if (Global.DEBUG && animationNameList.Contains(animationName))
                Debug.LogWarningFormat("LoadAnimationClip prefabName :{0} failed asset not in assetBundle:{1}", animationName, finalBundleName);
        }

        return animationClipList;
    }

    private static string GetFinalBundleName(string animationName, string bundleName)
    {
        // Only Run and Stand change the name, by replacing every "normal" with "safe", so
        // "hero_normal" becomes "hero_safe". In LoadAnimationClip the result appears in the
        // warning text.
        if (animationName == "Run" || animationName == "Stand")
        {
            bundleName = bundleName.Replace("normal", "safe");
        }

        return bundleName;
    }

    private void CheckAnimationList(AnimationClip[] animationList, string prefabName)
    {

        // At most one error is logged for null entries, because the loop stops at the first null.
        for (int i = 0; i < animationList.Length; ++i)
        {
            if (animationList[i] == null)
            {
                Debug.LogError(string.Format("animationList :{0} has null item", prefabName));
                break;
            }
        }

        // Also logs an error when the name count differs from the clip count (for example 3 names
        // for 4 clips) or when allAnimationNameList is empty.
        if (this.animationNameList.Count != this.AnimationList.Length || this.allAnimationNameList.Count == 0)
            Debug.LogErrorFormat("AnimationPrefab:{0} not set AnimationName", this.gameObject.name);
    }

    public void UnLoad()
    {
        // Releases the serialized clips through Resources.UnloadAsset; the runtime list filled by
        // Load is left as it is.
        for (int i = 0; i < _animationList.Length; ++i)
        {
            AnimationClip animationClip = _animationList[i];
            Resources.UnloadAsset(animationClip);
        }
    }

    public string BundleName
    {
        get
        {
            // An empty cached name triggers the lookup, so a failed lookup is retried and logged
            // again on every access.
            if (string.IsNullOrEmpty(_bundleName))
            {
                string prefabName = this.gameObject.name;
                var path = ResourceManager.GetResourcePath(prefabName);
                if (path.name != string.Empty)
                {
                    // Lowercasing comes before the substring replacement, so an upper-case form in
                    // the source path still matches.
                    _bundleName = path.assetBundleName.ToLower();
                    _bundleName = _bundleName.Replace("a.r.p.c", "a.a.c");
                }
                else
                {
                    Debug.LogError(string.Format("Can't find ResourcePath for:{0}", prefabName));
                }
            }

            return _bundleName;
        }
    }
}
