/*
 * Applies targetFrameRate in Awake and turns off vsync, which would otherwise override it.
 */
using UnityEngine;

public class TargetFrameRate : MonoBehaviour
{
    public int targetFrameRate = 60;

    private void Awake()
    {
        Application.targetFrameRate = targetFrameRate;
        QualitySettings.vSyncCount = 0;
    }
}
