/*
 * Loads an asset asynchronously from an asset bundle. It asks AssetBundleManager1 for the bundle
 * at path, then loads assetName from it as a GameObject when IsMono() holds, or as a plain Object
 * otherwise. The callbacks set the loaded or failed flags, and IsFinished is true once either is
 * set.
 */
using UnityEngine;

public class RuntimeAssetRequest : AssetRequest
{
    private AssetBundleLoader _loader;

    //1. 开始异步加载
    public override void StartLoadAsync()
    {
        //7.4 客户端进行的第一步，找到bundle，AssetBundleManager中作的就是这部分，只依据最开始设计的依赖关系逐个加载对应的bundle
        //只检查bundle加载状态不能保证asset加载完成，看后续是否检查asset的加载状态，来得到完整的结果
        isLoading = true;
        _loader = Singleton<AssetBundleManager1>.Instance.LoadAssetBundleAsyn(path, delegate (AssetBundleLoader tmpLoader)
        {
            // Failure here does not return; the asset load below still runs, and its callback sets
            // the final flags.
            if (tmpLoader.AbLoaderState == ABLoaderState.Failed)
            {
                OnLoadFailed();
            }

            if (IsMono())
            {
                tmpLoader.LoadAssetAsyn<GameObject>(assetName, delegate (GameObject tmpAsset)
                {
                    if (tmpAsset != null)
                    {
                        OnLoadSuccess(tmpAsset);
                    }
                    else
                    {
                        OnLoadFailed();
                    }
                });
            }
            else
            {
                tmpLoader.LoadAssetAsyn<Object>(assetName, delegate (Object tmpAsset)
                {
                    if (tmpAsset != null)
                    {
                        OnLoadSuccess(tmpAsset);
                    }
                    else
                    {
                        OnLoadFailed();
                    }
                });
            }
        });
    }

    //2. 资源加载失败报
    private void OnLoadFailed()
    {
        isLoading = false;
        isLoadFailed = true;
    }

    //3. 资源加载成功报
    private void OnLoadSuccess(Object asset)
    {
        this.asset = asset;
        isLoaded = true;
        // isLoadFailed is cleared so a success after an earlier failure flag still reads as
        // loaded.
        isLoadFailed = false;
        isLoading = false;
    }

    //4. 判断是否完成
    public override bool IsFinished()
    {
        //因为对assetbundle的加载也会涉及到资源的加载，所以状态通过查看ondone行为被push来统一判断，避免瑕疵
        return isLoaded || isLoadFailed;
    }
}
