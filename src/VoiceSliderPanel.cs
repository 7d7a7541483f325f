/*
 * Shows a slider for voice progress: it resets to 0 when shown, and ShowVoiceChange sets its
 * value.
 */
using UnityEngine;

//声音进度条面板 Voice progress bar panel
public class VoiceSliderPanel : MonoBehaviour {
    public UISlider slider;
    public void Show()
    {
        slider.value = 0;
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void ShowVoiceChange(float value)
    {
        slider.value = value;
    }
}
