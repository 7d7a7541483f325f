/*
 * A scriptable asset that holds asset bundle info entries plus serialized key and iv bytes. On
 * deserialization the entry list is indexed by name into a dictionary and released, and the
 * working key and iv are derived from their obscured forms. Before serialization the list is
 * rebuilt from the dictionary. CreateDefaultInstance builds an empty config with 16-byte arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleConfig : ScriptableObject, ISerializationCallbackReceiver
{
    public List<AssetBundleInfo> assetBundleList;
    private Dictionary<string, AssetBundleInfo> _assetBundleInfoDict;

    public byte[] obscuredKey;
    public byte[] obscuredIv;
    /// <summary>
    /// Derived in OnAfterDeserialize and never serialized, so they are recomputed on every load.
    /// </summary>
    [System.NonSerialized]
    public byte[] key;
    [System.NonSerialized]
    public byte[] iv;

	public Dictionary<string,AssetBundleInfo> AssetBundleInfoDict
	{
		get{ return _assetBundleInfoDict; }
	}

    public AssetBundleInfo GetAssetBundleInfo(string abName)
    {
        AssetBundleInfo info;
        // A missing name returns the type's default value instead of throwing.
        _assetBundleInfoDict.TryGetValue(abName, out info);

        return info;
    }

    public bool HasAssetBundleInfo(string abName)
    {
        return _assetBundleInfoDict.ContainsKey(abName);
    }

    public void OnAfterDeserialize()
    {
        _assetBundleInfoDict = new Dictionary<string, AssetBundleInfo>();
        for (int i = 0; i < assetBundleList.Count; i++)
        {
            AssetBundleInfo assetBundleInfo = this.assetBundleList[i];
            // Add throws on a repeated name, so bundle names in the list must be unique.
            _assetBundleInfoDict.Add(assetBundleInfo.name, assetBundleInfo);
        }
        assetBundleList = null;

        key = CodeStage.AntiCheat.ObscuredTypes.ObscuredString.EncryptDecrypt(obscuredKey, "");
        iv = CodeStage.AntiCheat.ObscuredTypes.ObscuredString.EncryptDecrypt(obscuredIv, "");
    }

    public void OnBeforeSerialize()
    {
        // The list is rebuilt only after deserialization has dropped it and only while the
        // dictionary exists.
        if (assetBundleList == null && _assetBundleInfoDict != null)
        {
            assetBundleList = new List<AssetBundleInfo>(_assetBundleInfoDict.Values);
        }
    }

    public void Init()
    {
        assetBundleList = null;
        _assetBundleInfoDict = new Dictionary<string, AssetBundleInfo>();

        this.obscuredKey = new byte[16];
        this.obscuredIv = new byte[16];
        this.key = new byte[16];
        this.iv = new byte[16];
    }

    public static AssetBundleConfig CreateDefaultInstance()
    {
        AssetBundleConfig assetBundleConfig = ScriptableObject.CreateInstance<AssetBundleConfig>();
        assetBundleConfig.Init();
        return assetBundleConfig;
    }
}
