/*
 * Turns a grayscale mask texture into a new white RGBA32 texture without mipmaps, whose alpha is
 * the inverse of the source's red channel, so dark areas become opaque white and light areas
 * become transparent.
 */
using UnityEngine;

/// <summary>
/// アルファテキスチャーホワイター
/// </summary>
public class AlphaTextureUtil
{
    /// <summary>
    /// アルファテクスチャのRGBを255にしたテクスチャを生成して返す
    /// </summary>
    /// <remarks>
    /// Rを反転してAに書き込みRGBは白くする処理
    /// </remarks>
    /// <param name="theAlphaTexture">元テクスチャ</param>
    /// <returns>白色化したテクスチャ</returns>
    public static Texture2D MakeWhiteTexture(Texture2D theAlphaTexture)
    {
        Texture2D make_texture
            = new Texture2D(theAlphaTexture.width, theAlphaTexture.height, TextureFormat.RGBA32, false);

        // SetPixelsは遅いらしーからSetPixels32を使ったよ

        Color32[] pixels = theAlphaTexture.GetPixels32();
        int pixels_num = pixels.Length;
        Color32 paint_pixel = new Color32(255, 255, 255, 255);

        for (int i = 0; i < pixels_num; i++)
        {
            // Alpha is 255 minus red: red 0 gives 255, red 200 gives 55, and red 255 gives 0.
            // Source green, blue and alpha are ignored.
            paint_pixel.a = (byte)(255 - pixels[i].r);

            pixels[i] = paint_pixel;
        }

        make_texture.SetPixels32(pixels);
        make_texture.Apply();

        return make_texture;
    }
}
