/*
 * Cuts every UI and piece sprite out of one atlas texture in Awake and keeps them in static
 * fields, which other scripts read through the static getters. The getters hand out the same
 * arrays, not copies. Until this Awake has run they give null sprites, so GameUiSetup, HelpManager
 * and SettingManager must wake after it. Piece faces use 210 pixels per unit and everything else
 * uses 200. Sprites given a border are 9-sliced with 12 pixel edges. Rects use Unity texture
 * coordinates, whose origin is the bottom-left corner.
 */
using UnityEngine;

/// <summary>
/// スプライト生成
/// </summary>
/// <remarks>
/// アタッチされたスクリプトは一度だけ実行されマネージャー的な働きをする
/// 
/// Pixels Per Unit 200ppu(セル面は210ppu)
/// </remarks>
public class GameSpriteProvider : MonoBehaviour
{
    /// <summary>
    /// セル面(駒)
    /// (7, 401)-(833, 1017) : 210 * 4 * 3
    /// </summary>
    static Sprite[] itsCellSprites = new Sprite[12];

    /// <summary>
    /// ボタン枠(小) 各ボタン通常時・pressed時
    /// (450, 2)-(1022, 254) : 64 * 9 * 4
    /// </summary>
    static Sprite[] itsButtonSprites = new Sprite[36];

    /// <summary>
    /// パネル用タブボタン
    /// (34, 42)-(190, 70) : 32 * 5
    /// </summary>
    static Sprite[] itsTabFrameSprites = new Sprite[5];

    /// <summary>
    /// スライダー枠
    /// </summary>
    static Sprite[] itsSliderSprites = new Sprite[3];

    /// <summary>
    /// トグル枠
    /// </summary>
    static Sprite[] itsToggleSprites = new Sprite[2];

    /// <summary>
    /// 選択なし表示 (2, 106)-(254, 166) : 252 * 60
    /// </summary>
    static Sprite itsDeadendSprite;

    /// <summary>
    /// ボタン枠(大)以外設定パネル枠背景
    /// (2, 42)-(30, 70) : 28 * 28
    /// </summary>
    static Sprite itsUiFrameSprite;

    /// <summary>
    /// ウィンドウサイズ(ラベル)
    /// (2, 72)-(222, 100) : 220 * 28
    /// </summary>
    static Sprite itsWinSizeLabelSprite;

    /// <summary>
    /// 音量(ラベル)
    /// (226, 72)-(286, 100) : 60 * 28
    /// </summary>
    static Sprite itsAudioLabelSprite;

    /// <summary>
    /// 設定(ラベル)
    /// (258, 106)-(446, 134) : 188 * 28
    /// </summary>
    static Sprite itsSettingLabelSprite;

    /// <summary>
    /// ゲームサイズ(ラベル)
    /// (194, 2)-(414, 30) : 220 * 28
    /// </summary>
    static Sprite itsGameSizeLabelSprite;

    /// <summary>
    /// ゲームサイズ(目安)
    /// (194, 34)-(446, 62) : 252 * 28
    /// </summary>
    static Sprite itsGameSizeInfoSprite;

    /// <summary>
    /// 駒の種類(ラベル)
    /// (258, 138)-(446, 166) : 188 * 28
    /// </summary>
    static Sprite itsCellFaceLabelSprite;

    /// <summary>
    /// タイトル
    /// (2, 174)-(254, 254) : 252 * 80
    /// </summary>
    static Sprite itsTitleSprite;

    /// <summary>
    /// パネル内パネル背景
    /// (2, 2)-(30, 30) : 28 * 28
    /// </summary>
    static Sprite itsPlaneSprite;

    /// <summary>
    /// Atlas that every sprite here is cut from; all of them share this one texture.
    /// </summary>
    [SerializeField]
    private Texture2D itsBaseTexture = default;

    //------------------------------------
    private void Awake()
    {
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        // The border order is left, bottom, right, top, 12 pixels each. It is used only where a
        // border argument is passed, so corners keep their size when stretched.
        Vector4 sliceValue = new Vector4(12f, 12f, 12f, 12f);

        float cell_ppu = 210f;
        float button_ppu = 200f;
        // Extrude 0 with FullRect makes each sprite a plain quad covering its rect, not a tight
        // mesh around the opaque pixels.
        uint gen_extrude = 0;
        SpriteMeshType mesh_type = SpriteMeshType.FullRect;

        // Each piece face is 196 pixels square on a 210 pixel grid, leaving 14 pixels between
        // cells. The top row sits at y 821.
        Rect crop = new Rect(7, 821, 196, 196);

        int i, j;
        int index;

        for (i = 0; i < 4; i++)
        {
            crop.x = 7 + i * 210;

            for (j = 0; j < 3; j++)
            {
                crop.y = 821 - j * 210;
                // The index is column × 3 + row. Column i=2, row j=1 gives index 7, cut at x 427,
                // y 611. Each run of three entries is one column, read top to bottom.
                index = i * 3 + j;

                itsCellSprites[index] = Sprite.Create(
                    texture: itsBaseTexture,
                    rect: crop,
                    pivot: pivot,
                    pixelsPerUnit: cell_ppu,
                    extrude: gen_extrude,
                    meshType: mesh_type);
            }
        }

        // Button frames are 60 pixel squares on a 64 pixel grid: 9 columns of 4, with the top row
        // at y 194.
        crop.width = 60;
        crop.height = 60;

        for (i = 0; i < 9; i++)
        {
            crop.x = 450 + i * 64;

            for (j = 0; j < 4; j++)
            {
                crop.y = 194 - j * 64;

                // Index i × 4 + j groups four sprites per column, which is why callers pass
                // offsets in steps of 4, from 0 up to 32. Column 3, row 2 is index 14, cut at x
                // 642, y 66.
                itsButtonSprites[i * 4 + j] = Sprite.Create(
                    texture: itsBaseTexture,
                    rect: crop,
                    pivot: pivot,
                    pixelsPerUnit: button_ppu,
                    extrude: gen_extrude,
                    meshType: mesh_type);
            }
        }

        // Tab frames are 28 pixel squares in one row at y 42, 32 pixels apart, and all are
        // 9-sliced.
        crop.width = 28;
        crop.height = 28;
        crop.y = 42;

        for (i = 0; i < 5; i++)
        {
            crop.x = 34 + i * 32;

            itsTabFrameSprites[i] = Sprite.Create(
                texture: itsBaseTexture,
                rect: crop,
                pivot: pivot,
                pixelsPerUnit: button_ppu,
                extrude: gen_extrude,
                meshType: mesh_type,
                border: sliceValue);
        }

        itsSliderSprites[0] = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(34, 2, 36, 36),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type,
            border: sliceValue);
        // Entries 0 and 1 are the same sliced sprite object. Entry 2 is a separate 32 pixel
        // unsliced sprite.
        itsSliderSprites[1] = itsSliderSprites[0];
        itsSliderSprites[2] = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(76, 4, 32, 32),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        // Toggle entry 0 is a 32 pixel square and entry 1 a 16 pixel square; neither is sliced.
        itsToggleSprites[0] = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(116, 4, 32, 32),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);
        itsToggleSprites[1] = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(164, 12, 16, 16),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        // Sliced so that it can stretch to any panel size; SettingManager uses it for every
        // sub-panel frame.
        itsUiFrameSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(2, 42, 28, 28),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type,
            border: sliceValue);

        // The labels, the no-selection image and the title below are unsliced and keep their atlas
        // size at 200 pixels per unit. For example, the 252 by 80 title spans 1.26 by 0.4 units.
        itsDeadendSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(2, 106, 252, 60),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        itsWinSizeLabelSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(2, 72, 220, 28),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        itsAudioLabelSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(226, 72, 60, 28),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        itsSettingLabelSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(258, 106, 188, 28),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        itsGameSizeLabelSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(194, 2, 220, 28),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        itsGameSizeInfoSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(194, 34, 252, 28),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        itsCellFaceLabelSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(258, 138, 188, 28),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        itsTitleSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(2, 174, 252, 80),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type);

        // Sliced like the UI frame; it backs the settings panel and the help panel.
        itsPlaneSprite = Sprite.Create(
            texture: itsBaseTexture,
            rect: new Rect(2, 2, 28, 28),
            pivot: pivot,
            pixelsPerUnit: button_ppu,
            extrude: gen_extrude,
            meshType: mesh_type,
            border: sliceValue);
    }

    //------------------------------------

    /// <summary>
    /// セル面のスプライト配列を返す
    /// </summary>
    /// <returns>セル面のスプライト配列</returns>
    public static Sprite[] GetCell() => itsCellSprites;

    /// <summary>
    /// ボタン枠(小)のスプライト配列を返す
    /// </summary>
    /// <returns>ボタン枠(小)のスプライト配列</returns>
    public static Sprite[] GetButton() => itsButtonSprites;

    /// <summary>
    /// パネル用タブボタンのスプライト配列を返す
    /// </summary>
    /// <returns>パネル用タブボタンのスプライト配列</returns>
    public static Sprite[] GetTabFrame() => itsTabFrameSprites;

    /// <summary>
    /// スライダーのスプライト配列を返す
    /// </summary>
    /// <returns>スライダーのスプライト配列</returns>
    public static Sprite[] GetSlider() => itsSliderSprites;

    /// <summary>
    /// トグル枠のスプライト配列を返す
    /// </summary>
    /// <returns>トグル枠のスプライト配列</returns>
    public static Sprite[] GetToggle() => itsToggleSprites;

    /// <summary>
    /// 選択なし表示のスプライトを返す
    /// </summary>
    /// <returns>選択なし表示のスプライト</returns>
    public static Sprite GetDeadend() => itsDeadendSprite;

    /// <summary>
    /// ボタン枠(大)以外設定パネル枠背景のスプライトを返す
    /// </summary>
    /// <returns>ボタン枠(大)以外設定パネル枠背景のスプライト</returns>
    public static Sprite GetUiFrame() => itsUiFrameSprite;

    /// <summary>
    /// ウィンドウサイズラベルのスプライトを返す
    /// </summary>
    /// <returns>ウィンドウサイズラベルのスプライト</returns>
    public static Sprite GetWinSizeLabel() => itsWinSizeLabelSprite;

    /// <summary>
    /// 音量ラベルのスプライトを返す
    /// </summary>
    /// <returns>音量ラベルのスプライト</returns>
    public static Sprite GetAudioLabel() => itsAudioLabelSprite;

    /// <summary>
    /// 設定のスプライトを返す
    /// </summary>
    /// <returns>設定のスプライト</returns>
    public static Sprite GetSettingLabel() => itsSettingLabelSprite;

    /// <summary>
    /// ゲームサイズのスプライトを返す
    /// </summary>
    /// <returns>ゲームサイズのスプライト</returns>
    public static Sprite GetGameSizeLabel() => itsGameSizeLabelSprite;

    /// <summary>
    /// ゲームサイズのスプライト(目安)を返す
    /// </summary>
    /// <returns>ゲームサイズのスプライト(目安)</returns>
    public static Sprite GetGameSizeInfo() => itsGameSizeInfoSprite;

    /// <summary>
    /// 駒の種類のスプライトを返す
    /// </summary>
    /// <returns>駒の種類のスプライト</returns>
    public static Sprite GetCellFaceLabel() => itsCellFaceLabelSprite;

    /// <summary>
    /// タイトルのスプライトを返す
    /// </summary>
    /// <returns>タイトルのスプライト</returns>
    public static Sprite GetTitle() => itsTitleSprite;

    /// <summary>
    /// パネル内パネル背景のスプライトを返す
    /// </summary>
    /// <returns>パネル内パネル背景のスプライト</returns>
    public static Sprite GetPlane() => itsPlaneSprite;
}
