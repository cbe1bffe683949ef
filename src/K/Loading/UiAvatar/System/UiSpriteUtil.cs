using UnityEngine;
using UnityEngine.UI;

public class UiSpriteUtil
{
  
  ///スプライトを列挙順に配置する
  public static void SetupButtonS(Transform theButton,Sprite[] theSprites,int theOffset=0)
  {
    theButton.GetComponent<Image>().sprite=theSprites[theOffset];
    SpriteState ss=new SpriteState();
    ss.selectedSprite=theSprites[theOffset];
    ss.highlightedSprite=theSprites[theOffset+1];
    ss.pressedSprite=theSprites[theOffset+2];
    ss.disabledSprite=theSprites[theOffset+3];
    theButton.GetComponent<Button>().spriteState=ss;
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
    Toggle[] x=theGroup.GetComponentsInChildren<Toggle>(true);
    foreach(Toggle ix in x)
    {
      SetupToggleT(ix.transform,theSprites);
    }
  }
  ///トグル
  public static void SetupToggleT(Transform theToggle,Sprite[] theSprites)
  {
    Transform x=theToggle.Find("Background");
    x.GetComponent<Image>().sprite=theSprites[0];//チェックスプライト
    x.Find("Checkmark").GetComponent<Image>().sprite=theSprites[1];//チェックマークスプライト
  }
}
