/*
 * Extracts zip archives entry by entry with SharpZipLib's ZipInputStream, writing files under a
 * destination folder and reporting a running file count and completion through callbacks.
 * UncompressZipFile lets exceptions reach its caller, while DeCompressionZip catches them, still
 * calls the finish callback and returns false. Both run synchronously on the calling thread, and
 * both drop entries whose resolved path would leave the destination, as judged by IsInsideFolder.
 */
using System;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class UnResoucesZip
{
    /// <summary>
    /// Callbacks run on the calling thread; the finish callback is reached only when every entry
    /// was read without an exception.
    /// </summary>
    public static void UncompressZipFile(string sourceZipFilePath, string destPath, Action<int> callback, Action finishCallback)
    {
        string destinationPath = string.Empty;
        // Create a directory path if it doesn't exist already
        if (!System.IO.Directory.Exists(destPath))
        {
            System.IO.Directory.CreateDirectory(destPath);
        }

        using (FileStream fileStreamIn = File.OpenRead(sourceZipFilePath))
        using (ZipInputStream zInStream = new ZipInputStream(fileStreamIn))
        {
            int fileIndex = 0;
            ZipEntry entry;
            while ((entry = zInStream.GetNextEntry()) != null)
            {
				// Directory entries are only logged; folders are instead created from the paths of
				// file entries.
				bool isFile = entry.IsFile;
				if (!isFile)
				{
					Debug.LogFormat("theEntryName:{0} isFile:{1}",entry.Name,isFile);
				}
                if (isFile)
                {
                    // The index rises before the containment check, so a skipped entry still
                    // counts: if the second file is rejected, the third reports 3.
                    fileIndex = fileIndex + 1;
                    if (!IsInsideFolder(destPath, entry.Name))
                    {
                        Debug.LogWarningFormat("skip entry outside destination:{0}", entry.Name);
                        continue;
                    }
                    // 获取文件目录
                    string filePath = Path.GetDirectoryName(entry.Name);
                    // 获取文件名
                    string fileName = Path.GetFileName(entry.Name);

                    // 解压到的目录默认为原始路径
                    destinationPath = destPath;
                    // An entry such as data/ui.bundle gets the folder destPath/data; a top-level
                    // entry writes straight into destPath.
                    if (filePath.Length > 0)
                    {
                        destinationPath = string.Format("{0}/{1}", destPath, filePath);
                        if (!System.IO.Directory.Exists(destinationPath))
                        {
                            System.IO.Directory.CreateDirectory(destinationPath);
                        }
                    }
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        string realDestPath = string.Format("{0}/{1}", destinationPath, fileName);
                        using (FileStream streamWriter = File.Create(realDestPath))
                        {
                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                // Read returns zero at the end of the current entry, not of the
                                // whole archive, so this loop copies exactly one file.
                                size = zInStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // Pauses 10 ms after each file before reporting it.
                            System.Threading.Thread.Sleep(10);
                            if (callback != null)
                            {
                                callback(fileIndex);
                            }
                        }
                    }
                }
            }
			Debug.LogFormat("finishCallback");
			if (finishCallback != null)
			{
				finishCallback();
			}
		}
    }

    /// <summary>
    /// Unlike UncompressZipFile, a failure on any entry is caught here: the open output is closed,
    /// the finish callback still runs and the result is false.
    /// </summary>
    public static bool DeCompressionZip(string sourceZipFilePath, string _floderPath, string destPath, Action<int> callback, Action finishCallback)
    {
        bool result = true;

        FileStream writestream = null;
        ZipInputStream zipInputStream = null;
        try
        {
            int fileIndex = 0;
            zipInputStream = new ZipInputStream(File.OpenRead(sourceZipFilePath));
            ZipEntry entry;
            entry = zipInputStream.GetNextEntry();
            System.IO.Directory.CreateDirectory(_floderPath);

            //循环压缩包里的文件
            while (entry != null)
            {
                // Only accepted file entries are counted here, so skipped entries do not advance
                // the index.
                if (entry.IsFile && IsInsideFolder(_floderPath, entry.Name))
                {
                    fileIndex = fileIndex + 1;
                    // Splits on both backslash and forward slash, so intermediate folders are
                    // created for either separator style.
                    string[] filefold = entry.Name.Split('\\', '/');//分解压缩包里面的文件目录
                    if (filefold.Length > 1)//判断是否有目录
                    {
                        // Each pass creates one level: a/b/c.txt produces _floderPath\a, then
                        // _floderPath\a\b. CreateDirectory accepts folders that already exist.
                        for (int i = 0; i < filefold.Length - 1; i++)
                        {
                            string fold = _floderPath;
                            for (int j = 0; j < i; j++)
                            {
                                fold += "\\" + filefold[j];
                            }
                            fold += "\\" + filefold[i];
                            System.IO.Directory.CreateDirectory(fold);
                        }
                    }
                    // Create mode truncates an existing file, so older data is replaced instead of
                    // appended to.
                    writestream = new FileStream(_floderPath + "\\" + entry.Name, FileMode.Create, FileAccess.Write);


                    // Copies until the entry ends; the zero read also flushes and closes the
                    // output before writestream is reused for the next entry.
                    while (true)
                    {
                        byte[] data = new byte[1024];
                        //循环从zip文件输入流中读取每一个字节大小的数据
                        int size = zipInputStream.Read(data, 0, data.Length);
                        //防止写入的文件比原始文件大
                        if (size > 0)
                        {
                            //循环写出每个字节数据
                            writestream.Write(data, 0, size);
                        }
                        else
                        {
                            writestream.Flush();
                            writestream.Close();
                            break;
                        }
                    }
                    System.Threading.Thread.Sleep(10);
                    if (callback != null)
                    {
                        callback(fileIndex);
                    }
                }
                entry = zipInputStream.GetNextEntry();
            }
            if (finishCallback != null)
            {
                finishCallback();
            }
        }
        catch (Exception E)
        {
            if (writestream != null)
            {
                writestream.Close();
            }
            result = false;
            Debug.LogWarningFormat("DeCompressionZip exp:{0}",E.Message);
            if (finishCallback != null)
            {
                finishCallback();
            }
        }
        finally
        {
            if (zipInputStream != null)
            {
                zipInputStream.Close();
            }
        }
        return result;
    }

    /// <summary>
    /// Both sides are made absolute, and the root gets exactly one trailing separator so a sibling
    /// such as /data/AssetBundles2 does not pass as inside /data/AssetBundles. An entry ../x
    /// resolves outside the root and returns false; the ordinal comparison is case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string folder, string entryName)
    {
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string target = Path.GetFullPath(Path.Combine(folder, entryName));
        return target.StartsWith(root, StringComparison.Ordinal);
    }
} 
