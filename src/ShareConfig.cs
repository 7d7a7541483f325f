/*
 * Holds one row of share settings: a numeric ID, a platform name, app credentials as strings, and
 * several numeric fields and int arrays. Each value lives in a serialized private field exposed
 * through a matching get/set property. The Parse methods turn one semicolon-separated text cell
 * into an int array for the array fields.
 */
using System;
using UnityEngine;

//分享配置
[Serializable]
public class ShareConfig
{
    [SerializeField]
    private int _iD;
    [SerializeField]
    private string _platformName;
    [SerializeField]
    private int[] _content;
    [SerializeField]
    private int _title;
    [SerializeField]
    private int _url;
    [SerializeField]
    private int[] _image;
    [SerializeField]
    private int[] _httpsImage;
    [SerializeField]
    private int[] _thumbimg;
    [SerializeField]
    private int[] _httpsThumbimg;
    [SerializeField]
    private string _appId;
    [SerializeField]
    private string _appSecret;

    public int ID
    {
        get { return _iD; }
        set { _iD = value; }
    }

    public string PlatformName
    {
        get { return _platformName; }
        set { _platformName = value; }
    }

    public int[] Content
    {
        get { return _content; }
        set { _content = value; }
    }

    public int Title
    {
        get { return _title; }
        set { _title = value; }
    }

    public int Url
    {
        get { return _url; }
        set { _url = value; }
    }

    public int[] Image
    {
        get { return _image; }
        set { _image = value; }
    }

    public int[] HttpsImage
    {
        get { return _httpsImage; }
        set { _httpsImage = value; }
    }

    public int[] Thumbimg
    {
        get { return _thumbimg; }
        set { _thumbimg = value; }
    }

    public int[] HttpsThumbimg
    {
        get { return _httpsThumbimg; }
        set { _httpsThumbimg = value; }
    }

    public string AppId
    {
        get { return _appId; }
        set { _appId = value; }
    }

    public string AppSecret
    {
        get { return _appSecret; }
        set { _appSecret = value; }
    }	

	/// <summary>
	/// Hands the whole cell text to ConfigLoader.Split with ';' as the separator and replaces
	/// _content with the result, so a second call discards the earlier array.
	/// </summary>
	public void ParseContent(string text) 
	{
		_content = ConfigLoader.Split(text, ';');
	}

	public void ParseImage(string text) 
	{
		_image = ConfigLoader.Split(text, ';');
	}

	public void ParseHttpsImage(string text) 
	{
		_httpsImage = ConfigLoader.Split(text, ';');
	}

	public void ParseThumbimg(string text) 
	{
		_thumbimg = ConfigLoader.Split(text, ';');
	}

	public void ParseHttpsThumbimg(string text) 
	{
		_httpsThumbimg = ConfigLoader.Split(text, ';');
	}
}
