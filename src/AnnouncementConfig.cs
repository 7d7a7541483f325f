/*
 * A read-only announcement row filled by Unity serialization; the text is referenced by
 * AnnouncementContentID rather than stored here.
 */
using System;
using UnityEngine;

/// <summary>
/// One system announcement: its text, channel and priority.
/// </summary>
[Serializable]
public class AnnouncementConfig
{
    [SerializeField] int _id;
    [SerializeField] int _announcementContentID;
    [SerializeField] int _useChannel;
    /// <summary>
    /// Renaming this field loses its serialized value, since Unity matches stored data by field
    /// name.
    /// </summary>
    [SerializeField] int _socrollContent;
    [SerializeField] int _priority;

    public int Id { get { return _id; } }
    public int AnnouncementContentID { get { return _announcementContentID; } }
    public int UseChannel { get { return _useChannel; } }
    public int SocrollContent { get { return _socrollContent; } }
    public int Priority { get { return _priority; } }
}
