/*
 * Loads an asset through Resources.LoadAsync at path plus asset name, flags failure when no
 * request or no asset comes back, and reports finished once the request is done.
 */
using UnityEngine;

public class EditorAssetRequest : AssetRequest
{
    private ResourceRequest _request;

    //1. 开始异步加载
    public override void StartLoadAsync()
    {
        isLoading = true;
        string path = this.path + assetName;
        _request = Resources.LoadAsync(path, type);
        if (_request == null || _request.asset == null)
        {
            if(Global.DEBUG)
                Debug.LogWarningFormat(" Resources.LoadAsync failed to load asset:{0} path:{1} ", assetName, path);

            isLoadFailed = true;
        }
    }

    //2. 判断是否完成
    public override bool IsFinished()
    {
        // With no request there is nothing to wait for, so callers polling this stop at once.
        if (_request == null)
        {
            return true;
        }
        return _request.isDone;
    }

    //3. 获取资源
    public override Object GetAsset()
    {
        return _request.asset;
    }
}
