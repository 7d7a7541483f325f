/*
 * On start, gives the assigned sprite the UI manager's desaturate material.
 */
using UnityEngine;

public class TestRemoveColor : MonoBehaviour
{
    public UISprite sprite;
    // Use this for initialization
    void Start()
    {
        sprite.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
    }
}
