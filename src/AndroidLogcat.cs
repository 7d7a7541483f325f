/*
 * Holds inspector-editable settings for uploading logs to an FTP path, plus an on/off switch.
 */
using UnityEngine;

public class AndroidLogcat : MonoBehaviour {
    public string ftpUri = "ftp://203.0.113.10:21/log/";	// 云服务器ip和日志上传路径
    public string ftpUserName = "loguploader"; //ftp用户名
    public string ftpPassword = "<FTP_PASSWORD>"; //ftp密码
    public bool isEnabled = true;	// 是否启动
}
