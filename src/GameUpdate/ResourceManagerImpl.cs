/*
 * Maps resource names to on-disk paths, choosing between the read-only streaming-assets copy and
 * the writable persistent-data copy, and prepares copies and downloads between them.
 * InitExternalFileList must succeed first, because most external calls dereference the set of
 * persistent file names it loads. InitAssetsFileList reads bundled manifests per directory, and
 * GetAssetsResource checks server entries against them. GetExternalServerResourceList parses the
 * downloaded server list. CheckExternalCacheFile and CheckExternalCacheFileValid turn a finished
 * ".tmp" download into its final name. All path building shares one StringBuilder, which each
 * method clears before use.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.IO;

using Ionic.Zlib;
using System.Collections.Generic;
namespace GameUpdate
{
	//game resource manager class
	public class ResourceManagerImpl : Singleton<ResourceManagerImpl> ,IResourceManager
	{	
		
		/// <summary>
		/// Set of file names known to exist in persistent storage; each key is also its own value.
		/// It stays null until InitExternalFileList sees the file search finish.
		/// </summary>
		private  Dictionary<string ,string> _defaultExternalFileDict;

		/// <summary>
		/// Shared scratch buffer for path concatenation; each path is copied out with ToString
		/// before the next reset.
		/// </summary>
		private  StringBuilder _stringBuilder = new StringBuilder();

		/// <summary>
		/// Resource name to the chosen file path and its resource record; later registrations for
		/// the same name overwrite parts of an entry.
		/// </summary>
		private  Dictionary<string ,ResourceFileInfo> _resourceDict
			  = new Dictionary<string, ResourceFileInfo>();

		/// <summary>
		/// Directory to resource name to the bundled record read from that directory's manifest.
		/// </summary>
		private  Dictionary<string ,Dictionary<string,ResourceImpl>> _assetsFileDict
			  = new Dictionary<string, Dictionary<string,ResourceImpl>> ();

		public ResourceManagerImpl ()
		{
		}

//------------------------------------------------------game normal api---------------------------------------//
		//Get Resource File Name
		public string GetResourceFileName(string resourceName)
		{
			// An unknown name logs a warning and yields string.Empty rather than throwing.
			ResourceFileInfo resourceInfo = null;
			if(!_resourceDict.TryGetValue(resourceName,out resourceInfo))
			{
				Debug.LogWarning(string.Format("Not exist resouce: {0} count: {1}",resourceName,_resourceDict.Count));
			}
			return resourceInfo== null ? string.Empty : resourceInfo.filePath;
		}

		//Get Resource File info
		public IResource GetResourceFileInfo(string resourceName)
		{
			ResourceFileInfo resourceInfo = null;
			if(!_resourceDict.TryGetValue(resourceName,out resourceInfo))
			{
				Debug.LogWarning(string.Format("Not exist resouce: {0} count: {1}",resourceName,_resourceDict.Count));
			}
			// Unknown names yield null, so callers must check before using the record.
			return resourceInfo== null ?  null : resourceInfo.resource;
		}

//------------------------------------------------------init api ---------------------------------------//

		//add external resource file name into  dictionary
		public void AddExternalResourceFileName(string directory,string resourceName,string resourceFileName,IResource resource)
		{
			_stringBuilder.Length = 0;
			string filePath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(directory).Append(resourceFileName).ToString();

			ResourceFileInfo resourceInfo = null;
			// A new name gets a fresh entry; an existing one has both its path and record
			// replaced, so the persistent-data copy takes over from any earlier streaming-assets
			// registration.
			if(!_resourceDict.TryGetValue(resourceName,out resourceInfo) && resourceInfo == null)
			{
				resourceInfo = new ResourceFileInfo();
				if(resourceInfo != null)
				{
					resourceInfo.filePath = filePath;
					resourceInfo.resource = resource;
					_resourceDict.Add(resourceName,resourceInfo);
				}		
			}
			else if(resourceInfo != null)
			{
				resourceInfo.filePath = filePath;
				resourceInfo.resource = resource;
			}

			// Records the file as present on disk so IsExistExternalFile agrees without touching
			// the file system; this throws if the external list was not initialised.
			if(!_defaultExternalFileDict.ContainsKey(resourceFileName))
			{
				 _defaultExternalFileDict.Add(resourceFileName,resourceFileName);
			}

			if(GameUpdateConfig.LOG)
			{
				Debug.Log(string.Format("Add external resource: {0}: path: {1}",resourceName,filePath));
			}
		}

		//add assets resource file name into dictionary
		public void AddAssetsResourceFileName(string directory,string resourceName,string resourceFileName,IResource resource)
		{
			_stringBuilder.Length = 0;
			string filePath = _stringBuilder.Append(FileUtil.StreamingAsssetPath).Append(directory).Append(resourceFileName).ToString();
			
			ResourceFileInfo resourceInfo = null;
			// Only a first registration sets the streaming-assets path. If the name is already
			// registered, for example externally, only the record is replaced and the existing
			// path is kept, so registering external files before assets lets them win.
			if(!_resourceDict.TryGetValue(resourceName,out resourceInfo) && resourceInfo == null)
			{
				resourceInfo = new ResourceFileInfo();
				if(resourceInfo != null)
				{
					resourceInfo.filePath = filePath;
					resourceInfo.resource = resource;
					_resourceDict.Add(resourceName,resourceInfo);
				}

				if(GameUpdateConfig.LOG)
				{
					Debug.Log(string.Format("Add assets resource: {0}: path: {1}",resourceName,filePath));
				}
			}
			else if(resourceInfo != null)
			{
				resourceInfo.resource = resource;
			}
		}

		//init assets  file list
		public void InitAssetsFileList(string directory,string fileName)
		{
			_stringBuilder.Length = 0;
			// Creates the directory's map once, so repeated calls for several manifests in one
			// directory add to the same map.
			if(!_assetsFileDict.ContainsKey(directory))
			{
				_assetsFileDict.Add(directory,new Dictionary<string, ResourceImpl>());
			}
			Dictionary<string ,ResourceImpl> fileDict = _assetsFileDict[directory];
			string fileListFilePath = _stringBuilder.Append(FileUtil.StreamingAsssetPath).Append(directory).Append(fileName).ToString();
			AssetBundle assetBundle = AssetBundle.LoadFromFile(fileListFilePath);
			if(assetBundle != null)
			{
				// The manifest is a TextAsset inside the bundle, named after the bundle file
				// itself; if it is absent the bundle is unloaded and nothing is added.
				TextAsset assetBundleTextAsset =  (TextAsset )assetBundle.LoadAsset<TextAsset>(fileName);
				if(assetBundleTextAsset == null)
				{
					assetBundle.Unload(true);
					return;
				}

				foreach(var line in assetBundleTextAsset.text.Split('\n'))
				{
					if(line == string.Empty)
						continue;
					// Each line is "name|size|crc" with no version, so these records compare by
					// size and CRC. A missing field or non-numeric size throws.
					string[] iter= line.Split('|');
					ResourceImpl resource = new ResourceImpl(iter[0],Int64.Parse(iter[1]),iter[2]);
					// If a name repeats, the first line read is kept.
					if(!fileDict.ContainsKey(resource.ResourceName))
					{
						fileDict.Add(resource.ResourceName, resource);
					}
				}
				// Unload(true) also frees the loaded TextAsset, which is safe here because the
				// parsed records hold only strings and numbers.
				assetBundle.Unload(true);
			}
		}

		//init external file directory
		public bool InitExternalFileList(string directory)
		{
			// A second call returns true at once without searching again; the set is loaded only
			// once.
			if(_defaultExternalFileDict != null)
			{
				Debug.Log("_defaultExternalFileDict is init");
				return true;
			}
			bool isfinished = FileUtil.FileSearchFinished();
			if(isfinished)
			{
				_defaultExternalFileDict = FileUtil.GetAllFileDict();
			}
			int count = _defaultExternalFileDict != null ?  _defaultExternalFileDict.Count : 0;
			Debug.LogFormat("android init defaultExternalFileDict result :{0} count:{1}",isfinished,count);
			// False means the search is still running, so callers can poll until it returns true.
			return isfinished;
		}

		//get assets resource from server list
		public IResource GetAssetsResource(string directory,IResource resource)
		{
			if(_assetsFileDict.ContainsKey(directory))
			{
				Dictionary<string,ResourceImpl>  fileDict = _assetsFileDict[directory];
				if(!fileDict.ContainsKey(resource.ResourceName))
				{
					return null;
				}
				ResourceImpl assetsResource = fileDict[resource.ResourceName]; 
				// The bundled copy is returned only when CompareTo reports a match. Because
				// bundled records have no version, that means equal size and CRC with the given
				// resource.
				if(assetsResource.CompareTo(resource) == 0)
				{
					return assetsResource;
				}
				return null;
			}
			return null;
		}

		//copy asset file to external
		public void CopyAssetsResourceToExternal(string assetsDirectory,IResource assetsResource , string externalDirectory,IResource  externalResource , Queue<CopyAssetResource> copyQueue)
		{
			_stringBuilder.Length = 0;
			string srcFilePath =  _stringBuilder.Append(FileUtil.StreamingAsssetPath).Append(assetsDirectory).Append(assetsResource.ResourceFileName).ToString();

			_stringBuilder.Length = 0;
			string destFilePath =  _stringBuilder.Append(FileUtil.PersistentDataPath).Append(externalDirectory).Append(externalResource.ResourceFileName).ToString();

			// An existing destination file means nothing is queued.
			if(FileUtil.IsExistFile(destFilePath))
			{
				return ;
			}

			string pPathName = System.IO.Path.GetDirectoryName(destFilePath);

			if(!Directory.Exists(pPathName))
			{
				Directory.CreateDirectory(pPathName);
			}


			// Nothing is copied here; the source and destination paths are queued for the caller
			// to process later, and only the destination directory is created now.
			CopyAssetResource ace;
			ace = new CopyAssetResource ();
			ace.destFilePath = destFilePath;
			ace.srcFilePath = srcFilePath;
			ace.resource = externalResource;
			copyQueue.Enqueue(ace);

		}

		//copy asset file to external
		public void CopyAssetsResourceToExternal(string assetsDirectory,string srcFileName , string externalDirectory,string destFileName , Queue<List<string>> copyQueue)
		{
			_stringBuilder.Length = 0;
			string srcFilePath =  _stringBuilder.Append(FileUtil.StreamingAsssetPath).Append(assetsDirectory).Append(srcFileName).ToString();
			
			_stringBuilder.Length = 0;
			string destFilePath =  _stringBuilder.Append(FileUtil.PersistentDataPath).Append(externalDirectory).Append(destFileName).ToString();
			
			if(FileUtil.IsExistFile(destFilePath))
			{
				return ;
			}

			string pPathName = System.IO.Path.GetDirectoryName(destFilePath);
			
			if(!Directory.Exists(pPathName))
			{
				Directory.CreateDirectory(pPathName);
			}
			
			
			// The list holds the source path at index 0 and the destination at index 1.
			List<string> fileList = new List<string>();
			fileList.Add(srcFilePath);
			fileList.Add(destFilePath);
			copyQueue.Enqueue(fileList);
		}

		//Verify  that the file is exist external
		//this function is check if file is exist external not check file exist,
		//if you want to check file exist you must use 'FileUtil.IsExistFile'  
		public bool IsExistExternalFile(string directory,string fileName)
		{
			// Answers from the in-memory name set, which add, delete and cache-validation calls
			// keep current.
			return _defaultExternalFileDict.ContainsKey(fileName);
		}

		//delete external file
		public void DeleteExternalFile(string directory,string fileName)
		{
			_stringBuilder.Length = 0;
			string filePath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(directory).Append(fileName).ToString();
			// The name leaves the in-memory set before the file is deleted from disk.
			if(_defaultExternalFileDict.ContainsKey(fileName))
			{
				_defaultExternalFileDict.Remove(fileName);
			}
			FileUtil.DeleteFile(filePath);
		}

		//get external server resource list
		public List<IResource> GetExternalServerResourceList(string directory,string fileName)
		{
			_stringBuilder.Length = 0;
			string filePath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(directory).Append(fileName).ToString();

			List<IResource> serverList = new List<IResource>();

			Stream fs = FileUtil.OpenFileStream(filePath);
			long fileSize = fs.Length;
			BinaryReader br = new BinaryReader(fs);
			// The list is handled only when this leading 32-bit value is at most 0 or at least
			// 0xFFFF; any other value leaves the returned list empty.
			int resourceVersion =  br.ReadInt32();
			if(resourceVersion <= 0 || resourceVersion >= 0xFFFF)
			{
				//get resource list version
				byte[] versionSize = br.ReadBytes(20);
				string resourceListVersion = System.Text.Encoding.Default.GetString(versionSize);
				Debug.Log(string.Format("Server resource list version: {0}",resourceListVersion));
				
				// The zlib payload is everything after the 4-byte header and the 20-byte version
				// text. A 1024-byte file yields 1000 compressed bytes.
				byte[] fileBuffer = br.ReadBytes((int)(fileSize-4 - 20));
				byte[] uncompressFileStream = ZlibStream.UncompressBuffer(fileBuffer);
				string  fileText = System.Text.Encoding.Default.GetString(uncompressFileStream);
				string[] downlist = fileText.Split('\n');
				for(int lineIndex = 0; lineIndex<downlist.Length; lineIndex++)
				{
					string line = downlist[lineIndex];
					if(line == string.Empty)
						continue;
					string[] iter= downlist[lineIndex].Split('|');
					// Lines are "name|version|size|crc". Shorter lines are logged and skipped,
					// while a non-numeric size throws.
					if(iter.Length < 4)
					{
						Debug.LogWarning(string.Format("line erro: {0}  content: {1}",lineIndex.ToString(),downlist[lineIndex]));
						continue;
					}
					serverList.Add(new ResourceImpl(iter[0],iter[1],Int64.Parse(iter[2]),iter[3]));
				}
				
			}
			br.Close();
			fs.Close();
			return serverList;
		}

		//external get file list
		public List<string> GetExternalExistResourceFileList(string directory)
		{
			// Returns a copy of the names, so callers can delete files while iterating it.
			return new List<string>(_defaultExternalFileDict.Keys);
		}

		//if file suffix is .tmp then change is file 
		public bool CheckExternalCacheFile(string fileName,ref string resourceFileName)
		{
			string suffix = FileUtil.GetFileSuffix(fileName);
			if(suffix == ".tmp")
			{
				// Only ".tmp" names report true, with the suffix-stripped name written to
				// resourceFileName.
				resourceFileName = FileUtil.GetFilePathWithoutSuffix(fileName);
				return true;
			}
			return false;
		}

		//get external free szie
		public int GetExternalFreeSize()
		{
			return FileUtil.GetFreeSpace();
		}
	
		//if check external  is valid or delete cache file
		public bool CheckExternalCacheFileValid(string directory,string cacheFileName,IResource resource,ref bool isDeletedCacheFile)
		{
			isDeletedCacheFile = false;
			_stringBuilder.Length = 0;
			string filePath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(directory).Append(cacheFileName).ToString();

			long tmpFileSize = FileUtil.GetFileBytesSize(filePath);
			// A cache file larger than the expected size is deleted, and false is returned with
			// the deletion flag set.
			if(resource.Size < tmpFileSize)
			{
				if(_defaultExternalFileDict.ContainsKey(cacheFileName))
				{
					_defaultExternalFileDict.Remove(cacheFileName);
				}
				FileUtil.DeleteFile(filePath);
				isDeletedCacheFile = true;
				return false;
			}
			else if(resource.Size > tmpFileSize)
			{
				return false;
			}

			// From here the ".tmp" name no longer survives on disk either way: the file is renamed
			// on a CRC match or deleted on a mismatch.
			isDeletedCacheFile = true;
			string crcValue = FileToCRC32.GetFileCRC32(filePath);
			if(crcValue == resource.CRC)
			{
				string renameFile = FileUtil.GetFilePathWithoutSuffix(filePath);
				FileUtil.MoveFile(filePath, renameFile);
				// The in-memory set swaps the ".tmp" name for the final name only if the cache
				// name was listed.
				if(_defaultExternalFileDict.ContainsKey (cacheFileName))
				{
					_defaultExternalFileDict.Remove(cacheFileName);
					string resourceFileName = FileUtil.GetFilePathWithoutSuffix(cacheFileName);
					_defaultExternalFileDict.Add(resourceFileName,resourceFileName);
				}
				// True requires the renamed file to actually exist after the move.
				if(FileUtil.IsExistFile(renameFile))
				{
					return true;
				}
			}
			else
			{
				if(_defaultExternalFileDict.ContainsKey(cacheFileName)) 
				{
					_defaultExternalFileDict.Remove(cacheFileName);
				}
				FileUtil.DeleteFile(filePath);
			}
			return false;
		}

		//get external file size
		public long GetExternalFileSize(string directory,string fileName)
		{
			_stringBuilder.Length = 0;
			string filePath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(directory).Append(fileName).ToString();
			return FileUtil.GetFileBytesSize(filePath);
		}

		/// <summary>
		/// Pairs the resolved full path with the resource record registered under one name.
		/// </summary>
		public class ResourceFileInfo
		{
			public string filePath;
			public IResource resource;
		}
	}
}
