/*
 * Checks the rules beneath the game on their own: the undo history's bounds, how two pieces merge
 * and which cursor announces it, which borders refuse a merge, the curve from slider position to
 * master volume, and that saved face and size values out of range are set aside.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests;

// The rules that the jobs rest on: the undo history's limits, the merge rule, the volume curve and the prefs that are out of range.
public class RuleTests
{
  [Fact]
  public void UndoStackKeepsToItsEnds()
  {
    // Room for three entries; the asserts pin the current data left by each add and by moves past
    // either end.
    UndoStack<int> stack = new UndoStack<int>(3);
    stack.AddNextData(1);
    Assert.Equal((true, true), stack.GetTopEnd());
    stack.MoveToPrev();
    Assert.Equal(1, stack.GetCurrentData());
    stack.AddNextData(2);
    stack.AddNextData(3);
    stack.AddNextData(4);
    Assert.Equal(4, stack.GetCurrentData());
    stack.MoveToPrev();
    Assert.Equal(2, stack.GetCurrentData());
    stack.MoveToNext();
    stack.MoveToNext();
    Assert.Equal(4, stack.GetCurrentData());
    stack.MoveToTop();
    stack.AddNextData(5);
    stack.MoveToNext();
    Assert.Equal(5, stack.GetCurrentData());
    Assert.Equal((false, true), stack.GetTopEnd());
  }

  [Fact]
  public void TwoDifferentPiecesMergeIntoTheThirdKindWhereTheCursorPoints()
  {
    Host h = Start();
    bool[] seen = new bool[2];
    foreach (string kind in new[] { "a", "b" })
    {
      // Only centre pairs are tried, cells 2 and 3 with their right or upper neighbour, each merge
      // undone before the next.
      for (int x = 2; x < 4; x++)
      {
        for (int y = 2; y < 4; y++)
        {
          int x2 = kind == "a" ? x + 1 : x, y2 = kind == "a" ? y : y + 1;
          int one = h.Cell(x, y), two = h.Cell(x2, y2);
          if (one == two) continue;
          // Kinds are 0, 1 and 2; the first cell keeps the merge when two is one step after one,
          // e.g. one 0 and two 1 give (1 − 0 + 3) % 3 = 1, and the merged piece is 3 − 0 − 1 = 2.
          bool firstStays = (two - one + 3) % 3 == 1;
          seen[firstStays ? 0 : 1] = true;
          string border = "CellBorder_" + x + y + kind;
          // The cursor is 3, plus 2 when the first cell keeps the piece, plus 1 for a horizontal
          // border: 3 to 6.
          Assert.Contains("cursor " + (3 + (firstStays ? 2 : 0) + (kind == "a" ? 1 : 0)) + ",", h.Do("enter " + border));
          h.Do("click " + border);
          Assert.Equal(firstStays ? (3 - one - two, -1) : (-1, 3 - one - two), (h.Cell(x, y), h.Cell(x2, y2)));
          h.Do("click UndoButton");
        }
      }
    }
    // Seed 7 must offer both directions, or only one would have been checked.
    Assert.Equal(new[] { true, true }, seen);
  }

  [Fact]
  public void BordersWithoutTwoDifferentPiecesDoNothing()
  {
    Host h = Start();
    // The first centre border whose two cells hold the same kind of piece.
    string same = (from x in Enumerable.Range(2, 3) from y in Enumerable.Range(2, 3) from kind in new[] { "a", "b" }
                   where h.Cell(x, y) == (kind == "a" ? h.Cell(x + 1, y) : h.Cell(x, y + 1))
                   select "CellBorder_" + x + y + kind).First();
    string board = Board(h);
    // Show clears the played clips, so the start sound does not reach the first screen below.
    h.Show();
    // The two fixed borders each touch a cell off the default board; none of the three merges,
    // plays a sound or shows a cursor other than 0.
    foreach (string border in new[] { same, "CellBorder_12a", "CellBorder_20b" })
    {
      string screen = h.Do("click " + border);
      Assert.Contains("cursor 0,", screen);
      Assert.Contains("sounds:\n", screen);
      Assert.Equal(board, Board(h));
    }
    Assert.False(h.Find("CellBorder_12a").GetComponent<PolygonCollider2D>().enabled);
  }

  [Fact]
  public void VolumeFollowsAPowerCurveOfThePosition()
  {
    AudioVolumeManager volume = Start(("UserPrefs_AudioVolume", 5000)).Find("Setting").GetComponent<AudioVolumeManager>();
    // A saved 5000 is held to 1000, full volume.
    Assert.Equal(1000, volume.RefVolumePosition());
    Assert.Equal(1f, AudioListener.volume);
    volume.SetVolumePosition(500);
    // Position 500 gives 0.0905, and LinearToPosition maps that back to 500.
    Assert.Equal(0.0905f, AudioListener.volume, 0.0001f);
    Assert.Equal(500, volume.LinearToPosition(AudioListener.volume));
    volume.SetVolumePosition(-20);
    // Below zero is held to 0, silence.
    Assert.Equal(0, volume.RefVolumePosition());
    Assert.Equal(0f, AudioListener.volume);
  }

  [Fact]
  public void FaceAndSizeOutOfRangeAreIgnored()
  {
    Host h = Start(("UserPrefs_CellFace", 4), ("UserPrefs_GameLevel", 9));
    // Face 4 falls back to 0 and level 9 leaves (0,0) holding a piece, as on the 49-cell board;
    // later, level 3 leaves the next level at 2 and face −1 leaves face 0.
    Assert.Equal(0, GameCellController.RefFaceType());
    Assert.InRange(h.Cell(0, 0), 0, 2);
    GameFieldController field = h.Find("GameField").GetComponent<GameFieldController>();
    field.SetNextLevel(3);
    GameCellController.SetFaceType(-1);
    Assert.Equal(2, field.RefNextLevel());
    Assert.Equal(0, GameCellController.RefFaceType());
  }
}
