// Stand-in for UnityEngine's math and value types (Mathf, vectors, Rect, colors, Random): written from this game's calls, not Unity's code.
using System;

namespace UnityEngine
{
  public static class Mathf
  {
    public static int Max(int a, int b) => Math.Max(a, b);
    public static int Abs(int value) => Math.Abs(value);
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static float Log(float f, float p) => (float)Math.Log(f, p);
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float MoveTowards(float current, float target, float maxDelta) =>
      Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
  }

  public record struct Vector2(float x, float y)
  {
    public static Vector2 zero => default;
  }

  public record struct Vector3(float x, float y, float z)
  {
    public static Vector3 zero => default;
  }

  public record struct Vector4(float x, float y, float z, float w);

  public record struct Vector2Int(int x, int y)
  {
    /// <summary>
    /// Any index other than 0 gives y here; Unity's Vector2Int throws for indices other than 0 and
    /// 1.
    /// </summary>
    public int this[int index] => index == 0 ? x : y;
  }

  public record struct Rect(float x, float y, float width, float height);

  public record struct Color(float r, float g, float b, float a)
  {
    public static Color black => new Color(0f, 0f, 0f, 1f);

    public static Color Lerp(Color a, Color b, float t)
    {
      t = Mathf.Clamp01(t);
      return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
  }

  public record struct Color32(byte r, byte g, byte b, byte a);

  public static class Random
  {
    static System.Random generator = new System.Random();

    public static void InitState(int seed) => generator = new System.Random(seed);

    // the maximum is left out
    public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
  }
}
