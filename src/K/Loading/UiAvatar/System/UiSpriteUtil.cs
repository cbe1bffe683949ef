/*
 * Static helpers that assign sprites to Unity UI controls by position in an array. Each method
 * expects a fixed sprite order and finds child images by fixed child names.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSpriteUtil
{
  
  ///スプライトを列挙順に配置する
  public static void SetupButtonS(Transform theButton,Sprite[] theSprites,int theOffset=0)
  {
    // Four consecutive sprites from theOffset are used: normal and selected, then highlighted,
    // pressed and disabled; with theOffset 4, indices 4 to 7 are read.
    theButton.GetComponent<Image>().sprite=theSprites[theOffset];
    SpriteState theState=new SpriteState();
    theState.selectedSprite=theSprites[theOffset];
    theState.highlightedSprite=theSprites[theOffset+1];
    theState.pressedSprite=theSprites[theOffset+2];
    theState.disabledSprite=theSprites[theOffset+3];
    theButton.GetComponent<Button>().spriteState=theState;
  }

  //スライダー
  public static void SetupSliderT(Transform theSlider,Sprite[] theSprites)
  {
    theSlider.Find("Background").GetComponent<Image>().sprite=theSprites[0];
    theSlider.Find("Fill Area").Find("Fill").GetComponent<Image>().sprite=theSprites[1];
    theSlider.Find("Handle Slide Area").Find("Handle").GetComponent<Image>().sprite=theSprites[2];
  }
  ///トグルグループ
  public static void SetupTogglesT(Transform theGroup,Sprite[] theSprites)
  {
    // Passing true includes inactive children, so hidden toggles in the group also get the
    // sprites.
    Toggle[] theToggles=theGroup.GetComponentsInChildren<Toggle>(true);
    foreach(Toggle theToggle in theToggles)
    {
      SetupToggleT(theToggle.transform,theSprites);
    }
  }
  ///トグル
  public static void SetupToggleT(Transform theToggle,Sprite[] theSprites)
  {
    Transform theBackground=theToggle.Find("Background");
    theBackground.GetComponent<Image>().sprite=theSprites[0];//チェックスプライト
    theBackground.Find("Checkmark").GetComponent<Image>().sprite=theSprites[1];//チェックマークスプライト
  }
}
