/*
 * Runs once when the main screen object wakes. It finds named children under this transform and
 * gives the title and no-selection images their atlas sprites. It shows Application.version in the
 * version text and gives each button a group of four button sprites by offset. It then destroys
 * only this component, leaving the configured objects in place. GameSpriteProvider must already
 * have woken, or null sprites are assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// ボタンスプライト更新(本体メイン・メイン設定)
/// </summary>
/// <remarks>アタッチされたスクリプトは一度だけ実行される</remarks>
public class GameUiSetup : MonoBehaviour
{
    //------------------------------------
    private void Awake()
    {
        Transform my_tr = transform;
        Sprite[] button_sprites = GameSpriteProvider.GetButton();

        my_tr.Find("GameTitle").GetComponent<Image>().sprite
            = GameSpriteProvider.GetTitle();

        my_tr.Find("VersionText").GetComponent<TextMeshProUGUI>().text
            = Application.version;

        my_tr.Find("DeadendDisplay").GetComponent<Image>().sprite
            = GameSpriteProvider.GetDeadend();

        UiSpriteUtil.SetupButtonS(my_tr.Find("QuitButton"),
            button_sprites, 0);
        UiSpriteUtil.SetupButtonS(my_tr.Find("HelpButton"),
            button_sprites, 4);
        UiSpriteUtil.SetupButtonS(my_tr.Find("StartButton"),
            button_sprites, 8);

        UiSpriteUtil.SetupButtonS(my_tr.Find("UndoButton"),
            button_sprites, 12);
        UiSpriteUtil.SetupButtonS(my_tr.Find("UndoAllButton"),
            button_sprites, 16);
        // The redo buttons reuse the undo offsets 12 and 16, so they get the same frames as undo.
        UiSpriteUtil.SetupButtonS(my_tr.Find("RedoButton"),
            button_sprites, 12);
        UiSpriteUtil.SetupButtonS(my_tr.Find("RedoAllButton"),
            button_sprites, 16);

        UiSpriteUtil.SetupButtonS(my_tr.Find("SettingButton"),
            button_sprites, 20);
        UiSpriteUtil.SetupButtonS(my_tr.Find("AudioButton"),
            button_sprites, 24);
        UiSpriteUtil.SetupButtonS(my_tr.Find("WinSizeButton"),
            button_sprites, 28);

        // Removes just this script; the setup does not run again while the object lives.
        Destroy(this);
    }
}
