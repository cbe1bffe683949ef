/*
 * Does what UiButtonSwitcher does, but for a Toggle. Changing interactability also sets the
 * MouseClickReceiver target type to itsOnCursor or itsOffCursor. The on state is set without
 * firing the toggle's events. Setup fetches the components lazily, so callers can use this before
 * Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;
///トグルボタン状態の管理。
public class UiToggleSwitcher:MonoBehaviour
{
  private Toggle itsToggle;
  [SerializeField] private int itsOnCursor;
  [SerializeField] private int itsOffCursor;
  private MouseClickReceiver itsMouseClickReceiver;
//関数
  private void Awake()
  {
    if(itsToggle==null)
    {
      Setup();
      if(itsMouseClickReceiver!=null)
      {
        itsMouseClickReceiver.SetTargetType(itsToggle.interactable?itsOnCursor:itsOffCursor);
      }
    }
  }
  ///true == 操作可能、false==操作不能。
  ///<param name="theValue">interactableは操作可能な値。</param>
  public void SetInteractable(bool theValue)
  {
    if(itsToggle==null)
    {
      Setup();
    }
    itsToggle.interactable=theValue;
    if(itsMouseClickReceiver!=null)
    {
      itsMouseClickReceiver.SetTargetType(theValue?itsOnCursor:itsOffCursor);
    }
  }
  ///true == 決定済み、false == 未決定
  ///<param name="theValue">決定グループかの判定。</param>
  public void SetIsOn(bool theValue)
  {
    if(itsToggle==null)
    {
      Setup();
    }
    // SetIsOnWithoutNotify keeps onValueChanged handlers from running, so setting the state from
    // code does not trigger click logic.
    itsToggle.SetIsOnWithoutNotify(theValue);
  }
  public bool RefIsOn()
  {
    return itsToggle.isOn;
  }
  public void Setup()
  {
    itsToggle=GetComponent<Toggle>();
    itsMouseClickReceiver=transform.GetComponent<MouseClickReceiver>();
    // The receiver may sit on the toggle itself or on its child named Background; the child is
    // searched only when the toggle has none.
    if(!itsMouseClickReceiver)
    {
      itsMouseClickReceiver=transform.Find("Background").GetComponent<MouseClickReceiver>();
    }
  }
}
