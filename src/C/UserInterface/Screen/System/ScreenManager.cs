/*
 * Keeps windowed and full-screen sizes at the aspect ratio of the size the window had when this
 * class was first used. RefCheckCount turns polling into a change counter, so a caller can compare
 * the count with the one it last saw.
 */
using UnityEngine;
///ウィンドウサイズの管理。最初に見たサイズを基本サイズとし、その縦横比をゲームの形とする。
public static class ScreenManager
{
  private static readonly Vector2Int itsBaseSize=GetCurrentSize();
  private static Vector2Int itsCheckSize=itsBaseSize;
  private static bool isCheckFullScreen=Screen.fullScreen;
  private static int itsCheckCount;
  ///ウィンドウの変化を数える
  public static int RefCheckCount()
  {
    // Changes are only seen when this is polled, so several resizes between two calls count as
    // one.
    if(itsCheckSize!=GetCurrentSize() || isCheckFullScreen!=Screen.fullScreen)
    {
      itsCheckSize=GetCurrentSize();
      isCheckFullScreen=Screen.fullScreen;
      itsCheckCount++;
    }
    return itsCheckCount;
  }
  public static bool RefFullScreen()
  {
    return Screen.fullScreen;
  }
  public static Vector2Int GetCurrentSize()
  {
    return new Vector2Int(Screen.width,Screen.height);
  }
  public static bool GetFitState(int theScale)
  {
    return !Screen.fullScreen && GetCurrentSize()==GetFitSize(Screen.height,theScale);
  }
  public static void ResizeWindow(Vector2Int theSize)
  {
    Screen.SetResolution(theSize.x,theSize.y,false);
  }
  public static void ResetWindow()
  {
    ResizeWindow(itsBaseSize);
  }
  public static void FitWindow(int theScale)
  {
    ResizeWindow(GetFitSize(Screen.height,theScale));
  }
  public static void FullScreenWindow(int theScale)
  {
    // Full screen fits the monitor's height, not the current window's height.
    Vector2Int theSize=GetFitSize(Screen.currentResolution.height,theScale);
    Screen.SetResolution(theSize.x,theSize.y,true);
  }
  ///高さに合わせてゲームの形の幅を求める(幅はtheScaleの倍数)
  private static Vector2Int GetFitSize(int theHeight,int theScale)
  {
    // With a 1024x768 base, height 1080 and scale 16: 1080*1024/768 = 1440, /16 = 90, rounded 90,
    // times 16 = 1440, so the size is 1440x1080.
    int x=Mathf.RoundToInt((float)theHeight*itsBaseSize.x/itsBaseSize.y/theScale)*theScale;
    return new Vector2Int(x,theHeight);
  }
}
