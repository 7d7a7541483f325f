using UnityEngine;

/// <summary>
/// A label that may carry emoji codes in its text; InitLabel sets the text it shows.
/// </summary>
public class UILabelEmoji : MonoBehaviour
{
    public UILabel label;

    public void InitLabel(string text)
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        label.text = text;
    }
}
