/*
 * Drives the whole game through Host: each test builds a scene with chosen prefs and a fixed seed,
 * sends the input lines a user would type, and checks the screens that Do returns together with
 * the board codes from Host.Cell. Helpers read the board as 49 codes, list the borders between two
 * different pieces and search through merges, going back with undo, to reach a wanted screen. The
 * runs share static state such as PlayerPrefs, the engine's roots and the audio listener, so they
 * are kept from running in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scene through the example's Host and drives it with the input lines that a user would type.
public class GameTests
{
  /// <summary>
  /// The interactable canvas buttons on a board with no history yet: no undo or redo.
  /// </summary>
  const string CanvasOpen = "buttons: QuitButton HelpButton StartButton SettingButton AudioButton WinSizeButton\n";

  // a new run with these prefs only, kept in memory
  internal static Host Start(params (string, int)[] prefs)
  {
    // Clearing first keeps prefs saved by an earlier test out; every Host built here gets seed 7.
    PlayerPrefs.DeleteAll();
    foreach ((string key, int value) in prefs) PlayerPrefs.SetInt(key, value);
    return new Host(null, 7);
  }

  /// <summary>
  /// All 49 positions, row by row from y 0.
  /// </summary>
  static IEnumerable<(int x, int y)> Cells => from y in Enumerable.Range(0, 7) from x in Enumerable.Range(0, 7) select (x, y);

  /// <summary>
  /// Comma-joined codes of all cells, for comparing whole boards.
  /// </summary>
  internal static string Board(Host h) => string.Join(",", Cells.Select(c => h.Cell(c.x, c.y)));

  static int Pieces(Host h) => Cells.Count(c => h.Cell(c.x, c.y) >= 0);

  // the borders between two different pieces, with their cells
  static List<(string name, (int x, int y) one, (int x, int y) two)> Merges(Host h) =>
    (from c in Cells
     from a in new[] { true, false }
     let two = a ? (x: c.x + 1, y: c.y) : (x: c.x, y: c.y + 1)
     where two.x < 7 && two.y < 7 && h.Cell(c.x, c.y) >= 0 && h.Cell(two.x, two.y) >= 0 && h.Cell(c.x, c.y) != h.Cell(two.x, two.y)
     select ("CellBorder_" + c.x + c.y + (a ? "a" : "b"), c, two)).ToList();

  // plays merges, going back with Undo, until a screen shows what is wanted
  static string Play(Host h, string wanted)
  {
    // Merges are listed before the loop, and the undo after each try restores the board they were
    // found on, so each later name still fits; the search is depth first and gives null when no
    // line of play shows wanted.
    foreach (string border in Merges(h).Select(m => m.name))
    {
      string screen = h.Do("click " + border);
      if (screen.Contains(wanted)) return screen;
      // Goes deeper only while some merge is left.
      if (Merges(h).Count > 0 && Play(h, wanted) is string found) return found;
      h.Do("click UndoButton");
    }
    return null;
  }

  [Fact]
  public void OpeningDealsABoardOfTheSavedSizeAndEnablesTheButtons()
  {
    Host h = Start(("UserPrefs_GameLevel", 1));
    string screen = h.Show();
    // Level 1 puts a piece on every cell within two steps of the centre in both x and y, the 5×5
    // square from 1 to 5, and on nothing outside it; e.g. (1,5) holds one, (0,3) does not.
    Assert.All(Cells, c => Assert.Equal(System.Math.Max(System.Math.Abs(c.x - 3), System.Math.Abs(c.y - 3)) <= 2, h.Cell(c.x, c.y) >= 0));
    Assert.Contains(CanvasOpen, screen);
    // The start clip played while the board was dealt.
    Assert.Contains("sounds: start\n", screen);
  }

  [Fact]
  public void MergeShowsTheDirectionAndLeavesOnePieceFewer()
  {
    Host h = Start();
    string border = Merges(h)[0].name;
    // Entering a border between two different pieces shows one of cursors 3 to 6; the default
    // board's nine pieces become eight after the merge.
    Assert.Matches("cursor [3-6],", h.Do("enter " + border));
    string screen = h.Do("click " + border);
    Assert.Equal(8, Pieces(h));
    Assert.Contains("sounds: cell\n", screen);
    Assert.Contains("UndoButton", screen);
  }

  [Fact]
  public void BoardPlayedDownToOnePieceIsCleared()
  {
    Host h = Start();
    // Plays until the sounds line lists clear, after which no piece is left.
    string screen = Play(h, " clear");
    Assert.Contains("sounds: cell clear\n", screen);
    Assert.Equal(0, Pieces(h));
    // the last merge again, and the wheel at once: the board is locked until it has been cleared
    h.Do("click UndoButton");
    string last = Merges(h).Single().name;
    h.Do("enter " + last);
    // The click goes straight to the border, with no frames after it, so the wheel line comes
    // while the board is still locked.
    ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(h.Find(last), new PointerEventData(), (x, d) => x.OnPointerClick(d));
    // The wheel does not undo here: the screen lists the merge and the clear, and the board ends
    // empty.
    Assert.Contains("sounds: cell clear\n", h.Do("wheel -1"));
    Assert.Equal(0, Pieces(h));
  }

  [Fact]
  public void BoardWithNoMergeLeftShowsTheDeadEnd()
  {
    Host h = Start();
    // Plays until a screen reports the dead-end sign; pieces remain but no two different ones
    // touch.
    string screen = Play(h, "dead-end sign blinked");
    Assert.Contains("sounds: cell deadend\n", screen);
    Assert.True(Pieces(h) > 1);
    Assert.Empty(Merges(h));
    h.Do("click UndoButton");
    // Redoing into the dead end plays the redo sound and the dead-end sound again.
    Assert.Contains("sounds: redo deadend\n", h.Do("click RedoButton"));
  }

  [Fact]
  public void UndoRedoAndTheWheelMoveThroughTheHistory()
  {
    Host h = Start();
    string first = Board(h);
    h.Do("click " + Merges(h)[0].name);
    string second = Board(h);
    string border = Merges(h)[0].name;
    h.Do("click " + border);
    string third = Board(h);

    // The listed buttons follow the history: after UndoAll only the redo pair follows Start, after
    // RedoAll only the undo pair.
    Assert.Contains("StartButton UndoButton UndoAllButton RedoButton RedoAllButton", h.Do("click UndoButton"));
    Assert.Equal(second, Board(h));
    Assert.Contains("StartButton RedoButton RedoAllButton", h.Do("click UndoAllButton"));
    Assert.Equal(first, Board(h));
    h.Do("click RedoButton");
    Assert.Equal(second, Board(h));
    Assert.Contains("StartButton UndoButton UndoAllButton SettingButton", h.Do("click RedoAllButton"));
    Assert.Equal(third, Board(h));
    // The wheel steps back on -1 and forward on 1, with the undo and redo sounds.
    Assert.Contains("sounds: undo\n", h.Do("wheel -1"));
    Assert.Equal(second, Board(h));
    Assert.Contains("sounds: redo\n", h.Do("wheel 1"));
    Assert.Equal(third, Board(h));
    // the pointer resting on the border of that merge: after the wheel's undo, it merges again without moving
    h.Do("enter " + border);
    h.Do("wheel -1");
    Assert.Contains("sounds: cell\n", h.Do("click " + border));
    Assert.Equal(third, Board(h));
  }

  [Fact]
  public void StartDealsANewGame()
  {
    Host h = Start();
    h.Do("click " + Merges(h)[0].name);
    // Start after a merge deals a fresh board of nine pieces with no history.
    string screen = h.Do("click StartButton");
    Assert.Contains("sounds: start\n", screen);
    Assert.Contains(CanvasOpen, screen);
    Assert.Equal(9, Pieces(h));
  }

  [Fact]
  public void GameSizeIsSavedAndUsedByTheNextGame()
  {
    Host h = Start();
    h.Do("click SettingButton");
    // The chosen toggle shows on and not interactable; the board in play keeps its nine pieces
    // until Start deals 49, and a new Host reads the saved size.
    Assert.Contains("SizeToggle2=on(x)", h.Do("click SizeToggle2"));
    h.Do("click CloseButtonO");
    Assert.Equal(9, Pieces(h));
    h.Do("click StartButton");
    Assert.Equal(49, Pieces(h));
    Assert.Equal(49, Pieces(new Host(null, 8)));
  }

  [Fact]
  public void PieceFaceChangesThePiecesAndSamplesAndIsSaved()
  {
    Host h = Start();
    h.Do("click SettingButton");
    // Face 3 gives the pieces and the samples sprites 9 to 11, and a new Host keeps it.
    Assert.Contains("FaceSample0=9 FaceSample1=10 FaceSample2=11 FaceToggle0 FaceToggle1 FaceToggle2 FaceToggle3=on(x)", h.Do("click FaceToggle3"));
    Assert.All(Cells, c => Assert.Contains(h.Cell(c.x, c.y), new[] { -2, 9, 10, 11 }));
    h = new Host(null, 8);
    Assert.All(Cells, c => Assert.Contains(h.Cell(c.x, c.y), new[] { -2, 9, 10, 11 }));
  }

  [Fact]
  public void VolumeSliderPlaysTheTestSoundAndIsKept()
  {
    Host h = Start();
    // Position 800 shows as 80 and 500 as 50, with a master volume of 0.090 at 500.
    Assert.Contains("AudioVolumeText'80' AudioVolumeSlider=800 CloseButtonA", h.Do("click AudioButton"));
    string screen = h.Do("slide 500");
    Assert.Contains("AudioVolumeText'50' AudioVolumeSlider=500", screen);
    // The drag played the test sound, which had stopped by the end of the run.
    Assert.Contains("master volume 0.090\nsounds: test(stopped)\n", screen);
    // moved without the mouse button held, then again in the moment after the volume has caught up: both moves are set, the last kept
    Slider slider = h.Find("AudioVolumeSlider").GetComponent<Slider>();
    AudioVolumeManager volume = h.Find("Setting").GetComponent<AudioVolumeManager>();
    // Set straight on the slider and driven by Engine.Frame without Host, so no button is held and
    // the pointer does not move.
    slider.value = 200f;
    for (int i = 0; i < 6; i++) Engine.Frame();
    Assert.Equal(200, volume.RefVolumePosition());
    slider.value = 300f;
    for (int i = 0; i < 100; i++) Engine.Frame();
    Assert.Equal(300, volume.RefVolumePosition());
    // The last position is saved to the prefs, and a new Host starts from it.
    Assert.Equal(300, PlayerPrefs.GetInt("UserPrefs_AudioVolume", 0));
    Assert.Contains("master volume 0.030\n", new Host(null, 8).Show());
  }

  [Fact]
  public void WindowSizeTogglesFitAndReset()
  {
    Host h = Start();
    h.Do("click WinSizeButton");
    // Each window toggle resizes the window and shows on and not interactable; full screen reports
    // 1440×1080.
    Assert.Contains("WinSizeToggle0'800×600'=on(x) WinSizeToggle1'1024×768' WinSizeToggle2'1280×960' WinSizeToggle3'Full Screen'\nwindow 800×600,", h.Do("click WinSizeToggle0"));
    Assert.Contains("WinSizeToggle3'Full Screen'=on(x)\nwindow 1440×1080 full screen,", h.Do("click WinSizeToggle3"));
    // A size not listed turns on the fifth toggle with that size and a star; Fit then gives
    // 933×700, 933 being 700 × 4 ÷ 3 with the fraction dropped, the 4:3 shape of the listed sizes;
    // Reset goes back to 1024×768.
    Assert.Contains("FitButton ResetButton WinSizeToggle0'800×600' WinSizeToggle1'1024×768' WinSizeToggle2'1280×960' WinSizeToggle3'Full Screen' WinSizeToggle4'1000×700*'=on(x)\nwindow 1000×700,", h.Do("resize 1000 700"));
    Assert.Contains("FitButton(x) ResetButton WinSizeToggle0'800×600' WinSizeToggle1'1024×768' WinSizeToggle2'1280×960' WinSizeToggle3'Full Screen' WinSizeToggle4'933×700*'=on(x)\nwindow 933×700,", h.Do("click FitButton"));
    Assert.Contains("WinSizeToggle1'1024×768'=on(x) WinSizeToggle2'1280×960' WinSizeToggle3'Full Screen'\nwindow 1024×768,", h.Do("click ResetButton"));
  }

  [Fact]
  public void HelpOpensWithAFadeTurnsPagesAndCloses()
  {
    Host h = Start();
    Assert.Contains("HelpPanel: page 1 PageButton1(x) PageButton2 PageButton3 PageButton4 CloseButton\n", h.Do("click HelpButton"));
    // After the fade the fader is a clear grey, alpha 0.
    Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 0f), h.Find("Fader").GetComponent<Image>().color);
    Assert.Contains("HelpPanel: page 3 PageButton1 PageButton2 PageButton3(x) PageButton4 CloseButton\n", h.Do("click PageButton3"));
    string screen = h.Do("click CloseButton");
    Assert.DoesNotContain("HelpPanel", screen);
    Assert.Contains(CanvasOpen, screen);
  }

  [Fact]
  public void QuitClosesTheBoardFadesOutAndQuits()
  {
    Host h = Start();
    string screen = h.Do("click QuitButton");
    // No canvas button stays interactable, every cell reads as off the board, the fader is on, and
    // the quit is reported last.
    Assert.Contains("buttons:\n", screen);
    Assert.Equal(0, Cells.Count(c => h.Cell(c.x, c.y) != -2));
    Assert.True(h.Find("Fader").GetComponent<Image>().enabled);
    Assert.EndsWith("the game quit\n", screen);
  }
}
