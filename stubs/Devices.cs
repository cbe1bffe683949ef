// Stand-in for UnityEngine's devices and outputs (Time, Input, Screen, Cursor, Application, PlayerPrefs): the host sets and reads them; written from this game's calls, not Unity's code.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
  public static class Time
  {
    /// <summary>
    /// This is fixed at 0.02 here; in Unity it is the measured length of the last frame.
    /// </summary>
    public const float deltaTime = 0.02f;
    public static float time { get; internal set; }
  }

  public static class Input
  {
    public static bool[] heldButtons = new bool[3];
    public static Vector2 mouseScrollDelta;

    public static bool GetMouseButton(int button) => heldButtons[button];
  }

  public struct Resolution
  {
    public int width, height;
  }

  public static class Screen
  {
    public static int width { get; private set; } = 1024;
    public static int height { get; private set; } = 768;
    public static bool fullScreen { get; private set; }
    public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };

    public static void SetResolution(int width, int height, bool fullscreen)
    {
      // The change applies at once here; Unity switches the resolution only after the current
      // frame.
      Screen.width = width;
      Screen.height = height;
      fullScreen = fullscreen;
    }
  }

  public enum CursorMode { Auto }

  public static class Cursor
  {
    public static Texture2D current { get; private set; }

    public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
  }

  public static class Application
  {
    public static bool isEditor => false;
    public static string version = "1.0";
    public static bool quitRequested;

    public static void Quit() => quitRequested = true;
  }

  public static class PlayerPrefs
  {
    static readonly Dictionary<string, int> values = new();
    static string file;

    // keeps the prefs in this file from one run to the next
    public static void Load(string path)
    {
      file = path;
      values.Clear();
      if (!File.Exists(path)) return;
      foreach (string[] kv in File.ReadAllLines(path).Select(l => l.Split('=')).Where(kv => kv.Length == 2 && int.TryParse(kv[1], out _)))
      {
        values[kv[0]] = int.Parse(kv[1]);
      }
    }

    public static void DeleteAll() => values.Clear();

    public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int v) ? v : defaultValue;

    public static void SetInt(string key, int value)
    {
      values[key] = value;
      // Every SetInt writes the file here; Unity keeps changes in memory until Save or quit.
      if (file == null) return;
      Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
      File.WriteAllLines(file, values.Select(kv => kv.Key + "=" + kv.Value));
    }
  }
}
