/*
 * Shared types for the game and resource update flow: result and state enums, a record for one
 * file copy from bundled assets to external storage, and interfaces for resources, downloading and
 * local resource files. IResourceManager's copy method takes a caller-supplied
 * Queue<CopyAssetResource>, so the caller owns the queue the copy records go into.
 * IResourceDownloadManager reports results through Callback delegates rather than return values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameUpdate
{
    public struct CopyAssetResource
    {
        /// <summary>
        /// Source and destination paths for one copy, with resource giving its name, version, size
        /// and CRC.
        /// </summary>
        public string destFilePath;
        public string srcFilePath;
        public IResource resource;
    }

    public enum DownLoadType
    {
        None,
        NewFile,
        CacheResumeFile,
    }

    public enum DownloadState
    {
        None,
        Init,
        Loading,
        Finished,
    }

    public enum GameUpdateResult
    {
        Success,
        InitFailed,
        VerifyFailed,
        NeedFullUpdate,
        NetworkNotReachable,
        NoFreeSpace,
        NetworkOnlyReachableViaWWAN,
        UpdatingFailed,
        ReleaseAssetsFailed,
    }

    public enum GameUpdateState
    {
        /// <summary>
        /// UpdateInit is 0, so a default GameUpdateState starts at the first step.
        /// </summary>
        UpdateInit,
        Verifying,
        ReleaseAssets,
        CheckAppSize,
        Updating,
        Finished,
        // Another name the update panel uses for the first state.
        Start = UpdateInit,
    }

    /// <summary>
    /// Extending IComparable&lt;IResource&gt; lets a List&lt;IResource&gt; be sorted without a
    /// separate comparer.
    /// </summary>
    public interface IResource : IComparable<IResource>
    {
        string ResourceName { get; }
        string ResourceFileName { get; }
        string Version { get; }
        /// <summary>
        /// Size is a long, matching the long size taken by the second StartDownload overload and
        /// returned by GetExternalFileSize.
        /// </summary>
        long Size { get; }
        string CRC { get; }
    }

    public interface IResourceDownloadManager
    {
        bool AllowDownloadFromWWAN { get; set; }
        UnityEngine.NetworkReachability GetCurReachabilityStatus();
        /// <summary>
        /// finishAction may be omitted, and it receives a bool and a string on completion.
        /// </summary>
        void StartDownload(string file, string url, string saveDirectory, Callback<bool, string> finishAction = null, string postContent = "");
        /// <summary>
        /// This overload also takes an expected size and CRC, the same kinds of values that
        /// IResource exposes.
        /// </summary>
        void StartDownload(string file, string url, string saveDirectory, long size, string crc, Callback<bool, string> finishAction = null, string postContent = "");
        void AddAllResourceProgressListen(Callback<string, long, bool, string> finishAction, Callback<int, long> tickAction);
        void RemoveAllResourceProgressListen(Callback<string, long, bool, string> finishAction, Callback<int, long> tickAction);
    }

    public interface IResourceManager
    {
        void AddExternalResourceFileName(string directory, string resourceName, string resourceFileName, IResource resource);
        void AddAssetsResourceFileName(string directory, string resourceName, string resourceFileName, IResource resource);
        void InitAssetsFileList(string directory, string fileName);
        bool InitExternalFileList(string directory);
        string GetResourceFileName(string resourceName);
        IResource GetAssetsResource(string directory, IResource resource);
        void CopyAssetsResourceToExternal(string assetsDirectory, IResource assetsResource, string externalDirectory, IResource externalResource, Queue<CopyAssetResource> copyQueue);
        bool IsExistExternalFile(string directory, string fileName);
        void DeleteExternalFile(string directory, string fileName);
        List<IResource> GetExternalServerResourceList(string directory, string fileName);
        List<string> GetExternalExistResourceFileList(string directory);
        /// <summary>
        /// ref lets the method write a file name back to the caller in addition to its bool result.
        /// </summary>
        bool CheckExternalCacheFile(string fileName, ref string resourceFileName);
        /// <summary>
        /// isDeletedCacheFile is ref, so the method can set it for the caller alongside the bool
        /// result.
        /// </summary>
        bool CheckExternalCacheFileValid(string directory, string cacheFileName, IResource resource, ref bool isDeletedCacheFile);
        long GetExternalFileSize(string directory, string fileName);
        int GetExternalFreeSize();
    }

    public enum ResourceUpdateResult
    {
        /// <summary>
        /// Success is 0 and None shares it, so a default or unset result compares equal to Success.
        /// </summary>
        Success,
        NetworkNotReachable,
        ReourceListVerifyFailed,
        NoFreeSpace,
        NetworkOnlyReachableViaWWAN,
        UpdatingResourceFailed,
        SuccessForced,
        // Other names the update code and panels use for the values above.
        None = Success,
        DownloadFailed = UpdatingResourceFailed,
    }

    public enum ResourceUpdateState
    {
        UpdateInit,
        ReourceListVerifying,
        Updating,
        Finished,
        // A state the sub-package manager handles and nothing sets.
        Error,
        // Other names the panels and the sub-package manager use for the first state.
        None = UpdateInit,
        Inited = UpdateInit,
        Start = UpdateInit,
    }

    public enum VerifyFailedType
    {
        None,
        DownloadServerGameVerionErrorOrEmptyContent,
        DownloadServerGameVerionError,
        DownloadServerGameVerionEmptyContent,
        DownloadServerGameVerionCodeInvalid,
    }
}

namespace ResourceUpdate
{
    /// <summary>
    /// Lives in the ResourceUpdate namespace, not GameUpdate, so callers need that namespace
    /// imported.
    /// </summary>
    public interface IResourceVersion
    {
        string GetResourceListFileName();
    }
}
