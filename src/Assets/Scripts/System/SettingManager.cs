/*
 * Manages the settings panel and its three sub-panels (0 basic, 1 audio, 2 window size), which
 * share one background. Awake finds the named children, applies atlas sprites from
 * GameSpriteProvider, and wires the size and face toggle groups to SizeChanged and FaceChanged.
 * OpenSetting shows the panel and the chosen sub-panel, syncs that sub-panel's controls with the
 * current state and enables them. CloseSetting disables the same controls and hides both, using
 * itsSettingType to know which sub-panel is open. CloseSetting therefore expects a matching
 * earlier OpenSetting.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 設定パネル管理
/// </summary>
public class SettingManager : MonoBehaviour
{
    [SerializeField]
    private GameFieldController itsGameField = default;

    /// <summary>
    /// 閉じるボタン配列
    /// </summary>
    [SerializeField]
    private UiButtonSwitcher[] itsCloseButton = new UiButtonSwitcher[3];

    /// <summary>
    /// 背景パネルのインスタンス
    /// </summary>
    private GameObject itsPanel;

    /// <summary>
    /// サブパネル配列
    /// </summary>
    private GameObject[] itsSubPanel = new GameObject[3];

    /// <summary>
    /// 盤面サイズ切替
    /// </summary>
    private UiToggleGroup itsSizeToggles;

    /// <summary>
    /// セルフェイス切替
    /// </summary>
    private UiToggleGroup itsFaceToggles;

    private AudioVolumeSettingSd itsAudioVolumeSetting;

    private ScreenSizeSelectorTg itsWinSizeSelector;

    /// <summary>
    /// Three images showing the three cell sprites of one face type.
    /// </summary>
    private Image[] itsFaceSample = new Image[3];

    /// <summary>
    /// Filled on the first basic open; it is the provider's own cell array.
    /// </summary>
    private Sprite[] itsFaceSprite;

    /// <summary>
    /// Stays -1 while no sub-panel is open.
    /// </summary>
    private int itsSettingType = -1;

    private void Awake()
    {
        Sprite[] toggle_sprites = GameSpriteProvider.GetToggle();
        Sprite[] button_sprites = GameSpriteProvider.GetButton();
        Sprite ui_frame_sprite = GameSpriteProvider.GetUiFrame();

        Transform my_panel = transform.Find("SettingPanel");
        Transform my_other = my_panel.Find("OtherSetting");

        Transform my_game_size_group = my_other.Find("GameSizeGroup");
        Transform my_face_group = my_other.Find("GameFaceGroup");

        Transform my_audio = my_panel.Find("AudioSetting");
        Transform my_win_size = my_panel.Find("WinSizeSetting");

        itsPanel = my_panel.gameObject;

        itsSubPanel[0] = my_other.gameObject;
        itsSubPanel[1] = my_audio.gameObject;
        itsSubPanel[2] = my_win_size.gameObject;

        my_panel.GetComponent<Image>().sprite = GameSpriteProvider.GetPlane();

        my_other.GetComponent<Image>().sprite = ui_frame_sprite;
        my_other.Find("SettingLabel").GetComponent<Image>().sprite
            = GameSpriteProvider.GetSettingLabel();

        // 盤面サイズ

        my_game_size_group.GetComponent<Image>().sprite = ui_frame_sprite;

        my_game_size_group.Find("GameSizeLabel").GetComponent<Image>().sprite
            = GameSpriteProvider.GetGameSizeLabel();

        my_game_size_group.Find("GameSizeInfo").GetComponent<Image>().sprite
            = GameSpriteProvider.GetGameSizeInfo();

        // 駒の種類

        my_face_group.GetComponent<Image>().sprite = ui_frame_sprite;

        my_face_group.Find("GameFaceLabel").GetComponent<Image>().sprite
            = GameSpriteProvider.GetCellFaceLabel();

        itsFaceSample[0] = my_face_group.Find("FaceSample0").GetComponent<Image>();
        itsFaceSample[1] = my_face_group.Find("FaceSample1").GetComponent<Image>();
        itsFaceSample[2] = my_face_group.Find("FaceSample2").GetComponent<Image>();

        UiSpriteUtil.SetupButtonS(
            my_other.Find("CloseButtonO"),
            button_sprites,
            32);

        UiSpriteUtil.SetupButtonS(
            my_audio.Find("CloseButtonA"),
            button_sprites,
            32);

        my_audio.GetComponent<Image>().sprite = ui_frame_sprite;
        my_audio.Find("AudioLabel")
            .GetComponent<Image>().sprite = GameSpriteProvider.GetAudioLabel();

        UiSpriteUtil.SetupSliderT(
                my_audio.Find("AudioVolumeSlider"), GameSpriteProvider.GetSlider());

        UiSpriteUtil.SetupButtonS(
            my_win_size.Find("CloseButtonW"),
            button_sprites,
            32);

        my_win_size.GetComponent<Image>().sprite = ui_frame_sprite;
        my_win_size.Find("WinSizeLabel").GetComponent<Image>().sprite
            = GameSpriteProvider.GetWinSizeLabel();

        // Called with the whole settings panel, not a single sub-panel.
        UiSpriteUtil.SetupTogglesT(my_panel, toggle_sprites);

        // Both toggle groups are found under this object, not under SettingPanel.
        itsSizeToggles = transform.Find("SizeToggleGroup").GetComponent<UiToggleGroup>();
        itsSizeToggles.SetDelegate(SizeChanged);

        itsFaceToggles = transform.Find("FaceToggleGroup").GetComponent<UiToggleGroup>();
        itsFaceToggles.SetDelegate(FaceChanged);

        itsAudioVolumeSetting = GetComponent<AudioVolumeSettingSd>();
        itsWinSizeSelector = GetComponent<ScreenSizeSelectorTg>();
    }

    /// <summary>
    /// 各設定開く
    /// </summary>
    /// <remarks>
    /// ボタンからのメッセージを受け取る
    /// </remarks>
    /// <param name="theType">設定の種類(0:基本 1:音量 2:ウィンドウサイズ)</param>
    public void OpenSetting(int theType)
    {
        itsSettingType = theType;

        itsPanel.SetActive(true);

        // A type outside 0-2 throws here, before any control is set up.
        itsSubPanel[itsSettingType].SetActive(true);

        switch (itsSettingType)
        {
            case 0:
                int face_type = GameCellController.RefFaceType();

                if (itsFaceSprite == null) {
                    itsFaceSprite = GameSpriteProvider.GetCell();
                }

                SetFaceSample(face_type);

                // Shows the value last passed to SetNextLevel, which SizeChanged writes back.
                itsSizeToggles.SetToggle(itsGameField.RefNextLevel());
                itsSizeToggles.SetActive(true);
                itsFaceToggles.SetToggle(face_type);
                itsFaceToggles.SetActive(true);
                break;
            case 1:
                itsAudioVolumeSetting.SetOperationAvail(true);
                break;
            case 2:
                itsWinSizeSelector.SetOperationAvail(true);
                break;
        }

        // Only this sub-panel's close button is enabled; CloseSetting disables the same one.
        itsCloseButton[itsSettingType].SetInteractable(true);
    }

    /// <summary>
    /// 各設定閉じる
    /// </summary>
    /// <remarks>
    /// ボタンからのメッセージを受け取る
    /// </remarks>
    public void CloseSetting()
    {
        itsCloseButton[itsSettingType].SetInteractable(false);

        switch (itsSettingType)
        {
            case 0:
                itsSizeToggles.SetActive(false);
                itsFaceToggles.SetActive(false);
                break;
            case 1:
                itsAudioVolumeSetting.SetOperationAvail(false);
                break;
            case 2:
                itsWinSizeSelector.SetOperationAvail(false);
                break;
        }

        itsPanel.SetActive(false);

        itsSubPanel[itsSettingType].SetActive(false);
        // Resetting to -1 marks that nothing is open until the next OpenSetting.
        itsSettingType = -1;
    }

    //------------------------------------
    /// <summary>
    /// 盤面サイズ変更
    /// </summary>
    /// <param name="theValue">盤面サイズ(0から開始)</param>
    private void SizeChanged(int theValue)
    {
        // theValue starts at 0 and is passed to the game field as its next level.
        itsGameField.SetNextLevel(theValue);
    }
    //------------------------------------
    /// <summary>
    /// 駒の種類変更
    /// </summary>
    /// <remarks>
    /// 見本の表示も切り替える
    /// </remarks>
    /// <param name="theValue">値</param>
    private void FaceChanged(int theValue)
    {
        // The face type is stored first, then the three samples are redrawn for it.
        GameCellController.SetFaceType(theValue);
        SetFaceSample(theValue);
    }

    //------------------------------------
    private void SetFaceSample(int theType)
    {
        // Each face type owns three consecutive cell sprites, so type 2 uses indices 6, 7 and 8.
        // These match one column of GameSpriteProvider's 4-column grid, so valid types run from 0
        // to 3.
        int start = theType * 3;

        itsFaceSample[0].sprite = itsFaceSprite[start];
        itsFaceSample[1].sprite = itsFaceSprite[start + 1];
        itsFaceSample[2].sprite = itsFaceSprite[start + 2];
    }
}
