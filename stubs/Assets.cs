// Stand-in for UnityEngine's textures, sprites, renderer, collider and audio: written from this game's calls, not Unity's code; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public enum TextureFormat { RGBA32 }

  public enum SpriteMeshType { FullRect }

  public class Texture2D : Object
  {
    Color32[] pixels;
    public int width { get; }
    public int height { get; }

    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
    {
      this.width = width;
      this.height = height;
      pixels = new Color32[width * height];
    }

    public Color32[] GetPixels32() => (Color32[])pixels.Clone();
    public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
    /// <summary>
    /// This does nothing in this stub; Unity's Apply uploads the set pixels to the GPU.
    /// </summary>
    public void Apply() { }
  }

  public class Sprite : Object
  {
    // cuts the rect out of the texture; a rect that lies outside the texture is refused
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border = default)
    {
      if (rect.x < 0 || rect.y < 0 || rect.width <= 0 || rect.height <= 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
      {
        throw new ArgumentException("Could not create sprite: the rect lies outside the texture");
      }
      return new Sprite();
    }
  }

  public class SpriteRenderer : Behaviour
  {
    public Sprite sprite;
  }

  public class PolygonCollider2D : Behaviour { }

  public class AudioClip : Object { }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public float volume = 1f;
    public bool loop;
    public bool isPlaying { get; private set; }
    public readonly List<AudioClip> playedClips = new();

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    /// <summary>
    /// The volumeScale is ignored here. isPlaying changes only through Play and Stop in this stub,
    /// whereas Unity clears it when a non-looping clip ends.
    /// </summary>
    public void PlayOneShot(AudioClip clip, float volumeScale) => playedClips.Add(clip);
  }

  public static class AudioListener
  {
    public static float volume = 1f;
  }
}
