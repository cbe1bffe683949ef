/*
 * Manages a row of tab buttons in which only the selected tab's button is disabled. TabClick swaps
 * which button is disabled and reports the new index through the delegate. SetDelegate also
 * reports the current tab at once, so the listener is initialised when it registers.
 */
using UnityEngine;

///各タブのボタン。１と２をタブを、２を押した際はボタン１とタブ２を有効にする。
public class UiTabButton:MonoBehaviour
{
//インスペクター参照
  [SerializeField] private UiButtonSwitcher[] itsTabButton;
  [SerializeField] private int itsInitTab;
//状態保持
  private int itsCurrentTab;
  private int itsTabCount;
  private System.Action<int> itsSelectSignal;
  //Monobehaviour
  private void Awake()
  {
    itsTabCount=itsTabButton.Length;
    itsCurrentTab=itsInitTab;
  }
  private void Start()
  {
    for(int i=0;i<itsTabCount;i++)
    {
      itsTabButton[i].SetInteractable((i!=itsCurrentTab));
    }
  }
  //関数
  ///タブ番号を伝達する
  public void TabClick(int theTab)
  {
    if(theTab!=itsCurrentTab)
    {
      itsTabButton[itsCurrentTab].SetInteractable(true);
      itsTabButton[theTab].SetInteractable(false);
      itsCurrentTab=theTab;
      itsSelectSignal(itsCurrentTab);
    }
  }

  public void SetDelegate(System.Action<int> theSelectSignal)
  {
    itsSelectSignal=theSelectSignal;
    itsSelectSignal(itsCurrentTab);
  }
  
}
