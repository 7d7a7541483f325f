/*
 * Recorder subclass with no members of its own, so it keeps the base defaults.
 */
using UnityEngine;

public class WeRecIOSRecorder : WeRecHelper.Recorder
{
}
