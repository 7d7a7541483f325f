using UnityEngine;

public class TestRemoveColor : MonoBehaviour
{
    public UISprite sprite;
    // Use this for initialization
    void Start()
    {
        Material mat = Singleton<UIManager>.Instance.DesaturateMaterial;
        // Renders the bound sprite with the UI manager's desaturate material.
        sprite.CustomMaterial = mat;
    }
}
