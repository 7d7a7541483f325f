/*
 * Static clipboard entry point; CopyToClipboard has an empty body.
 */
using UnityEngine;

public class ClipboardUtil
{
    public static void CopyToClipboard(string input)
    {
    }
}
