/*
 * Resolves a relative key path to a file path, using the persistent-data copy when a file exists
 * there and the streaming-assets copy otherwise. One StringBuilder is reused across calls, so a
 * single instance should not serve concurrent calls.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class NormalPathCreater:IPathCreater {
	private string persistentDataPath;
    private string streamingAssetsPath;
    private StringBuilder stringBuilder;

    public NormalPathCreater(string persistentDataPath, string streamingAssetsPath) {
		this.persistentDataPath = persistentDataPath;
        this.streamingAssetsPath = streamingAssetsPath;
        stringBuilder = new StringBuilder();
	}

	public string GetFullPath(string keyPath){
        stringBuilder.Length = 0;
        // keyPath is appended with no separator added: "/data" plus "/a.bin" gives "/data/a.bin",
        // while "/data" plus "a.bin" gives "/dataa.bin".
        string fullPath = stringBuilder.Append(persistentDataPath).Append(keyPath).ToString();
        if(!File.Exists(fullPath)){
            stringBuilder.Length = 0;
            // The streaming-assets path is returned without checking that the file exists there.
            fullPath = stringBuilder.Append(streamingAssetsPath).Append(keyPath).ToString();
        }
        return fullPath;
	}
}
