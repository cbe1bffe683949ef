/*
 * Keeps a Button's interactable state and a sibling MouseClickReceiver's target type in step: the
 * receiver gets itsOnCursor while the button is interactable and itsOffCursor otherwise. Setup
 * caches both components, and each entry point calls it lazily, so SetInteractable works even
 * before Awake.
 */
using UnityEngine;
using UnityEngine.UI;
///ボタン状態の管理
public class UiButtonSwitcher:MonoBehaviour
{
  private Button itsButton;
  [SerializeField] private int itsOnCursor;
  [SerializeField] private int itsOffCursor;
  private MouseClickReceiver itsMouseClickReceiver;
//関数

  private void Awake()
  {
    if(itsButton==null)
    {
      Setup();
      if(itsMouseClickReceiver!=null)
      {
        itsMouseClickReceiver.SetTargetType(itsButton.interactable?itsOnCursor:itsOffCursor);
      }
    }
  }
  ///ボタンの決定許可を制御
  ///<param name="theValue">true == 選択可能</param>
  public void SetInteractable(bool theValue)
  {
    if(itsButton==null)
    {
      Setup();
    }
    itsButton.interactable=theValue;
    if(itsMouseClickReceiver!=null)
    {
      itsMouseClickReceiver.SetTargetType(theValue?itsOnCursor:itsOffCursor);
    }
  }
  public void Setup()
  {
    itsButton=GetComponent<Button>();
    itsMouseClickReceiver=GetComponent<MouseClickReceiver>();
  }
}
