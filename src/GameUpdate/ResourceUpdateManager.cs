/*
 * Runs a resource update against a server list and loads one prefab at a time from asset bundles.
 * Init resets state and binds the resource and download managers; StartResourceUpdate or
 * ReleaseAssets then downloads the server list. The list callback indexes entries by file name and
 * groups them by subpackage prefix. ReadyStartUpdate waits for the external file list, then on a
 * worker thread deletes stale external files and works out what to download and how large it is.
 * Back on the main thread it starts the downloads and copies packaged asset files outward. Results
 * go out through events, and PrefabLoad objects are polled from Update.
 */
namespace GameUpdate
{

	using System.Collections.Generic;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
public class ResourceUpdateManager : Singleton<ResourceUpdateManager>
{
	#region Const Value
	/// <summary>
	/// Byte counts are divided by this for the space checks, which compare megabyte figures with
	/// GetExternalFreeSize.
	/// </summary>
	private const long MEGA_BYTES = 1048576; // 1024 * 1024
	private const float SPEED_PARAM = 0.8f; //计算下载还需要时间消耗时，给的一个系数，随机估计
	#endregion

	#region EVENTS

	public event Callback<ResourceUpdateState> OnResourUpdateStateChangedEvent;
	/// <summary>
	/// Sends the bytes done so far (finished files plus the latest in-flight delta) and the count
	/// of downloads still running.
	/// </summary>
	public event Callback<long, int> OnResourceUpdateProgressEvent;
	/// <summary>
	/// Sends the file name, whether the download worked, and the error text for each finished
	/// download.
	/// </summary>
	public event Callback<string, bool, string> OnResourceUpdateFileResultEvent;
	/// <summary>
	/// The bool is true when the last file of a subpackage arrived by download, and false when the
	/// check found nothing in it to download.
	/// </summary>
	public event Callback<string, bool> OnSubSuccessEvent;//下载子包完成事件
	/// <summary>
	/// Raised with false only when the resource list download fails; every other path, including a
	/// skipped or empty copy, raises true.
	/// </summary>
	public event Callback<bool> OnReleaseAssetsFinishEvent;

	#endregion

	#region STATE
	private string _resourceUpdateUrl;
	private string[] _whiteDirectories;
	private ResourceUpdateState _updateState;
	private ResourceUpdateResult _updateResult;

	private List<IResource> _allResourceFileList = new List<IResource>();
	/// <summary>
	/// Keyed by ResourceFileName; a file name repeated in the server list makes Add throw.
	/// </summary>
	private Dictionary<string, IResource> _allResourceFileDict = new Dictionary<string, IResource>();
	/// <summary>
	/// File names still to download; each successful download removes its entry, so after all have
	/// finished only the failed ones remain.
	/// </summary>
	private List<string> _updateFileList = new List<string>();
	/// <summary>
	/// Maps a server file name to the external cache file that DeleteUselessExternalResourceFile
	/// found for it.
	/// </summary>
	private Dictionary<string, string> _locaCacheFileDict = new Dictionary<string, string>();

	private int _updateSuccessCount;
	private int _needUpdateCount;
	/// <summary>
	/// Counts every download callback, success or failure; it is compared with _needUpdateCount to
	/// detect the end of the batch.
	/// </summary>
	private int _updateFinishedCount;

	/// <summary>
	/// Megabytes the queued downloads need; _remainFreeSpace is the free space left after reserving
	/// them, checked again before asset copies.
	/// </summary>
	private float _totalNeedSpace;
	private float _remainFreeSpace;
	private long _needUpdateAllSize;
	/// <summary>
	/// In-flight bytes from the latest progress callback; it is replaced on each callback, while
	/// _currentUpdateAllSize sums completed files.
	/// </summary>
	private long _currentUpdateDelataSize;
	private long _currentUpdateAllSize;

	/// <summary>
	/// Zero means no download has started, and GetRemaintTime returns 0 in that state.
	/// </summary>
	private float _startDownloadTime;
	/// <summary>
	/// Keeps the download listeners registered at most once, so each add has exactly one matching
	/// remove.
	/// </summary>
	private bool _isRegisterDownloadEvent;
	private string _serverResourceListFileName = string.Empty;

	private IResourceManager _resourceMgr;
	private IResourceDownloadManager _resourceDownloadMgr;
	private GameUpdateConfig _gameUpdateConfig;
	private List<string> _fileErrorMsgList = new List<string> ();
	/// <summary>
	/// The resource manager fills this with copy jobs, and DoCopyAssetsResourceToExternal drains it
	/// one job at a time.
	/// </summary>
	private Queue<CopyAssetResource> _copyQueue = new Queue<CopyAssetResource>();
	/// <summary>
	/// Copies not yet done; the release-finished event fires when this reaches zero.
	/// </summary>
	private int _releaseAccount;
	private bool _isOnlyReleaseAssets;

	#endregion
	//<subpackageName,updateRes>
	private Dictionary<string,List<string>> _subUpdateResResource = new Dictionary<string, List<string>>();


	public List<string> UpdateFileList
	{
		get
		{
			return _updateFileList;
		}
	}

	public int UpdateSuccessCount
	{
		get
		{
			return _updateSuccessCount;
		}
	}

	public int NeedUpdateCount
	{
		get
		{
			return _needUpdateCount;
		}
	}


	public float TotalNeedSpace
	{
		get
		{
			return _totalNeedSpace;
		}
	}

	public long NeedUpdateAllSize
	{
		get
		{
			return _needUpdateAllSize;
		}
	}

	public long CurrentUpdateDeltaSize
	{
		get
		{
			return _currentUpdateDelataSize;
		}
	}

	public long CurrentUpdateAllSize
	{
		get
		{
			// Completed bytes plus the in-flight bytes of the current downloads.
			return _currentUpdateAllSize + _currentUpdateDelataSize;
		}
	}

	/// <summary>
	/// Estimate: average speed is bytes done divided by seconds since start, and the bytes left are
	/// divided by that speed and scaled by SPEED_PARAM. For example, 20 MB done in 10 s gives 2
	/// MB/s; with 100 MB needed, 80 MB remain, which is 40 s and returns 32.
	/// </summary>
	public int GetRemaintTime()
	{
		if (_startDownloadTime == 0f)
		{
			return 0;
		}
		float curTime = UnityEngine.Time.realtimeSinceStartup;
		float avgSpeed = this.CurrentUpdateAllSize / (curTime - _startDownloadTime);
		return (int)((_needUpdateAllSize - CurrentUpdateAllSize) / avgSpeed * SPEED_PARAM);
	}

	public List<string> FileErrorMsgList
	{
		get
		{
			return _fileErrorMsgList;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clear also unregisters the download listeners, so no callbacks reach this object after
		// it is destroyed.
		Clear();

	}

	/// <summary>
	/// Must run before StartResourceUpdate or ReleaseAssets, which read the config and managers set
	/// here. Clear runs first, so any listeners come off the previous download manager before it is
	/// replaced.
	/// </summary>
	public void Init(string serverResourceListFileName, GameUpdateConfig config)
	{
		Clear();
		this.UpdateState = ResourceUpdateState.UpdateInit;

		_serverResourceListFileName = serverResourceListFileName;
		_gameUpdateConfig = config;

		_resourceMgr = Singleton<ResourceManagerImpl>.Instance;
		_resourceDownloadMgr = Singleton<ResourceDownloadManagerImpl>.Instance;

		_resourceMgr.InitAssetsFileList(_gameUpdateConfig.AssetsDirectory, config.AssetsResListFile);
	}

	/// <summary>
	/// Resets counters, lists and config and drops both managers; after this the config is null
	/// until Init runs again.
	/// </summary>
	private void Clear()
	{
		_resourceUpdateUrl = string.Empty;
		_gameUpdateConfig = null;
		_whiteDirectories = null;

		_allResourceFileList.Clear();
		_allResourceFileDict.Clear();
		_updateFileList.Clear();
		_locaCacheFileDict.Clear();

		_updateSuccessCount = 0;
		_needUpdateCount = 0;
		_updateFinishedCount = 0;

		_totalNeedSpace = 0f;
		_remainFreeSpace = 0f;

		_needUpdateAllSize = 0L;
		_currentUpdateDelataSize = 0L;
		_currentUpdateAllSize = 0L;

		_startDownloadTime = 0f;

		_whiteDirectories = null;
		_updateFileList.Clear();
		_fileErrorMsgList.Clear();

		if (_isRegisterDownloadEvent && _resourceDownloadMgr != null)
		{
			_resourceDownloadMgr.RemoveAllResourceProgressListen (OnDownloadedResourceFileFinish, OnDownloadeProgress);
		}
		_resourceDownloadMgr = null;
		_resourceMgr = null;
		_copyQueue.Clear ();
		
		_isRegisterDownloadEvent = false;
	}

	#region INTERFACES
	public ResourceUpdateState UpdateState
	{
		get
		{
			return _updateState;
		}
		private set
		{
			// The event fires only on a real change, so setting Finished twice in a row raises it
			// once.
			if (_updateState != value)
			{
				_updateState = value;
				if (OnResourUpdateStateChangedEvent != null)
				{
					OnResourUpdateStateChangedEvent(_updateState);
				}
			}
		}
	}

	public ResourceUpdateResult UpdateResult
	{
		get
		{
			return _updateResult;
		}
	}



	/// <summary>
	/// When whiteDirectories is non-empty, only files whose names start with one of these prefixes
	/// are queued for download; other missing files are left out.
	/// </summary>
	public void StartResourceUpdate(string[] whiteDirectories = null)
	{
		_currentUpdateAllSize = 0L;
		_currentUpdateDelataSize = 0L;
		_resourceUpdateUrl = _gameUpdateConfig.GetNextResourceURL();
		_whiteDirectories = whiteDirectories;
		_isOnlyReleaseAssets = false;
		this.RemoveRegistEvent();
		this.DownloadResourceListFile();
	}
	/// <summary>
	/// 释放assetbundle里的游戏资源
	/// </summary>
	public void ReleaseAssets()
	{
		
		// Release mode skips the download check, so the list download only drives stale-file
		// deletion and the asset copy.
		_isOnlyReleaseAssets = true;
		_resourceUpdateUrl = _gameUpdateConfig.GetNextResourceURL();

		this.RemoveRegistEvent();
		this.DownloadResourceListFile();
	}

	private void DownloadResourceListFile()
	{
		this.UpdateState = ResourceUpdateState.ReourceListVerifying;
		Debug.LogFormat ("StartDownload gif serverResourceListFileName:{0} resourceUpdateUrl:{1} externalDirectory:{2}", _serverResourceListFileName,_resourceUpdateUrl,_gameUpdateConfig.ExternalDirectory);
		// The list file is saved into the external directory, and OnDownloadedResourceListFile
		// continues the flow.
		_resourceDownloadMgr.StartDownload(_serverResourceListFileName, _resourceUpdateUrl, _gameUpdateConfig.ExternalDirectory, this.OnDownloadedResourceListFile, string.Empty);
	}

	/// <summary>
	/// On failure it ends with ReourceListVerifyFailed and raises the release event with false. On
	/// success it rebuilds the name index and the subpackage groups from the new list.
	/// </summary>
	private void OnDownloadedResourceListFile(bool isSuccess, string fileName)
	{
		if (!isSuccess)
		{
			UnityEngine.Debug.LogWarning(string.Format("failed download resource list file: {0}", fileName));
			_updateResult = ResourceUpdateResult.ReourceListVerifyFailed;
			this.UpdateState = ResourceUpdateState.Finished;
			if(OnReleaseAssetsFinishEvent!=null)
				OnReleaseAssetsFinishEvent(false);
			return;
		}
		// This replaces the list object itself, so a reference taken earlier keeps the old
		// entries.
		_allResourceFileList = _resourceMgr.GetExternalServerResourceList (_gameUpdateConfig.ExternalDirectory ,fileName);
		UnityEngine.Debug.Log(string.Format("Success download resource list file: {0} allResourceFileList count:{1}", fileName,_allResourceFileList.Count));
		_allResourceFileDict.Clear();
		_subUpdateResResource.Clear ();
		for (int i = 0; i < _allResourceFileList.Count; i++)
		{
			IResource resource = _allResourceFileList[i];
			_allResourceFileDict.Add(resource.ResourceFileName, resource);

			//初始化分包所要更新的资源文件
			for(int j=0;j<_gameUpdateConfig.SubpackagesDirectorys.Length;j++)
			{
				if(resource.ResourceFileName.StartsWith(_gameUpdateConfig.SubpackagesDirectorys[j]))
				{
					List<string> l = null;
					if(_subUpdateResResource.ContainsKey(_gameUpdateConfig.SubpackagesDirectorys[j]))
					{
						l=_subUpdateResResource[_gameUpdateConfig.SubpackagesDirectorys[j]];
						l.Add(resource.ResourceFileName);
					}else{
						l = new List<string>();
						l.Add(resource.ResourceFileName);
						_subUpdateResResource.Add(_gameUpdateConfig.SubpackagesDirectorys[j],l);
					}
					// A file joins only the first subpackage whose prefix matches its file name.
					break;
				}
			}
		}

        StartCoroutine(ReadyStartUpdate());
    }

    IEnumerator ReadyStartUpdate()
    {
        // Polled once per frame until the external file list reports ready, because the checks
        // below depend on it.
        while (!this._resourceMgr.InitExternalFileList(this._gameUpdateConfig.ExternalDirectory))
        {
            yield return null;
        }

        // Deletion and the checks run on a worker thread. Event raising, downloads and copying are
        // sent back to the main thread through QueueOnMainThread.
        Singleton<ThreadManager>.Instance.RunAsync(delegate ()
        {
            DeleteUselessExternalResourceFile();
            //只提取游戏资源文件就不再需要下面检查了
            if (!_isOnlyReleaseAssets)
            {
                CheckNeedUpdateResourceFile();
                CheckNeedUpdateSize();

                Singleton<ThreadManager>.Instance.QueueOnMainThread(() =>
                {


                    //将无需要更新的子包发回成功回调
                    foreach (var key in _subUpdateResResource.Keys)
                    {
                        if (_subUpdateResResource[key].Count == 0 && OnSubSuccessEvent != null)
                        {
                            OnSubSuccessEvent(key, false);
                        }
                    }


                    StartUpdateNeedResourceFile();

                });
            }

            else
            {
                Singleton<ThreadManager>.Instance.QueueOnMainThread(() =>
                {
                    CopyAssetsResourceToExternal();
                });
            }

        });
    }

    /// <summary>
    /// Public so it can be called again. Each run resets the counters and downloads whatever is
    /// left in _updateFileList. With nothing to download it finishes as Success and goes on to
    /// copying. Otherwise it checks space and network, registers listeners once, and starts every
    /// download at once.
    /// </summary>
    public void StartUpdateNeedResourceFile()
	{
		_fileErrorMsgList.Clear();
		_updateSuccessCount = 0;
		_updateFinishedCount = 0;
		RemoveRegistEvent();
		_startDownloadTime = 0f;

		if (_needUpdateCount > 0)
		{
			this.UpdateState = ResourceUpdateState.Updating;
			int freeSize = _resourceMgr.GetExternalFreeSize();

			// Both sides are in megabytes, and equality fails too: 50 free against 49.5 needed
			// passes and leaves 0.5 as _remainFreeSpace.
			if (freeSize <= _totalNeedSpace)
			{
				_updateResult = ResourceUpdateResult.NoFreeSpace;
				this.UpdateState = ResourceUpdateState.Finished;
			    _remainFreeSpace = 0;
				// Returning here also skips the asset copy.
				return;
			}
			_remainFreeSpace = freeSize - _totalNeedSpace;
			if (!this.CanDownloadCurNetWork(_gameUpdateConfig.IsAllowViaWWW))
			{
				// CanDownloadCurNetWork has already set Finished with the network result; neither
				// downloads nor copying happen.
				return;
			}
			if (!_isRegisterDownloadEvent)
			{
				_resourceDownloadMgr.AddAllResourceProgressListen(OnDownloadedResourceFileFinish, OnDownloadeProgress);
				_isRegisterDownloadEvent = true;
			}
			_startDownloadTime = UnityEngine.Time.realtimeSinceStartup;

			for (int i = 0; i < _updateFileList.Count; i++)
			{
				string fileName = _updateFileList[i];
				IResource resource = _allResourceFileDict[fileName];
				_resourceDownloadMgr.StartDownload(fileName, _resourceUpdateUrl, _gameUpdateConfig.ExternalDirectory, resource.Size, resource.CRC, null, string.Empty);
			}

		}
		else
		{
			_updateResult = ResourceUpdateResult.Success;
			this.UpdateState = ResourceUpdateState.Finished;
		}
		// Reached both after queuing downloads and when none were needed, so copying runs
		// alongside downloads still in flight.
		this.CopyAssetsResourceToExternal();
	}
	#endregion

	#region CALLBACKS
	/// <summary>
	/// Names not in the server index are ignored entirely. A success adds the size, drops the name
	/// from the pending list, registers the file under its resource name minus any subpackage
	/// prefix, and updates the subpackage bookkeeping.
	/// </summary>
	private void OnDownloadedResourceFileFinish(string fileName, long size, bool isSuccess, string errorMsg)
	{
		IResource resource = null;
		if (!_allResourceFileDict.TryGetValue(fileName, out resource))
		{
			return;
		}
		_updateFinishedCount++;
		if (!isSuccess)
		{
			_fileErrorMsgList.Add(string.Format("{0} Error: {1}", fileName, errorMsg));
		}
		else
		{
			_updateSuccessCount++;
			_currentUpdateAllSize += size;
			_updateFileList.Remove(fileName);

			string resName = resource.ResourceName;
			for(int i=0;i<_gameUpdateConfig.SubpackagesDirectorys.Length;i++)
			{
				if(resName.StartsWith(_gameUpdateConfig.SubpackagesDirectorys[i]))
				{
					// With a prefix "sub/", a resource named "sub/ui/a" is registered as "ui/a".
					resName = resName.Replace(_gameUpdateConfig.SubpackagesDirectorys[i],string.Empty);
					break;
				}
			}

			_resourceMgr.AddExternalResourceFileName(_gameUpdateConfig.ExternalDirectory, resName, fileName, resource);
			//减去子包的未下载完成资源，完成后进行回调
			string subKey = string.Empty;
			// The subpackage key is matched against the file name, which is the same key used when
			// the groups were built.
			for(int i=0;i<_gameUpdateConfig.SubpackagesDirectorys.Length;i++)
			{
				if(fileName.StartsWith(_gameUpdateConfig.SubpackagesDirectorys[i]))
				{
					subKey = _gameUpdateConfig.SubpackagesDirectorys[i];
					break;
				}
			}
			if(_subUpdateResResource.ContainsKey(subKey))
			{
				_subUpdateResResource[subKey].Remove(fileName);
				if(_subUpdateResResource[subKey].Count == 0 && OnSubSuccessEvent!=null)
				{
					UnityEngine.Debug.Log("download sub finish : "+subKey);
					OnSubSuccessEvent(subKey,true);
				}
			}
		}

		if (OnResourceUpdateFileResultEvent != null)
		{
			OnResourceUpdateFileResultEvent(fileName, isSuccess, errorMsg);
		}

		// Example: 3 files needed and 1 fails; on the third callback the pending list still holds
		// 1 name, so the result is DownloadFailed.
		if (_updateFinishedCount == this.NeedUpdateCount)
		{
			_updateResult = (_updateFileList.Count == 0 ? ResourceUpdateResult.Success : ResourceUpdateResult.DownloadFailed);
			UpdateState = ResourceUpdateState.Finished;
        }

    }

	private void OnDownloadeProgress(int curDownloadingCount, long downloadDelta)
	{
		// The delta replaces the previous value rather than adding to it, because completed sizes
		// are summed separately in the finish callback.
		_currentUpdateDelataSize = downloadDelta;
		if (OnResourceUpdateProgressEvent != null)
		{
			OnResourceUpdateProgressEvent(_currentUpdateAllSize + _currentUpdateDelataSize, curDownloadingCount);
		}
	}

	#endregion

	#region PRIVDE FUNCTIONS
	/// <summary>
	/// Runs on the worker thread after the name index is built, and must fill _locaCacheFileDict
	/// before CheckNeedUpdateResourceFile reads it. The list file itself is kept. A cache file is
	/// kept and recorded only if its server name is still listed; any other external file is
	/// deleted unless the server lists it.
	/// </summary>
	private void DeleteUselessExternalResourceFile()
	{
		List<string> existExternalResourceFilelist = _resourceMgr.GetExternalExistResourceFileList(_gameUpdateConfig.ExternalDirectory);
		_locaCacheFileDict.Clear();

		Debug.LogFormat("existExternalResourceFilelist count {0}",existExternalResourceFilelist.Count);

		for (int i = 0; i < existExternalResourceFilelist.Count;i++ )
		{
			string externalResourceFileName = existExternalResourceFilelist[i];
			if(externalResourceFileName == _serverResourceListFileName)
			{
				continue;
			}
			string serverFileName = string.Empty;
			bool isCacheFile = _resourceMgr.CheckExternalCacheFile(externalResourceFileName, ref serverFileName);

			if (isCacheFile)
			{
				if (!_allResourceFileDict.ContainsKey(serverFileName))
				{
					_resourceMgr.DeleteExternalFile(_gameUpdateConfig.ExternalDirectory, externalResourceFileName);
				}
				else
				{
					// Two cache files that resolve to the same server name make Add throw.
					_locaCacheFileDict.Add(serverFileName, externalResourceFileName);
				}
			}
			else if (!_allResourceFileDict.ContainsKey(externalResourceFileName))
			{
				_resourceMgr.DeleteExternalFile(_gameUpdateConfig.ExternalDirectory, externalResourceFileName);
			}
		}
				
	}

	/// <summary>
	/// Pairs each server entry with its packaged asset entry and sums their sizes. In update mode
	/// it stops when that total is over AssetsThresholdSize. It also stops when the space is too
	/// small: _remainFreeSpace if downloads are pending, current free size otherwise. Every early
	/// stop still raises the release event with true.
	/// </summary>
	private void CopyAssetsResourceToExternal(){
		//要从Assets复制的文件<服务端信息,assets信息>
		Dictionary<IResource,IResource> copyFileDic = new Dictionary<IResource, IResource> ();
		//需要复制的文件大小 单位MB
		long needToCopyFilesize = 0;

		for (int i = 0; i < _allResourceFileList.Count;i++ ) {
			IResource serverResource = _allResourceFileList[i];
			IResource assetsResource = _resourceMgr.GetAssetsResource(_gameUpdateConfig.AssetsDirectory, serverResource);
			if (assetsResource != null)
			{
				copyFileDic.Add(serverResource, assetsResource);
				needToCopyFilesize += assetsResource.Size;
			}
		}

		// Integer division floors the total: 3.9 MB of assets counts as 3.
		long lMegaBytes = needToCopyFilesize / MEGA_BYTES;
		//第一次获取时进行，assets文件大小判断
	    if (!_isOnlyReleaseAssets && lMegaBytes > _gameUpdateConfig.AssetsThresholdSize)
	    {
	        if (OnReleaseAssetsFinishEvent != null)
	            OnReleaseAssetsFinishEvent(true);
	        return;
	    }
		//若之前已判断空间不足时，直接不进行提取。
		if(_needUpdateCount > 0)
		{
			if(_remainFreeSpace <lMegaBytes)
			{
				if(OnReleaseAssetsFinishEvent!=null)
					OnReleaseAssetsFinishEvent(true);
				return;
			}
		}else{
			int freeSize = _resourceMgr.GetExternalFreeSize();
			if(freeSize < lMegaBytes)
			{
				if(OnReleaseAssetsFinishEvent!=null)
					OnReleaseAssetsFinishEvent(true);
				return;
			}
		}

		foreach (IResource serverResource in copyFileDic.Keys)
		{
			IResource assetsResource = copyFileDic[serverResource];
			_resourceMgr.CopyAssetsResourceToExternal(_gameUpdateConfig.AssetsDirectory, assetsResource, 
				_gameUpdateConfig.ExternalDirectory, serverResource, _copyQueue);
		}
		// The count is taken after the resource manager has filled the queue, so only jobs it
		// actually enqueued are awaited.
		_releaseAccount = _copyQueue.Count;

		//不需要拷贝
		if (_releaseAccount == 0)
		{
			if(OnReleaseAssetsFinishEvent!=null)
				OnReleaseAssetsFinishEvent(true);
			return;
		}
		this.StartCoroutine(DoCopyAssetsResourceToExternal());
	}

	/// <summary>
	/// Copies run one after another; each waits for CopyFile to finish before the next is dequeued.
	/// </summary>
	private IEnumerator DoCopyAssetsResourceToExternal()
	{
        
        while (_copyQueue.Count > 0)
		{
			CopyAssetResource copyInfo = _copyQueue.Dequeue();
			yield return CopyFile(copyInfo);
		}
    }

	/// <summary>
	/// Strips any subpackage prefix from the resource name before registering it. Paths containing
	/// "jar:" are read through WWW and their bytes written out, because File APIs can't read inside
	/// an Android package. Other paths use File.Copy, which throws if the destination already
	/// exists. Whichever copy brings _releaseAccount to zero raises the release event with true.
	/// </summary>
	public IEnumerator CopyFile(CopyAssetResource copyInfo)
	{
		string scrFile = copyInfo.srcFilePath;
		string destFile = copyInfo.destFilePath;
		string resourceName = copyInfo.resource.ResourceName;
		for(int i=0;i<_gameUpdateConfig.SubpackagesDirectorys.Length;i++)
		{
			if(resourceName.StartsWith(_gameUpdateConfig.SubpackagesDirectorys[i]))
			{
				resourceName = resourceName.Replace(_gameUpdateConfig.SubpackagesDirectorys[i],string.Empty);
				break;
			}
		}
		if (scrFile.Contains("jar:"))
		{
			var w = new WWW(scrFile);
			yield return w;
			File.WriteAllBytes(destFile, w.bytes);
			Singleton<ResourceManagerImpl>.Instance.AddExternalResourceFileName(_gameUpdateConfig.ExternalDirectory, resourceName, copyInfo.resource.ResourceFileName, copyInfo.resource);

			w.Dispose();
			_releaseAccount--;
		
            if (_releaseAccount == 0)
			{
				if (OnReleaseAssetsFinishEvent != null)
					OnReleaseAssetsFinishEvent(true);
            }
			yield break;
			
		}else{
			File.Copy(scrFile, destFile);
			Singleton<ResourceManagerImpl>.Instance.AddExternalResourceFileName(_gameUpdateConfig.ExternalDirectory, resourceName, copyInfo.resource.ResourceFileName, copyInfo.resource);
		
			_releaseAccount--;
			if(_releaseAccount == 0)
			{
				if(OnReleaseAssetsFinishEvent != null)
					OnReleaseAssetsFinishEvent(true);
			}
			yield break;
		}
	}





	/// <summary>
	/// For each server entry it first applies the whitelist and strips any subpackage prefix. If a
	/// cache file exists, an invalid one is queued and a valid one is registered. If the file is
	/// absent externally, a matching packaged asset is registered, or else the file is queued. If
	/// it exists externally, it is registered. Registered files leave their subpackage group, and
	/// the final queue length becomes _needUpdateCount.
	/// </summary>
	private void CheckNeedUpdateResourceFile()
	{
		_updateFileList.Clear();

		bool shouldFilterFile = (_whiteDirectories != null && _whiteDirectories.Length > 0);
		bool shouldUpdateFile = true;
		string server = string.Empty;
		string subKey = string.Empty;

		for (int i = 0; i < _allResourceFileList.Count; i++)
		{
			IResource resource = _allResourceFileList[i];
			string fileName = resource.ResourceFileName;
			if (shouldFilterFile)
			{
				shouldUpdateFile = false;
				for (int j = 0; j < _whiteDirectories.Length; j++)
				{
					string dic = _whiteDirectories[j];
					if (fileName.StartsWith(dic))
					{
						shouldUpdateFile = true;
						break;
					}
				}
			}
			server = resource.ResourceName;
			for(int j=0;j<_gameUpdateConfig.SubpackagesDirectorys.Length;j++)
			{
				if(server.StartsWith(_gameUpdateConfig.SubpackagesDirectorys[j]))
				{
					server = server.Replace(_gameUpdateConfig.SubpackagesDirectorys[j],string.Empty);
					subKey = _gameUpdateConfig.SubpackagesDirectorys[j];
					break;
				}
			}
			//优先检测外部文件是否存在，存在的话，比较文件大小，文件大小不一致 进入需要下载队列。
			if (_locaCacheFileDict.ContainsKey(fileName))
			{
				bool isEqualSize = false;
				bool isCheckFile = _resourceMgr.CheckExternalCacheFileValid(_gameUpdateConfig.ExternalDirectory, _locaCacheFileDict[fileName], _allResourceFileDict[fileName], ref isEqualSize);
				if (!isCheckFile)
				{
						if (shouldUpdateFile)
						{
							_updateFileList.Add(fileName);

						}
				}else{
					_resourceMgr.AddExternalResourceFileName(_gameUpdateConfig.ExternalDirectory, server, fileName, resource);
					//从子包中减去不再需要更新的部分
					if(_subUpdateResResource.ContainsKey(subKey)) _subUpdateResResource[subKey].Remove(resource.ResourceFileName);
				}

				// Dropping the entry makes CheckNeedUpdateSize count the full server size for this
				// file rather than the remaining difference.
				if(isEqualSize)	//文件大小一致，说明下载完成，该文件可以进行操作
				{
					_locaCacheFileDict.Remove(fileName);
				}
			}
			//其次检测assetbundle目录，没有检测到才进行需要下载判断
			else if(!_resourceMgr.IsExistExternalFile(_gameUpdateConfig.ExternalDirectory, fileName)){
				IResource validResource = _resourceMgr.GetAssetsResource(_gameUpdateConfig.AssetsDirectory,resource);
				if (validResource == null)
				{
					if (shouldUpdateFile){
						_updateFileList.Add(fileName);
					}

				}else{
					//文件信息加入
					_resourceMgr.AddAssetsResourceFileName(_gameUpdateConfig.AssetsDirectory, server, validResource.ResourceFileName, resource);
					//从子包中减去不再需要更新的部分
					if(_subUpdateResResource.ContainsKey(subKey)) _subUpdateResResource[subKey].Remove(resource.ResourceFileName);
				}
			}else{
				//文件信息加入
				_resourceMgr.AddExternalResourceFileName(_gameUpdateConfig.ExternalDirectory,server,fileName, resource);
				//从子包中减去不再需要更新的部分
				if(_subUpdateResResource.ContainsKey(subKey)) _subUpdateResResource[subKey].Remove(resource.ResourceFileName);
			}
		}
		_needUpdateCount = _updateFileList.Count;
	}

	/// <summary>
	/// For a cached file only the missing part counts: a 10 MB server file with a 4 MB cache adds 6
	/// MB. The byte total is then converted to float megabytes, so 6291456 bytes gives 6.0.
	/// </summary>
	private void CheckNeedUpdateSize()
	{
		_needUpdateAllSize = 0;
		//更新资源总量
		UnityEngine.Debug.LogFormat("StopWatch _updateFileList count: "+ _updateFileList.Count );
		for (int i = 0; i < _updateFileList.Count; i++)
		{
			string fileName = _updateFileList[i];
			long fileSize = _allResourceFileDict[fileName].Size;
			if (_locaCacheFileDict.ContainsKey(fileName))
			{
				long cacheFileSize = _resourceMgr.GetExternalFileSize(_gameUpdateConfig.ExternalDirectory, _locaCacheFileDict[fileName]);
				_needUpdateAllSize += fileSize - cacheFileSize;
			}
			else
			{
				_needUpdateAllSize += _allResourceFileDict[fileName].Size;
			}
		}
		_totalNeedSpace = _needUpdateAllSize / (float)MEGA_BYTES;
	}

	private void RemoveRegistEvent()
	{
		if (_isRegisterDownloadEvent)
		{
			_resourceDownloadMgr.RemoveAllResourceProgressListen (OnDownloadedResourceFileFinish, OnDownloadeProgress);
			_isRegisterDownloadEvent = false;
		}
	}

	/// <summary>
	/// Stores the permission first, then checks reachability. Unreachable, or a carrier network
	/// with carrier downloads not allowed, finishes the update with the matching result and returns
	/// false.
	/// </summary>
	private bool CanDownloadCurNetWork(bool isAllowViaWWW)
	{		
		_resourceDownloadMgr.AllowDownloadFromWWAN = isAllowViaWWW;
		NetworkReachability networkState = _resourceDownloadMgr.GetCurReachabilityStatus();
		if (networkState == NetworkReachability.NotReachable)
		{
			_updateResult = ResourceUpdateResult.NetworkNotReachable;
			this.UpdateState = ResourceUpdateState.Finished;
			return false;
		}
		if (networkState == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			if (!_resourceDownloadMgr.AllowDownloadFromWWAN)
			{
				_updateResult = ResourceUpdateResult.NetworkOnlyReachableViaWWAN;
				this.UpdateState = ResourceUpdateState.Finished;
				return false;
			}
		}
		return true;
	}
	#endregion

	#region 资源异步加载接口
	private Dictionary<string, UnityEngine.AssetBundle> _bundelDic = new Dictionary<string, UnityEngine.AssetBundle>();
	private PrefabLoad _prefabLoad = null;

	/// <summary>
	/// Polls the single pending load each frame. On completion it calls the callback, passing null
	/// when loading failed, then clears the load.
	/// </summary>
	private void Update()
	{
		if (_prefabLoad == null)
		{
			return;
		}

		if (_prefabLoad.UpdateLoadAsync())
		{
			Object obj = _prefabLoad.FinishLoadAsync();
			if (_prefabLoad.callback != null)
			{
				_prefabLoad.callback(obj, _prefabLoad.param);
			}
			_prefabLoad = null;
		}
	}
	/// <summary>
	/// Unload(false) frees the bundles but keeps objects already loaded from them alive.
	/// </summary>
	public void UnloadAssetBundle()
	{
		foreach (KeyValuePair<string, AssetBundle> item in _bundelDic)
		{
			var assetBundle = item.Value;
			assetBundle.Unload(false);
		}
		_bundelDic.Clear();
	}


	/// <summary>
	/// Reads a JSON map from bundle names to cached bundle paths, empties the bundle table and
	/// starts a new load. Any pending load is replaced, so its callback never runs. Returns true in
	/// every case.
	/// </summary>
	public bool LoadPrefabAsync<T>(string assetBundleName, string prefabName, string[] dependency, Callback<UnityEngine.Object, object> callback = null, object param = null) where T : UnityEngine.Object
	{
		string result = ResourceManager.LoadTextFile("Cache/UpdateAB", ".txt");
		_updateUiDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
		_bundelDic.Clear();
		_prefabLoad = new PrefabLoad();
		_prefabLoad.Init(assetBundleName, prefabName, dependency, callback, param);
		_prefabLoad.StartLoadAsync();
		return true;
	}

	//加载所有依赖资源，最后返回 主资源包信息
	public AssetBundle LoadAssetBundle(string[] dependency)
	{
		AssetBundle assetbundle = null;

		// Index 0 is the main bundle, so dependencies load from index 1 first. A name already in
		// the table since the last clear, or repeated in the array, makes Add throw.
		for (var index = 1; index < dependency.Length; ++index)
		{
			var bundleName = dependency[index];

			AssetBundle assetBundle = LoadBundle(bundleName);

			_bundelDic.Add(bundleName, assetBundle);
		}

		//主资源包信息（第一个为主资源包）
		string mainBundleName = dependency[0];
		{
			AssetBundle assetBundle = LoadBundle(mainBundleName);

			_bundelDic.Add(mainBundleName, assetBundle);
			assetbundle = assetBundle;
		}
		return assetbundle;
	}



	/// <summary>
	/// Bundle name to cached file path, loaded by LoadPrefabAsync; null before the first load.
	/// </summary>
	private Dictionary<string,string> _updateUiDic = null;
	/// <summary>
	/// Returns the mapped path only when it is non-empty and the file exists; otherwise it returns
	/// empty, so LoadBundle falls back to streaming assets.
	/// </summary>
	private string GetCacheAssetPath(string assetBundleName)
	{
		if (_updateUiDic == null)
		{
			return string.Empty;
		}
		var cacheAssetPath = string.Empty;
		_updateUiDic.TryGetValue(assetBundleName, out cacheAssetPath);

        if (string.IsNullOrEmpty(cacheAssetPath))
        {
            return string.Empty;
        }
        if (!File.Exists(cacheAssetPath))
        {
            return string.Empty;
        }
        return cacheAssetPath;
	}

	public AssetBundle LoadBundle(string bundleName)
	{
		//增加热更新
		string cacheAssetPath = GetCacheAssetPath(bundleName);

		Debug.LogFormat("before updateUI cacheAssetPath:{0}", cacheAssetPath);
		//没有的时候就用游戏包资源
		if (string.IsNullOrEmpty(cacheAssetPath))
		{
			// The fallback path is a fixed subfolder under the streaming assets AssetBundles
			// folder.
			cacheAssetPath = string.Format("{0}{1}{2}{3}",Application.streamingAssetsPath, "/AssetBundles/", "zenravan_lhsl_fb1/", bundleName);
		}

		Debug.LogFormat("after updateUI cacheAssetPath:{0}", cacheAssetPath);
		AssetBundle assetBundle = AssetBundle.LoadFromFile(cacheAssetPath);
		// A failed load is logged and returned as null; for the main bundle this makes
		// StartLoadAsync mark the load as failed.
		if (assetBundle == null)
		{
			Debug.LogError((string.Format("Failed to AssetBundle.LoadFromFile {0}!", cacheAssetPath)));

		}
		return assetBundle;
	}
	#endregion

}
/// <summary>
/// Holds one asynchronous prefab load. StartLoadAsync loads the bundles at once and starts an async
/// asset request; UpdateLoadAsync is polled until it returns true; FinishLoadAsync then returns the
/// asset, or null when loading failed.
/// </summary>
public class PrefabLoad
{
	#region PROPERTIES

	public string assetBundleName;
	public string prefabName;
	public Callback<UnityEngine.Object, object> callback;
	public object param;

	#endregion

	#region PRIVATE FIELD

	string[] _dependencyList;
	AssetBundleRequest _assetBundleRequest;
	bool _isLoading;
	bool _isLoadFailed;
	bool _isLoaded = false;


	#endregion

	#region LIFETIME

	public PrefabLoad()
	{
	}

	public void Init(string assetBundleName, string prefabName,string[] dependency, Callback<UnityEngine.Object, object> callback = null, object param = null)
	{
		this.assetBundleName = assetBundleName;
		this.prefabName = prefabName;
		this._dependencyList = dependency;
		this.callback = callback;
		this.param = param;
		this._assetBundleRequest = null;
		this._isLoading = false;
		this._isLoaded = false;
		this._isLoadFailed = false;

	}

	public void Clear()
	{
		this.assetBundleName = null;
		this.prefabName = null;
		this.callback = null;
		this.param = null;
		this._assetBundleRequest = null;
		this._isLoading = false;
		this._isLoaded = false;
		this._isLoadFailed = false;
	}

	public void StartLoadAsync()
	{
		// A second call while loading does nothing, so the bundles are not loaded twice.
		if (_isLoading)
		{
			return;
		}
		_isLoading = true;

		//开始加载资源，检查当前assetBundle资源是否存在。

		AssetBundle assetBundle = Singleton<ResourceUpdateManager>.Instance.LoadAssetBundle(_dependencyList);
		if (assetBundle == null)
		{
			_isLoadFailed = true;
            return;
		}
		_assetBundleRequest = assetBundle.LoadAssetAsync(prefabName);
		if (_assetBundleRequest == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarningFormat("Failed to load prefab:{0}, assetBundleName:{1}  PrefabLoad!", prefabName,assetBundleName);

			}
			_isLoadFailed = true;
            return;
        }
	}

	/// <summary>
	/// Returns false before StartLoadAsync, and true once the load has failed or the request is
	/// done.
	/// </summary>
	public bool UpdateLoadAsync()
	{
		if (!_isLoading)
		{
			return false;
		}

		if (_isLoadFailed)
		{
			return true;
		}

		if (_isLoaded)
		{
			return true;
		}

		if (_assetBundleRequest == null)
		{
            Debug.LogWarningFormat("_assetBundleRequest is null  assetBundleName:{0} prefabName:{1}", assetBundleName,prefabName);
            return false;
		}
       
        this._isLoaded = _assetBundleRequest.isDone;
		return _isLoadFailed || _isLoaded;
	}

	/// <summary>
	/// Meant for after UpdateLoadAsync returns true; on failure it returns null without touching
	/// the request.
	/// </summary>
	public UnityEngine.Object FinishLoadAsync()
	{
		if (_isLoadFailed)
		{
			return null;
		}

		UnityEngine.Object prefab = _assetBundleRequest.asset;

		if (prefab == null && Global.DEBUG)
		{
			Debug.LogWarningFormat("Failed to load prefab: {0}, load from AssetBundle: {1} .", prefabName, this.assetBundleName);
		}
		return prefab;
	}
	#endregion
}
}
