/*
 * Fills the help panel with the localized text chosen by textID when clicked, if that panel
 * exists.
 */
using UnityEngine;

public class ClickOpenHelpPanel : MonoBehaviour {

  public int textID;
  
  public void OnClick()
  {
    OpenClosePanel helpPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.HelpPanel); 
    if (helpPanel != null)
    {
      helpPanel.GetComponent<HelpPanel>().SetContent(LanUtil.GetLanStr(textID));
    }
    
  }
}
