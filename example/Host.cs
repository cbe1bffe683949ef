// Stand-in for Unity's host and scene file: builds the objects the scene would hold (blank art and clips), starts them, runs frames, delivers pointer input and prints the screen as text.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
  /// <summary>
  /// Do returns this text, with no frames run, for any line it cannot read, including an empty one.
  /// </summary>
  public const string Usage = "input, one a line: click NAME, enter NAME, exit NAME, wheel N, slide VALUE, resize W H";
  /// <summary>
  /// Kept so that Open can tell what lies over an object and Show can read the board, the canvas
  /// buttons and the two panels.
  /// </summary>
  readonly GameObject itsGameField, itsCanvas, itsClickGuard, itsHelpPanel, itsSettingPanel;
  readonly Image itsFader, itsDeadend;
  readonly AudioSource itsGameAudio, itsTestAudio;
  readonly Slider itsSlider;
  /// <summary>
  /// The object the pointer rests on, or null; itsEntered is true while an enter has been sent to
  /// it and no exit since.
  /// </summary>
  GameObject itsPointer;
  /// <summary>
  /// itsBlinked and itsTestPlayed are cleared at the start of Run and collect, frame by frame,
  /// whether the dead-end sign was shown or the test sound played, for Show to report.
  /// </summary>
  bool itsEntered, itsBlinked, itsTestPlayed;

  public bool Quit => Application.quitRequested;

  // prefsFile null keeps the prefs in memory
  public Host(string prefsFile, int seed)
  {
    Engine.Clear();
    // With a null file nothing is loaded, so the prefs are whatever memory already holds; the
    // tests set them with PlayerPrefs.SetInt just before building a Host.
    if (prefsFile != null) PlayerPrefs.Load(prefsFile);
    // Seeds UnityEngine.Random before any component exists, so every draw made while the scene is
    // built and started comes after it.
    UnityEngine.Random.InitState(seed);
    // The window starts at 1024×768, not full screen.
    Screen.SetResolution(1024, 768, false);
    // Make leaves each root inactive, so all of them are wired first and then activated together
    // near the end of the constructor.
    GameObject master = Make("GameMaster", null), field = itsGameField = Make("GameField", null), canvas = itsCanvas = Make("Canvas", null),
      guard = itsClickGuard = Make("ClickGuard", null), help = Make("Help", null), setting = Make("Setting", null), fader = Make("Fader", null);

    Add<GameSpriteProvider>(master, ("itsBaseTexture", new Texture2D(1024, 1024)));
    GameMasterController gameMaster = Add<GameMasterController>(master);
    // Seven cursor textures named 0 to 6, so the cursor name that Show prints is the index of the
    // texture in use.
    Add<MouseClickDispatcher>(master, ("itsCursorTexture", Enumerable.Range(0, 7).Select(i => new Texture2D(32, 32) { name = i.ToString() }).ToArray()));
    itsGameAudio = Add<AudioSource>(master);
    AudioClipPlayer player = Add<AudioClipPlayer>(master);
    // Each clip is named after its role in lower case, which is the word Show lists under sounds,
    // e.g. Deadend gives deadend.
    foreach (string n in new[] { "Start", "Cell", "Clear", "Deadend", "Undo", "Redo" })
    {
      Set(player, "its" + n + "Clip", new AudioClip { name = n.ToLower() });
      Set(player, "its" + n + "Volume", 1f);
    }

    GameFieldController gameField = Add<GameFieldController>(field);
    Add<MouseWheelInput>(field);
    // One cell and one border are given here; Cell and the tests look up objects named GameCell_xy
    // and CellBorder_xy followed by a or b.
    GameObject cell = Make("GameCell", Make("GameCells", field));
    Add<SpriteRenderer>(cell);
    Add<GameCellController>(cell);
    GameObject border = Make("CellBorder", Make("CellBorders", field));
    Add<PolygonCollider2D>(border);
    Add<MouseClickReceiver>(border);
    Add<CellBorderController>(border);

    HelpManager helpManager = Add<HelpManager>(help, ("itsAlphaTexture", new Texture2D(1024, 1024)));
    UiTabButton tabs = Add<UiTabButton>(help);
    SettingManager settingManager = Add<SettingManager>(setting, ("itsGameField", gameField));
    // When the prefs hold no volume the slider starts at position 800, as the audio test reads on
    // the screen.
    Add<AudioVolumeManager>(setting, ("itsPrefsKey", "UserPrefs_AudioVolume"), ("itsDefaultPosition", 800));
    itsTestAudio = Add<AudioSource>(setting);
    // Run watches this source, so Show can say whether the test sound played and whether it still
    // plays.
    itsTestAudio.clip = new AudioClip { name = "test" };
    Add<LoopAudio>(setting);
    AudioVolumeSettingSd volume = Add<AudioVolumeSettingSd>(setting);
    ScreenSizeSelectorTg sizeSelector = Add<ScreenSizeSelectorTg>(setting, ("itsFitScale", 1));

    Add<GameUiSetup>(canvas);
    Img("GameTitle", canvas);
    Add<TextMeshProUGUI>(Make("VersionText", canvas));
    // Starts hidden; Run notes every frame in which it is enabled, since it may show for a moment
    // only.
    itsDeadend = Img("DeadendDisplay", canvas);
    itsDeadend.enabled = false;
    Set(gameField, "itsDeadendAction", Add<DeadendAction>(itsDeadend.gameObject));
    Set(gameMaster, "itsGameField", gameField);
    // Btn makes each button not interactable at first, so Open refuses clicks on it until the
    // game's scripts enable it.
    Set(gameMaster, "itsQuitButton", Btn("QuitButton", canvas, gameMaster.CommandQuit));
    Set(gameMaster, "itsHelpButton", Btn("HelpButton", canvas, helpManager.OpenHelp));
    Set(gameField, "itsStartButton", Btn("StartButton", canvas, gameField.CommandStart));
    Set(gameField, "itsUndoButton", Btn("UndoButton", canvas, gameField.CommandUndo));
    Set(gameField, "itsUndoAllButton", Btn("UndoAllButton", canvas, gameField.CommandUndoAll));
    Set(gameField, "itsRedoButton", Btn("RedoButton", canvas, gameField.CommandRedo));
    Set(gameField, "itsRedoAllButton", Btn("RedoAllButton", canvas, gameField.CommandRedoAll));
    // The number passed to OpenSetting picks the page: the tests show 0 bringing up the size and
    // face toggles, 1 the audio slider and 2 the window sizes.
    Set(gameMaster, "itsSettingButton", Btn("SettingButton", canvas, () => settingManager.OpenSetting(0)));
    Set(gameMaster, "itsAudioButton", Btn("AudioButton", canvas, () => settingManager.OpenSetting(1)));
    Set(gameMaster, "itsWinSizeButton", Btn("WinSizeButton", canvas, () => settingManager.OpenSetting(2)));

    // While the guard is active, Open lets no pointer event reach anything under GameField or
    // Canvas.
    Add<Image>(guard);
    Set(gameField, "itsClickGuard", guard);

    itsHelpPanel = Panel("HelpPanel", help);
    foreach (string n in "HelpBack PageLineL PageLineR HelpContent HelpLabel PageLabel1 PageLabel2 PageLabel3 PageLabel4".Split(' ')) Img(n, itsHelpPanel);
    // Select hands each lambda its own i, so PageButton3 calls TabClick(2).
    Set(tabs, "itsTabButton", Enumerable.Range(0, 4).Select(i => Btn("PageButton" + (i + 1), itsHelpPanel, () => tabs.TabClick(i))).ToArray());
    Set(helpManager, "itsCloseButton", Btn("CloseButton", itsHelpPanel, helpManager.CloseHelp));

    // The two groups hang under the Setting root, outside SettingPanel, so they stay active while
    // the panel is closed.
    UiToggleGroup sizeGroup = Add<UiToggleGroup>(Make("SizeToggleGroup", setting));
    UiToggleGroup faceGroup = Add<UiToggleGroup>(Make("FaceToggleGroup", setting));
    itsSettingPanel = Panel("SettingPanel", setting);
    GameObject other = Panel("OtherSetting", itsSettingPanel), audio = Panel("AudioSetting", itsSettingPanel), win = Panel("WinSizeSetting", itsSettingPanel);
    Img("SettingLabel", other);
    GameObject sizeBox = Img("GameSizeGroup", other).gameObject, faceBox = Img("GameFaceGroup", other).gameObject;
    Img("GameSizeLabel", sizeBox);
    Img("GameSizeInfo", sizeBox);
    // Three size toggles here and four face toggles below, each telling its group its own index
    // when its value changes.
    Set(sizeGroup, "itsToggles", Enumerable.Range(0, 3).Select(i => Tgl("SizeToggle" + i, sizeBox, "", () => sizeGroup.ToggleSelect(i))).ToArray());
    Img("GameFaceLabel", faceBox);
    for (int i = 0; i < 3; i++) Img("FaceSample" + i, faceBox);
    Set(faceGroup, "itsToggles", Enumerable.Range(0, 4).Select(i => Tgl("FaceToggle" + i, faceBox, "", () => faceGroup.ToggleSelect(i))).ToArray());
    Img("AudioLabel", audio);
    Set(volume, "itsAudioVolumeDisplayTMP", Add<TextMeshProUGUI>(Make("AudioVolumeText", audio)));
    GameObject slider = Make("AudioVolumeSlider", audio);
    itsSlider = Add<Slider>(slider);
    // Positions run from 0 to 1000; the listener then hands each new value to the volume setting.
    itsSlider.maxValue = 1000f;
    itsSlider.onValueChanged.AddListener(volume.ChangeAudioVolume);
    Set(volume, "itsAudioVolumeSlider", itsSlider);
    Img("Background", slider);
    Img("Fill", Make("Fill Area", slider));
    Img("Handle", Make("Handle Slide Area", slider));
    Img("WinSizeLabel", win);
    // One close button on each of the three pages, all calling CloseSetting.
    Set(settingManager, "itsCloseButton", new[] { Btn("CloseButtonO", other, settingManager.CloseSetting), Btn("CloseButtonA", audio, settingManager.CloseSetting), Btn("CloseButtonW", win, settingManager.CloseSetting) });
    Set(sizeSelector, "itsFitWindowButton", Btn("FitButton", win, sizeSelector.FitWindow).GetComponent<Button>());
    // nothing in the scripts enables Reset, and ResetWindow checks itself that the setting is open: its Button is interactable from the first
    Btn("ResetButton", win, sizeSelector.ResetWindow).GetComponent<Button>().interactable = true;
    // The fifth toggle's label starts empty; after a resize to a size not listed, the tests expect
    // it to read that size with a star.
    string[] sizes = { "800×600", "1024×768", "1280×960", "Full Screen", "" };
    Set(sizeSelector, "itsWindowSizeToggle", Enumerable.Range(0, 5).Select(i => Tgl("WinSizeToggle" + i, win, sizes[i], () => sizeSelector.ResizeWindow(i)).GetComponent<Toggle>()).ToArray());

    // While this Image is enabled, Open lets nothing be reached.
    itsFader = Add<Image>(fader);
    itsFader.color = Color.black;
    Add<FaderSpriteSetup>(fader);
    Add<GlobalFader>(fader);

    // Activating the roots in this order starts the scene; Run then plays the opening frames, e.g.
    // the start sound that the first screen lists.
    foreach (GameObject root in new[] { master, field, canvas, help, setting, fader }) root.SetActive(true);
    Run();
  }

  /// <summary>
  /// A root is made inactive so it is not running before it is wired; a child keeps its own active
  /// flag and follows its parent's.
  /// </summary>
  static GameObject Make(string name, GameObject parent)
  {
    GameObject g = new GameObject(name);
    if (parent == null) g.SetActive(false);
    else g.transform.SetParent(parent.transform);
    return g;
  }

  /// <summary>
  /// Writes a field by name through reflection, public or not; GetField returns null for a name the
  /// type lacks, and SetValue on that null throws NullReferenceException.
  /// </summary>
  static void Set(object component, string field, object value) =>
    component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);

  /// <summary>
  /// Adds the component, then writes the named fields in the order given.
  /// </summary>
  static T Add<T>(GameObject g, params (string, object)[] fields) where T : Component, new()
  {
    T c = g.AddComponent<T>();
    foreach ((string n, object v) in fields) Set(c, n, v);
    return c;
  }

  static Image Img(string name, GameObject parent) => Add<Image>(Make(name, parent));

  /// <summary>
  /// A panel is an Image whose object starts inactive, closed until a command activates it.
  /// </summary>
  static GameObject Panel(string name, GameObject parent)
  {
    GameObject g = Img(name, parent).gameObject;
    g.SetActive(false);
    return g;
  }

  /// <summary>
  /// Every button is an Image with a Button, a UiButtonSwitcher given cursor 1 and a
  /// MouseClickReceiver; the Button starts not interactable.
  /// </summary>
  static UiButtonSwitcher Btn(string name, GameObject parent, UnityAction click)
  {
    GameObject g = Img(name, parent).gameObject;
    Add<Button>(g, ("interactable", false)).onClick.AddListener(click);
    UiButtonSwitcher s = Add<UiButtonSwitcher>(g, ("itsOnCursor", 1));
    Add<MouseClickReceiver>(g);
    return s;
  }

  /// <summary>
  /// The listener drops the new bool, so change runs whether the toggle turns on or off; Show reads
  /// the text of the child named Label.
  /// </summary>
  static UiToggleSwitcher Tgl(string name, GameObject parent, string label, UnityAction change)
  {
    GameObject g = Make(name, parent);
    Add<Toggle>(g).onValueChanged.AddListener(_ => change());
    UiToggleSwitcher s = Add<UiToggleSwitcher>(g, ("itsOnCursor", 1));
    Add<MouseClickReceiver>(g);
    Img("Checkmark", Img("Background", g).gameObject);
    Add<TextMeshProUGUI>(Make("Label", g), ("text", label));
    return s;
  }

  // two seconds of frames, noting what shows only for a moment
  void Run()
  {
    itsBlinked = itsTestPlayed = false;
    // At most 100 frames, stopping at once when a quit is asked; the flags are OR-ed each frame,
    // so a sign shown for a single frame still counts.
    for (int i = 0; i < 100 && !Quit; i++)
    {
      Frame();
      itsBlinked |= itsDeadend.enabled;
      itsTestPlayed |= itsTestAudio.isPlaying;
    }
  }

  /// <summary>
  /// Searches only active objects, depth first from each root in order, and returns the first whose
  /// name matches, or null; objects inside a closed panel are not found.
  /// </summary>
  public GameObject Find(string name) =>
    Engine.Roots.SelectMany(r => r.transform.GetComponentsInChildren<Transform>(false)).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

  // one input line, then two seconds of frames; gives the screen
  public string Do(string line)
  {
    // Repeated spaces are dropped, so an empty or blank line leaves what empty and falls through
    // to Usage.
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string what = w.Length > 0 ? w[0] : "";
    if (what is "click" or "enter" or "exit" && w.Length == 2)
    {
      GameObject g = Find(w[1]);
      if (g == null) return "no active object " + w[1] + "\n";
      // exit moves the pointer off only when g is the object it rests on; otherwise the line
      // changes nothing before Run.
      if (what == "click") Click(g);
      else if (what == "enter") MoveTo(g);
      else if (g == itsPointer) MoveTo(null);
    }
    else if (what == "wheel" && w.Length == 2 && float.TryParse(w[1], out float n))
    {
      // The wheel delta holds for one frame only and is then cleared, so wheel -1 is a single
      // step.
      Input.mouseScrollDelta = new Vector2(0f, n);
      Frame();
      Input.mouseScrollDelta = default;
    }
    else if (what == "slide" && w.Length == 2 && float.TryParse(w[1], out float v))
    {
      // The pointer is moved onto the slider first; the value is set only if Open lets the slider
      // be reached.
      MoveTo(itsSlider.gameObject);
      if (Open(itsSlider.gameObject))
      {
        // The left button is held while the value changes and through one frame, as during a drag,
        // and released after.
        Input.heldButtons[0] = true;
        itsSlider.value = v;
        Frame();
        Input.heldButtons[0] = false;
      }
    }
    else if (what == "resize" && w.Length == 3 && int.TryParse(w[1], out int x) && int.TryParse(w[2], out int y) && x > 0 && y > 0)
    {
      // Only positive sizes get here; any other resize line gets Usage.
      Screen.SetResolution(x, y, false);
    }
    else
    {
      return Usage + "\n";
    }
    // Each accepted line is followed by the same run of frames as the opening, then the screen is
    // built.
    Run();
    return Show();
  }

  // whether the pointer reaches g: the fader, an open panel or the click guard may lie over it
  bool Open(GameObject g)
  {
    bool Under(GameObject p)
    {
      // Under is true when p is g itself or one of its ancestors.
      for (Transform t = g.transform; t != null; t = t.parent) if (t.gameObject == p) return true;
      return false;
    }
    // Inactive objects are out of reach, and so is everything while the fader is on.
    if (!g.activeInHierarchy || itsFader.enabled) return false;
    // An open help or setting panel covers everything outside it, e.g. with HelpPanel open
    // HelpButton is covered but PageButton3 is not.
    if (new[] { itsHelpPanel, itsSettingPanel }.Any(p => p.activeInHierarchy && !Under(p))) return false;
    // The guard covers the board and the canvas buttons but not the panels, which sit under Help
    // and Setting.
    if (itsClickGuard.activeSelf && (Under(itsGameField) || Under(itsCanvas))) return false;
    // Last, a Selectable that is not interactable or a PolygonCollider2D that is disabled refuses
    // the pointer.
    return !(g.GetComponent<Selectable>() is Selectable s && !s.interactable) && !(g.GetComponent<PolygonCollider2D>() is PolygonCollider2D c && !c.enabled);
  }

  /// <summary>
  /// ExecuteHierarchy delivers the event to the first object from g upward with a handler of type
  /// T, each call with a fresh PointerEventData.
  /// </summary>
  static void Send<T>(GameObject g, Action<T, PointerEventData> call) where T : IEventSystemHandler =>
    ExecuteEvents.ExecuteHierarchy(g, new PointerEventData(), call);

  // the pointer leaves the object that it was on and enters g, where nothing lies over g
  void MoveTo(GameObject g)
  {
    // Exit goes to the old object only if it was entered and is still active; Hover enters the new
    // one once nothing covers it.
    if (g != itsPointer)
    {
      if (itsEntered && itsPointer.activeInHierarchy) Send<IPointerExitHandler>(itsPointer, (h, d) => h.OnPointerExit(d));
      itsPointer = g;
      itsEntered = false;
    }
    Hover();
  }

  // the pointer leaves the object that it rests on when something comes over it, and enters it again when that is gone
  void Hover()
  {
    // Nothing happens while the flag already matches Open; otherwise exactly one enter or exit is
    // sent and the flag flips.
    if (itsPointer == null || itsEntered == Open(itsPointer)) return;
    itsEntered = !itsEntered;
    if (itsEntered) Send<IPointerEnterHandler>(itsPointer, (h, d) => h.OnPointerEnter(d));
    else Send<IPointerExitHandler>(itsPointer, (h, d) => h.OnPointerExit(d));
  }

  // one frame, after which the event system looks again at what the pointer rests on
  void Frame()
  {
    Engine.Frame();
    Hover();
  }

  void Click(GameObject g)
  {
    // Moving first gives the object its enter before the press, as a real pointer would.
    MoveTo(g);
    // A covered object gets no press, release or click.
    if (!Open(g)) return;
    // Down with the button held, then up and click after release, in the order a real press brings
    // them.
    Input.heldButtons[0] = true;
    Send<IPointerDownHandler>(g, (h, d) => h.OnPointerDown(d));
    Input.heldButtons[0] = false;
    Send<IPointerUpHandler>(g, (h, d) => h.OnPointerUp(d));
    Send<IPointerClickHandler>(g, (h, d) => h.OnPointerClick(d));
  }

  // the cell's shown sprite number, -1 for an empty cell of the board, -2 off the board
  public int Cell(int x, int y)
  {
    // The name joins the two digits, e.g. x 3 and y 5 give GameCell_35.
    GameCellController c = itsGameField.transform.Find("GameCells").Find("GameCell_" + x + y).GetComponent<GameCellController>();
    SpriteRenderer r = c.GetComponent<SpriteRenderer>();
    // -2 when RefActive is false, -1 when the renderer is off, else the sprite's index in
    // GetCell(), which Array.IndexOf also gives as -1 when the sprite is not there.
    return !c.RefActive() ? -2 : r.enabled ? Array.IndexOf(GameSpriteProvider.GetCell(), r.sprite) : -1;
  }

  public string Show()
  {
    StringBuilder o = new StringBuilder("board   x  0  1  2  3  4  5  6\n");
    // Rows go from y 6 down to 0, so y grows upward on screen.
    for (int y = 6; y >= 0; y--)
    {
      o.Append("      y " + y);
      for (int x = 0; x < 7; x++) o.Append(Cell(x, y) switch { -2 => "  -", -1 => "  .", int c => c.ToString().PadLeft(3) });
      o.Append('\n');
    }
    // Interactable buttons among the active canvas objects, in hierarchy order; the tests compare
    // whole runs of these names, such as CanvasOpen.
    o.Append("buttons:" + string.Concat(itsCanvas.transform.GetComponentsInChildren<Button>(false).Where(b => b.interactable).Select(b => " " + b.gameObject.name)) + "\n");
    if (itsBlinked) o.Append("the dead-end sign blinked\n");
    foreach (GameObject p in new[] { itsHelpPanel, itsSettingPanel }.Where(p => p.activeInHierarchy))
    {
      o.Append(p.name + ":");
      // The current page is the first page button that is not interactable; FirstOrDefault gives 0
      // if all of them are.
      if (p == itsHelpPanel) o.Append(" page " + Enumerable.Range(1, 4).FirstOrDefault(i => !p.transform.Find("PageButton" + i).GetComponent<Button>().interactable));
      // Each active object of the panel in hierarchy order: controls with their label, =on, the
      // slider value and (x) when not interactable; face samples by sprite index; other texts
      // except the Label children already shown.
      foreach (GameObject g in p.transform.GetComponentsInChildren<Transform>(false).Select(t => t.gameObject))
      {
        string label = g.transform.Find("Label")?.GetComponent<TextMeshProUGUI>().text;
        if (g.GetComponent<Selectable>() is Selectable s)
        {
          o.Append(" " + g.name + (label is null or "" ? "" : "'" + label + "'") + (s is Toggle { isOn: true } ? "=on" : "") + (s is Slider l ? "=" + l.value : "") + (s.interactable ? "" : "(x)"));
        }
        else if (g.name.StartsWith("FaceSample")) o.Append(" " + g.name + "=" + Array.IndexOf(GameSpriteProvider.GetCell(), g.GetComponent<Image>().sprite));
        else if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI t && g.name != "Label") o.Append(" " + g.name + "'" + t.text + "'");
      }
      o.Append('\n');
    }
    // ?. leaves the cursor name empty when no cursor is set.
    o.Append("window " + Screen.width + "×" + Screen.height + (Screen.fullScreen ? " full screen" : "") + ", cursor " + Cursor.current?.name + ", master volume " + AudioListener.volume.ToString("0.000") + "\n");
    // Played clips are listed and then cleared, so each screen names only the sounds since the
    // previous Show.
    o.Append("sounds:" + string.Concat(itsGameAudio.playedClips.Select(c => " " + c.name)) + (itsTestPlayed ? " test" + (itsTestAudio.isPlaying ? "(playing)" : "(stopped)") : "") + "\n");
    itsGameAudio.playedClips.Clear();
    if (Quit) o.Append("the game quit\n");
    return o.ToString();
  }
}
