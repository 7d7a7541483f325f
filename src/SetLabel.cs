/*
 * Fills each listed UILabel with the localized string for its textId when the component starts, in
 * the editor as well as in play mode. Entries without a label are skipped.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class SetLabel : MonoBehaviour
{

    [Serializable]
    public struct Label
    {
        public UILabel label;
        public int textId;
    }

    public Label[] labels;

    // Use this for initialization
    void Start()
    {
        SetText();
    }

    void SetText()
    {
        for (int i = 0; i < labels.Length; ++i)
        {
            Label l = labels[i];
            UILabel ul = l.label;
            if (ul != null)
            {
                ul.text = LanUtil.GetLanStr(l.textId);
            }
        }
    }
}
