/*
 * Recorder subclass adding no members; WeRecHelper.getRecorder creates it on non-x86 builds.
 */
using UnityEngine;

public class WeRecAndroidRecorder : WeRecHelper.Recorder
{
}
