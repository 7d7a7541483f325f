/*
 * Serializable pair linking an activity type integer to its progress parameter.
 */
using System;

[Serializable]
public struct ActivityProgressInfo
{
    public int activityType;
    public int progressParam;
}
