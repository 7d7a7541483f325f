/*
 * Serializable data only: key bindings to target GameObjects, plus the move stick widget, its left
 * and right keys and a centre offset. It declares no methods.
 */
using UnityEngine;
using System;

public class JoyStickKeyBinder : MonoBehaviour
{
    [Serializable]
    public struct KeyBind
    {
        public KeyCode keyCode;
        public GameObject target;
    }
    public KeyBind[] bindList;

    public UIWidget moveStick;
    public KeyCode moveLeft;
    public KeyCode moveRight;
    public Vector3 moveCenterOffset;
}
