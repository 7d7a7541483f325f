using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GameUpdate
{
    /// <summary>
    /// File helpers of the updater. The two roots carry no trailing slash, because the update
    /// directories start with one ("/AssetBundles/"). Paths use '/'.
    /// </summary>
    public static class FileUtil
    {
        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
        }

        // The name is spelt as its callers spell it.
        public static string StreamingAsssetPath
        {
            get { return Application.streamingAssetsPath; }
        }

        public static bool IsExistFile(string path)
        {
            return File.Exists(path);
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Replaces an existing destination.
        /// </summary>
        public static void MoveFile(string srcPath, string destPath)
        {
            if (!File.Exists(srcPath))
            {
                return;
            }
            CreateDirectoryOf(destPath);
            File.Move(srcPath, destPath, true);
        }

        /// <summary>
        /// The whole text, or an empty string when the file is missing.
        /// </summary>
        public static string LoadTextFile(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        public static void SaveTextFile(string path, string content)
        {
            CreateDirectoryOf(path);
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// Opens an existing file for reading.
        /// </summary>
        public static Stream OpenFileStream(string path)
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Opens the file for writing, creating it and its folder when missing; null when it cannot
        /// be opened.
        /// </summary>
        public static Stream ForceOpenFileStream(string path)
        {
            try
            {
                CreateDirectoryOf(path);
                return new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
            }
            catch (IOException e)
            {
                Debug.LogWarning(string.Format("Failed to open file {0}: {1}", path, e.Message));
                return null;
            }
        }

        /// <summary>
        /// Size in bytes, 0 when the file is missing.
        /// </summary>
        public static long GetFileBytesSize(string path)
        {
            FileInfo info = new FileInfo(path);
            return info.Exists ? info.Length : 0;
        }

        /// <summary>
        /// "a/b_3.tmp" gives "a/b_3".
        /// </summary>
        public static string GetFilePathWithoutSuffix(string path)
        {
            int dot = path.LastIndexOf('.');
            return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
        }

        /// <summary>
        /// The suffix with its dot ("a_3.tmp" gives ".tmp"), or an empty string.
        /// </summary>
        public static string GetFileSuffix(string path)
        {
            int dot = path.LastIndexOf('.');
            return dot > path.LastIndexOf('/') ? path.Substring(dot) : string.Empty;
        }

        /// <summary>
        /// Whether the path lies under the persistent (downloaded) data rather than the package.
        /// </summary>
        public static bool IsExternalPath(string path)
        {
            return !string.IsNullOrEmpty(path) && path.StartsWith(PersistentDataPath);
        }

        /// <summary>
        /// Every file below root, in all subfolders; none when root is missing.
        /// </summary>
        public static IEnumerable<string> GetAllFiles(string root)
        {
            if (!Directory.Exists(root))
            {
                return new string[0];
            }
            List<string> files = new List<string>();
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                files.Add(file.Replace('\\', '/'));
            }
            return files;
        }

        /// <summary>
        /// The search of the downloaded files runs at once here, so it is always finished.
        /// </summary>
        public static bool FileSearchFinished()
        {
            return true;
        }

        /// <summary>
        /// The downloaded files, by their path below the update's external directory ("/AssetBundles/",
        /// e.g. "zenravan_lhsl_fb1/ui_3"), as the resource list names them, each mapped to itself.
        /// </summary>
        public static Dictionary<string, string> GetAllFileDict()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string root = PersistentDataPath + "/AssetBundles/";
            foreach (string file in GetAllFiles(root))
            {
                string name = Path.GetRelativePath(root, file).Replace('\\', '/');
                dict[name] = name;
            }
            return dict;
        }

        /// <summary>
        /// Free space in megabytes where the downloads go.
        /// </summary>
        public static int GetFreeSpace()
        {
            Directory.CreateDirectory(PersistentDataPath);
            long free = new DriveInfo(Path.GetFullPath(PersistentDataPath)).AvailableFreeSpace;
            return (int)System.Math.Min(int.MaxValue, free / 1048576);
        }

        private static void CreateDirectoryOf(string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
    }
}
