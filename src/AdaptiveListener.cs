/*
 * Keeps the current landscape direction in a static field and raises a static event when a
 * direction string is received. Awake sets it to right. IsPhoneX always returns true, so the guard
 * never exits early.
 */
using System;
using UnityEngine;

public class AdaptiveListener : MonoBehaviour {
    public static Action ScreenLandscapeDirectoryChange;
    private static ScreenLandscapeDirectory currentLandscapeDirectory = ScreenLandscapeDirectory.LandscapeLeft;
    
    public static bool IsPhoneX { get { return true; } }

    public static ScreenLandscapeDirectory CurrentLandscapeDirectory { get { return currentLandscapeDirectory; } }

    //detect device's landscape direricton（right/left）
    //and then config the current device landscape direection
    private void OnScreenLandscapeDirectoryChange(string param) {
        // Unrecognised strings return before the event is raised; a recognised string raises the
        // event even when the direction has not changed.
        if (!IsPhoneX) {
            return;
        }
        switch (param) {
            case "landscapeRight":
                currentLandscapeDirectory = ScreenLandscapeDirectory.LandscapeRight;
                break;
            case "landscapeLeft":
                currentLandscapeDirectory = ScreenLandscapeDirectory.LandscapeLeft;
                break;
            default:
                return;
        }

        if (ScreenLandscapeDirectoryChange != null) {
            ScreenLandscapeDirectoryChange();
        }
    }
    protected void Awake() {
        OnScreenLandscapeDirectoryChange("landscapeRight");
    }

    /// <summary>
    /// Any direction other than LandscapeLeft is returned as "Right".
    /// </summary>
    private string GetDirName() {
        if (CurrentLandscapeDirectory == ScreenLandscapeDirectory.LandscapeLeft) {
            return "left";
        } else {
            return "Right";
        }
    }
}
