/*
 * Drives a row of window-size toggles from the screen state reported by ScreenManager. The array
 * holds fixed sizes parsed from their labels, then a full-screen entry, then a hidden entry that
 * appears to show an unlisted current size. A Start coroutine polls each frame and rebuilds toggle
 * states when ScreenManager's check count rises or full-screen changes. Click handlers only ask
 * ScreenManager to resize, and the poll later shows the result, while isOperationAvail gates every
 * user action.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ScreenSizeSelectorTg:MonoBehaviour
{
  [SerializeField] private Toggle[] itsWindowSizeToggle;
  [SerializeField] private Button itsFitWindowButton;
  [SerializeField] private int itsFitScale=1;
  [SerializeField] private bool isSelfAvail;
  private UiToggleSwitcher[] itsToggleSwitcher;
  private UiButtonSwitcher itsFitButtonSwitcher;
  /// <summary>
  /// True only for the entry matching the current screen; that entry is kept non-interactable so it
  /// cannot be chosen again.
  /// </summary>
  private bool[] itsToggleStatus;
  private int itsEntryCount;
  /// <summary>
  /// -1 until the first SetToggles, so no entry counts as current before then.
  /// </summary>
  private int itsCurrentEntry=-1;
  private Text itsUnknownText;
  private TextMeshProUGUI itsUnknownTextTMP;
  private Vector2Int[] itsWindowSizeTable;
  private bool isUnknownSize;
  private bool isOperationAvail;
  private bool isFullScreen;
  private void Awake()
  {
    // Labels such as "1280×720" or "1280x720" split into parts {"1280","720"}, giving (1280,720).
    // Only the first itsEntryCount-2 toggles are parsed; the last two are the full-screen and
    // unknown-size entries.
    char[] theSeparators = new char[] {'×','x'};
    itsEntryCount=itsWindowSizeToggle.Length;
    itsToggleSwitcher=new UiToggleSwitcher[itsEntryCount];
    itsToggleStatus=new bool[itsEntryCount];
    for(int i=0;i<itsEntryCount;i++)
    {
      itsToggleSwitcher[i]=itsWindowSizeToggle[i].GetComponent<UiToggleSwitcher>();
      itsToggleStatus[i]=false;
    }
    itsWindowSizeTable=new Vector2Int[itsEntryCount-2];
    for(int i=0;i<itsEntryCount-2;i++)
    {
      Transform theLabel=itsWindowSizeToggle[i].transform.Find("Label");
      Text theText=theLabel.GetComponent<Text>();
      string[] theParts;
      if(theText)
      {
        theParts=theText.text.Split(theSeparators);
      }
      else
      {
        theParts=theLabel.GetComponent<TextMeshProUGUI>().text.Split(theSeparators);
      }
      int x=int.Parse(theParts[0]);
      int y=int.Parse(theParts[1]);
      itsWindowSizeTable[i]=new Vector2Int(x,y);
    }
    // The unknown-size label may be a UI Text or a TextMeshPro text; whichever exists is written
    // later.
    Transform theUnknownLabel=itsWindowSizeToggle[itsEntryCount-1].transform.Find("Label");
    itsUnknownText=theUnknownLabel.GetComponent<Text>();
    if(!itsUnknownText)
    {
      itsUnknownTextTMP=theUnknownLabel.GetComponent<TextMeshProUGUI>();
    }
    itsWindowSizeToggle[itsEntryCount-1].gameObject.SetActive(false);
    // It starts hidden, on and locked; the loops in SetOperationAvail and SetToggles stop before
    // it, so it never becomes clickable.
    SetStatus(itsEntryCount-1,true);
    SetInteractable(itsEntryCount-1,false);
  }
  private System.Collections.IEnumerator Start()
  {
    itsFitButtonSwitcher=itsFitWindowButton?.GetComponent<UiButtonSwitcher>();
    // Starting at -1 forces a refresh on the first frame whenever the reported count is zero or
    // more.
    int theCheckCount=-1;
    SetOperationAvail(isSelfAvail);
    while(true)
    {
      int theCount=ScreenManager.RefCheckCount();
      if(theCheckCount<theCount)
      {
        SetToggles();
        theCheckCount=theCount;
      }
      else if(isFullScreen!=ScreenManager.RefFullScreen())
      {
        SetToggles();
      }
      yield return null;
    }
  }
  public void SetOperationAvail(bool theValue)
  {
    isOperationAvail=theValue;
    for(int i=0;i<itsEntryCount-1;i++)
    {
      SetInteractable(i,theValue && !itsToggleStatus[i]);
    }
    // The fit button is offered only for an unlisted size that ScreenManager reports as not
    // already fitted to itsFitScale.
    bool flag=theValue && isUnknownSize && !ScreenManager.GetFitState(itsFitScale);
    if(itsFitButtonSwitcher)
    {
      itsFitButtonSwitcher.SetInteractable(flag);
    }
    else if(itsFitWindowButton)
    {
      itsFitWindowButton.interactable=flag;
    }
  }
  private void SetToggles()
  {
    Vector2Int theWindowSize=ScreenManager.GetCurrentSize();
    isFullScreen=ScreenManager.RefFullScreen();
    int theEntry;
    if(isFullScreen)
    {
      // Full screen selects the second-to-last entry whatever the size; otherwise an exact table
      // match wins, falling back to the unknown entry.
      theEntry=itsEntryCount-2;
    }
    else
    {
      theEntry=itsEntryCount-1;
      for(int i=0;i<itsEntryCount-2;i++)
      {
        if(itsWindowSizeTable[i]==theWindowSize)
        {
          theEntry=i;
          break;
        }
      }
    }
    itsCurrentEntry=theEntry;
    for(int i=0;i<itsEntryCount-1;i++)
    {
      itsToggleStatus[i]=(i==itsCurrentEntry);
      SetStatus(i,itsToggleStatus[i]);
      SetInteractable(i,isOperationAvail && !itsToggleStatus[i]);
    }
    if(itsCurrentEntry==itsEntryCount-1)
    {
      if(!isUnknownSize)
      {
        isUnknownSize=true;
        itsWindowSizeToggle[itsEntryCount-1].gameObject.SetActive(true);
      }
      if(itsUnknownText)
      {
        // For a 1000 by 600 window the label reads "1000×600*".
        itsUnknownText.text=theWindowSize[0]+"×"+theWindowSize[1]+"*";
      }
      else
      {
        itsUnknownTextTMP.text=theWindowSize[0]+"×"+theWindowSize[1]+"*";
      }
      bool flag=!ScreenManager.GetFitState(itsFitScale);
      if(itsFitButtonSwitcher)
      {
        itsFitButtonSwitcher.SetInteractable(flag);
      }
      else if(itsFitWindowButton)
      {
        itsFitWindowButton.interactable=flag;
      }
    }
    else
    {
      if(isUnknownSize)
      {
        isUnknownSize=false;
        if(itsUnknownText)
        {
          itsUnknownText.text="";
        }
        else
        {
          itsUnknownTextTMP.text="";
        }
        itsWindowSizeToggle[itsEntryCount-1].gameObject.SetActive(false);
      }
      if(itsFitButtonSwitcher)
      {
        itsFitButtonSwitcher.SetInteractable(false);
      }
      else if(itsFitWindowButton)
      {
        itsFitWindowButton.interactable=false;
      }
    }
  }
  public void ResizeWindow(int theIndex)
  {
    if(isOperationAvail && itsWindowSizeToggle[theIndex].isOn && theIndex!=itsCurrentEntry)
    {
      // The clicked toggle is switched back off silently; a later SetToggles turns on whichever
      // entry matches the size actually applied.
      SetStatus(theIndex,false);
      // In the editor requests are only printed, so the screen is left unchanged.
      if(Application.isEditor)
      {
        print("Resize Window "+itsCurrentEntry+" to "+theIndex);
      }
      else if(theIndex<itsEntryCount-2)
      {
        ScreenManager.ResizeWindow(itsWindowSizeTable[theIndex]);
      }
      else if(theIndex==itsEntryCount-2)
      {
        ScreenManager.FullScreenWindow(itsFitScale);
      }
    }
  }
  public void FitWindow()
  {
    if(isOperationAvail)
    {
      if(Application.isEditor)
      {
        print("FitWindow");
      }
      else
      {
        ScreenManager.FitWindow(itsFitScale);
      }
    }
  }
  public void ResetWindow()
  {
    if(isOperationAvail)
    {
      if(Application.isEditor)
      {
        print("ResetWindow");
      }
      else
      {
        ScreenManager.ResetWindow();
      }
    }
  
  }
  private void SetInteractable(int theIndex,bool theValue)
  {
    if(itsToggleSwitcher[theIndex])
    {
      itsToggleSwitcher[theIndex].SetInteractable(theValue);
    }
    else
    {
      itsWindowSizeToggle[theIndex].interactable=theValue;
    }
  }
  private void SetStatus(int theIndex,bool theValue)
  {
    if(itsToggleSwitcher[theIndex])
    {
      itsToggleSwitcher[theIndex].SetIsOn(theValue);
    }
    else
    {
      itsWindowSizeToggle[theIndex].SetIsOnWithoutNotify(theValue);
    }
  }
}
