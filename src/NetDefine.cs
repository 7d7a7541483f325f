/*
 * Buffer sizes: 64 KiB for receiving, 10 KiB for sending.
 */
using UnityEngine;

public class NetDefine {
	public static int MAX_REVEIVE_BUFFER_LENGTH = 65536;	// 64k收包buffer
	public static int MAX_SEND_BUFFER_LENGTH = 10 * 1024;	// 10k发包buffer
}
