/*
 * Makes a set of UiToggleSwitcher toggles act as one choice: the selected toggle is on and locked,
 * and the others are off and clickable. While the group is inactive, every toggle is off and
 * locked, but the selected index is kept for reactivation. ToggleSelect reports the index through
 * the delegate, while SetToggle changes state silently.
 */
using System;
using UnityEngine;
///各トグルボタンを操作する。
public class UiToggleGroup : MonoBehaviour
{
  //インスペクター設定
  [SerializeField] private UiToggleSwitcher[] itsToggles;
  [SerializeField] private int itsInitToggle;

  //状態変数
  private int itsSize;
  private int itsCurrentToggle;
  /// <summary>
  /// Defaults to false, so after Awake all toggles are off and locked until SetActive(true) is
  /// called.
  /// </summary>
  private bool itsActiveFlag;
  //司令塔用
  private Action<int> itsToggleSignal;
  
  //Monobehaviour start前
  private void Awake() 
  {
    itsSize=itsToggles.Length;
    SetCurrentToggle(itsInitToggle);
  }

  //関数
  ///トグルを選択し、選択番号を通知する
  ///<param name="theIndex">選択されたトグルのタスクID</param>
  public void ToggleSelect(int theIndex)
  {
    if(theIndex!=itsCurrentToggle)
    {
      SetCurrentToggle(theIndex);
    }
    // The signal fires even when the same index is chosen again.
    itsToggleSignal(itsCurrentToggle);
  }
  ///通知せずにトグルを選択する
  ///<param name="theIndex">選択するトグルのタスクID</param>
  public void SetToggle(int theIndex)
  {
    if(theIndex!=itsCurrentToggle)
    {
      SetCurrentToggle(theIndex);
    }
  }

  ///現在のトグル状態を制御する。
  /// true == 選択中と未選択
  /// false == すべて未選択
  ///<param name="theIndex">選択するトグルのタスクID</param>
  private void SetCurrentToggle(int theIndex)
  {
    itsCurrentToggle=theIndex;
    for(int i=0;i<itsSize;i++)
    {
      if(itsActiveFlag)
      {
        if(i==itsCurrentToggle)
        {
          itsToggles[i].SetIsOn(true);
          itsToggles[i].SetInteractable(false);
        }
        else
        {
          itsToggles[i].SetIsOn(false);
          itsToggles[i].SetInteractable(true);
        }
      }
      else
      {
        itsToggles[i].SetIsOn(false);
        itsToggles[i].SetInteractable(false);
      }
    }
  }

  //トグル操作の有効化。true==操作可能 false==すべて無効
  public void SetActive(bool theValue)
  {
    itsActiveFlag=theValue;
    SetCurrentToggle(itsCurrentToggle);
  }
  public void SetDelegate(Action<int> theToggleSignal)
  {
    itsToggleSignal=theToggleSignal;
  }
}
