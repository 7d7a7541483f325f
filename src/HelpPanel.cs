/*
 * Shows a text as a scrollable list of lines and opens its own panel; the close button closes it
 * again.
 */
using UnityEngine;
[RequireComponent(typeof(OpenClosePanel))]
public class HelpPanel : MonoBehaviour {
  public UITextList contentList;
  public UIButton closeBtn;

  private OpenClosePanel _selfOpenClosePanel;
  
  void Awake()
  {
    _selfOpenClosePanel = GetComponent<OpenClosePanel>();
    EventDelegate.Add(closeBtn.onClick, OnCloseClick);
  }

  void OnCloseClick()
  {
    _selfOpenClosePanel.ClosePanel();
  }
  
  public void SetContent(string text)
  {
    contentList.Clear();
    
    // Each newline-separated piece becomes its own list entry, empty lines included.
    string[] strList = text.Split(new char[]{'\n'});
    for (int i = 0; i < strList.Length; i++)
    {
      contentList.Add(strList[i]);
    }
    
    ShowHideScrollBar();
    _selfOpenClosePanel.OpenPanel();
  }

  private void ShowHideScrollBar()
  {
    UIScrollBar bar = contentList.scrollBar as UIScrollBar;
    // A bar size of exactly 1 means the whole text fits, so the bar is hidden.
    if (bar.barSize == 1)
    {
      bar.gameObject.SetActive(false);
    }else
    {
      bar.gameObject.SetActive(true);
    }
  }
}
