/*
 * Queue of PrefabRequest objects whose first CurLoadingCount entries are the ones currently
 * loading, with a cap on concurrent loads set at construction. Clear returns requests to
 * ResourceManager's pool, keeping critical requests unless told otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 异步加载请求队列
/// </summary>
public class PrefabRequestList
{
    // 最大同时异步加载数量
    private int _maxAsyncLoadCount;

    /// <summary>
    /// 请求列表
    /// </summary>
    private List<PrefabRequest> _requestList = new List<PrefabRequest>();

    // 当前正加载的请求数量
    private int _loadingCount;

    // 保存取消加载时，仍旧保留的请求
    private static List<PrefabRequest> s_tmpRequestList = new List<PrefabRequest>();

    public PrefabRequestList(int maxAsyncLoadCount)
    {
        _maxAsyncLoadCount = maxAsyncLoadCount;
    }

    public int MaxAsyncLoadCount
    {
        get { return _maxAsyncLoadCount; }
    }

    public List<PrefabRequest> List
    {
        get { return _requestList; }
    }

    public int CurLoadingCount
    {
        get { return _loadingCount; }
        // Maintained by the caller; Clear only decrements it.
        set { _loadingCount = value; }
    }

    public void Clear(bool isCancelCritical = false)
    {
        if (_requestList.Count == 0)
            return;

        ObjectPool<PrefabRequest> reqPool = Singleton<ResourceManager>.Instance.PrefabRequestPool;

        // 由于正加载队列是有序的，只要从头开始释放需要释放的
        // 即可保证释放时不会出现空闲项
        // 临时保存保留队列：上一次ClearTempPrefab期间挂起的关键资源(isCritical)

        int loadingCount = _loadingCount;
        // loadingCount is a snapshot, because _loadingCount drops inside the loop. Example: [A
        // critical loading, B loading, C critical, D] with count 2 releases B and D. That leaves
        // [A, C] with count 1, and A stays at the front, inside the loading prefix.
        for (int i = 0; i < _requestList.Count; i++)
        {
            PrefabRequest request = _requestList[i];
            // 是否取消关键资源(全部取消)
            if (!isCancelCritical && request.isCritical)
            {
                s_tmpRequestList.Add(request);
            }
            else
            {
                if (i < loadingCount)
                {
                    _loadingCount--;
                }
                reqPool.Release(request);
            }
        }

        if (Global.DEBUG)
            Debug.LogFormat("Clear request list, left loading request {0}, left critical request {1}.", _loadingCount, s_tmpRequestList.Count);

        _requestList.Clear();
        // The static scratch list is shared by every instance and is emptied after each copy back.
        if (s_tmpRequestList.Count > 0)
        {
            _requestList.AddRange(s_tmpRequestList);
            s_tmpRequestList.Clear();
        }
    }
}
