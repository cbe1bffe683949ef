/*
 * Plays the AudioSource on the same object in a loop. Each frame while it plays, the volume moves
 * toward a target of 1 or 0 at the speed set by the last PlayAudio or StopAudio call, and playback
 * stops once both the volume and the target are 0.
 */
using UnityEngine;

/// <summary>
/// 音量設定のテスト演奏(ループ)
/// </summary>
public class LoopAudio : MonoBehaviour
{
    private AudioSource itsAudioSource;

    /// <summary>
    /// 目標音量(0 or 1)
    /// </summary>
    private float itsTargetVolume;

    /// <summary>
    /// 音量の変化速度(1秒あたり)
    /// </summary>
    private float itsFadeSpeed;

    private void Awake()
    {
        itsAudioSource = GetComponent<AudioSource>();
        itsAudioSource.loop = true;
    }

    private void Update()
    {
        if (itsAudioSource.isPlaying)
        {
            itsAudioSource.volume = Mathf.MoveTowards(
                itsAudioSource.volume, itsTargetVolume, itsFadeSpeed * Time.deltaTime);

            if (itsTargetVolume <= 0f && itsAudioSource.volume <= 0f)
            {
                itsAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// フェードインで再生(停止中のフェードアウトも引き継ぐ)
    /// </summary>
    /// <param name="theFadeTime">フェード時間(秒)</param>
    public void PlayAudio(float theFadeTime)
    {
        itsTargetVolume = 1f;
        // The speed is in volume per second: a 0.5 s fade gives 2, so at 0.02 s a frame the volume
        // moves 0.04 and takes 25 frames. A fade time of 0 gives infinity, and MoveTowards then
        // jumps straight to the target.
        itsFadeSpeed = 1f / theFadeTime;

        if (!itsAudioSource.isPlaying)
        {
            itsAudioSource.volume = 0f;
            itsAudioSource.Play();
        }
    }

    /// <summary>
    /// フェードアウトして停止
    /// </summary>
    /// <param name="theFadeTime">フェード時間(秒)</param>
    public void StopAudio(float theFadeTime)
    {
        itsTargetVolume = 0f;
        itsFadeSpeed = 1f / theFadeTime;
    }
}
