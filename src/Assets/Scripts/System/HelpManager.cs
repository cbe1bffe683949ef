/*
 * Runs the help panel. Awake skins the panel, the page tabs and the close button from the shared
 * atlas, and registers PageMove with the UiTabButton on this object. The page images are built the
 * first time help opens, while the screen is faded out. They come from whitening a separate alpha
 * texture and cutting four page sprites and five labels from it. Opening and closing both fade out
 * to grey, switch the panel while hidden, then fade back in. The close button is enabled only
 * after the open fade ends and disabled before the close fade starts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプパネル管理
/// </summary>
public class HelpManager : MonoBehaviour
{
    /// <summary>
    /// Mask texture that becomes the help images on the first open. It is cleared afterwards, so
    /// MakeSprites must run only once, which the null check in OpenHelpStep1 ensures.
    /// </summary>
    [SerializeField]
    private Texture2D itsAlphaTexture = default;

    /// <summary>
    /// パネル閉じる用操作禁止・解除用
    /// (このクラスがボタンにアタッチされとるから必要なんや……)
    /// </summary>
    [SerializeField]
    private UiButtonSwitcher itsCloseButton = default;

    /// <summary>
    /// 背景パネルのインスタンス
    /// </summary>
    private GameObject itsPanel;

    private Image itsContent;

    /// <summary>
    /// 説明画像配列
    /// </summary>
    private Sprite[] itsHelpContents;

    /// <summary>
    /// 表示中のページ
    /// </summary>
    private int itsCurrentPage;

    private readonly float itsFadeTime = 0.25f;

    /// <summary>
    /// Grey colour that the screen fades to before the panel is shown or hidden.
    /// </summary>
    private readonly Color itsFadeColor = new Color( 0.4f, 0.4f, 0.4f, 1f);

    //------------------------------------
    // このスクリプトがアタッチされたら一度だけ実行される
    private void Awake()
    {
        Transform help_tr = transform.Find("HelpPanel");

        Sprite[] tab_sprites = GameSpriteProvider.GetTabFrame();
        Sprite plane_sprite = GameSpriteProvider.GetPlane();

        itsPanel = help_tr.gameObject;

        help_tr.GetComponent<Image>().sprite = plane_sprite;
        help_tr.Find("HelpBack").GetComponent<Image>().sprite = plane_sprite;

        help_tr.Find("PageLineL").GetComponent<Image>().sprite
             = tab_sprites[4];
        help_tr.Find("PageLineR").GetComponent<Image>().sprite
             = tab_sprites[4];

        // タブの表示決定はタブ切替を実装する前に設定
        UiSpriteUtil.SetupButtonS(help_tr.Find("PageButton1"),
             tab_sprites, 0);
        UiSpriteUtil.SetupButtonS(help_tr.Find("PageButton2"),
             tab_sprites, 0);
        UiSpriteUtil.SetupButtonS(help_tr.Find("PageButton3"),
             tab_sprites, 0);
        UiSpriteUtil.SetupButtonS(help_tr.Find("PageButton4"),
             tab_sprites, 0);

        UiSpriteUtil.SetupButtonS(help_tr.Find("CloseButton"),
            GameSpriteProvider.GetButton(), 32);

        itsContent = help_tr.Find("HelpContent")
            .GetComponent<Image>();

        // Registers PageMove as the callback of the UiTabButton on this same object.
        GetComponent<UiTabButton>().SetDelegate(PageMove);
    }

    //------------------------------------
    /// <summary>
    /// ページ移動
    /// </summary>
    /// <remarks>
    /// 表示説明板切替
    /// </remarks>
    /// <param name="thePage">移動先ページ</param>
    private void PageMove(int thePage)
    {
        itsCurrentPage = thePage;

        // Before the first open no page sprites exist, so the page is only remembered. MakeSprites
        // applies it later.
        if (itsHelpContents != null)
        {
            itsContent.sprite = itsHelpContents[thePage];
        }
    }

    //------------------------------------
    /// <summary>
    /// 説明板の生成
    /// </summary>
    /// <remarks>
    /// ラベル・説明スプライト
    /// </remarks>
    private void MakeSprites()
    {
        Texture2D base_texture;

        Vector2 pivot = new Vector2(0.5f, 0.5f);
        float main_image_ppu = 100f;
        SpriteMeshType main_image_mesh = SpriteMeshType.FullRect;

        itsHelpContents = new Sprite[4];

        base_texture = AlphaTextureUtil.MakeWhiteTexture(itsAlphaTexture);
        itsAlphaTexture = null; // 元テクスチャは生成後は参照を外す

        Rect crop_rect;

        for(int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                // Index j × 2 + i fills each row left to right. i=1, j=0 is page 1 at x 517, y
                // 649; i=0, j=1 is page 2 at x 5, y 269.
                int index = j * 2 + i;

                crop_rect = new Rect(5 + i * 512 , 649 - j * 380, 470, 370);
                itsHelpContents[index] = Sprite.Create(
                    texture: base_texture,
                    rect: crop_rect,
                    pivot: pivot,
                    pixelsPerUnit: main_image_ppu,
                    extrude: 0,
                    meshType: main_image_mesh);
            }
        }

        // 表示中ページの説明板を反映
        itsContent.sprite = itsHelpContents[itsCurrentPage];

        Transform help_tr = transform.Find("HelpPanel");
        
        // Labels come from the bottom strip of the same whitened texture. The title label is 508
        // pixels wide, and the four page labels are 120 wide, starting at x 4 and stepping 128
        // pixels.
        crop_rect = new Rect(514, 2, 508, 60);
        help_tr.Find("HelpLabel").GetComponent<Image>().sprite
            = Sprite.Create(
                texture: base_texture,
                rect: crop_rect,
                pivot: pivot,
                pixelsPerUnit: main_image_ppu,
                extrude: 0,
                meshType: main_image_mesh);

        crop_rect = new Rect(4, 2, 120, 60);
        help_tr.Find("PageLabel1").GetComponent<Image>().sprite
            = Sprite.Create(
                texture: base_texture,
                rect: crop_rect,
                pivot: pivot,
                pixelsPerUnit: main_image_ppu,
                extrude: 0,
                meshType: main_image_mesh);
        crop_rect = new Rect(132, 2, 120, 60);
        help_tr.Find("PageLabel2").GetComponent<Image>().sprite
            = Sprite.Create(
                texture: base_texture,
                rect: crop_rect,
                pivot: pivot,
                pixelsPerUnit: main_image_ppu,
                extrude: 0,
                meshType: main_image_mesh);
        crop_rect = new Rect(260, 2, 120, 60);
        help_tr.Find("PageLabel3").GetComponent<Image>().sprite
            = Sprite.Create(
                texture: base_texture,
                rect: crop_rect,
                pivot: pivot,
                pixelsPerUnit: main_image_ppu,
                extrude: 0,
                meshType: main_image_mesh);
        crop_rect = new Rect(388, 2, 120, 60);
        help_tr.Find("PageLabel4").GetComponent<Image>().sprite
            = Sprite.Create(
                texture: base_texture,
                rect: crop_rect,
                pivot: pivot,
                pixelsPerUnit: main_image_ppu,
                extrude: 0,
                meshType: main_image_mesh);
    }

    //------------------------------------
    public void OpenHelp()
    {
        // Fades to grey first; OpenHelpStep1 runs once the screen is covered.
        GlobalFader.FadeOut(itsFadeTime, itsFadeColor, OpenHelpStep1);
    }

    private void OpenHelpStep1()
    {
        // 初回の説明板表示
        // 少し時間がかかるため初期化時を避けて初回表示時に初期化する
        // (説明板がなければ説明板生成)
        if (itsHelpContents == null) {
            MakeSprites();
        }

        itsPanel.SetActive(true);
        // The close button is enabled only when this fade-in finishes, so it stays off during the
        // transition.
        GlobalFader.FadeIn(itsFadeTime, OpenHelpStep2);
    }

    private void OpenHelpStep2()
    {
        itsCloseButton.SetInteractable(true);
    }

    //------------------------------------
    // 閉じる
    public void CloseHelp()
    {
        // Disabled before the fade starts; only the next OpenHelpStep2 turns it back on.
        itsCloseButton.SetInteractable(false);
        GlobalFader.FadeOut(itsFadeTime,itsFadeColor, CloseHelpStep1);
    }

    private void CloseHelpStep1()
    {
        itsPanel.SetActive(false);
        // A null callback means nothing runs after the fade back in.
        GlobalFader.FadeIn(itsFadeTime, null);
    }
}
