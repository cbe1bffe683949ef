/*
 * Holds one global volume as an integer slider position from 0 to 1000 and maps it onto
 * AudioListener.volume through an exponential curve. Awake loads the position from PlayerPrefs
 * when a key is set. SetVolumePosition changes the volume at once, but nothing is stored until
 * SavePrefs is called.
 */
using UnityEngine;

/// <summary>
/// 音量の管理
/// </summary>
/// <remarks>
/// マスターでやるから1しか作成しない<br />
/// 0-1000のスライドポジションを整数で管理
/// </remarks>
public class AudioVolumeManager : MonoBehaviour
{
    /// <summary>
    /// 保存先名
    /// </summary>
    [SerializeField]
    private string itsPrefsKey;

    /// <summary>
    /// 初期音量
    /// </summary>
    [SerializeField]
    private int itsDefaultPosition;

    /// <summary>
    /// 0-1000でのボリューム
    /// </summary>
    private int itsCurrentPosition;

    private void Awake()
    {
        // An empty key means nothing is loaded or saved, so the default applies on every start.
        if (0 < itsPrefsKey.Length) {
            itsCurrentPosition = Mathf.Clamp(
                PlayerPrefs.GetInt(itsPrefsKey, itsDefaultPosition), 0, 1000);
        }
        else
        {
            itsCurrentPosition = Mathf.Clamp(itsDefaultPosition, 0, 1000);
        }

        SetAudioVolume(itsCurrentPosition);
    }

    /// <summary>
    /// スライダーの数値からボリュームを設定
    /// </summary>
    /// <param name="thePosition">スライダー位置</param>
    public void SetVolumePosition(int thePosition)
    {
        itsCurrentPosition = Mathf.Clamp(thePosition, 0, 1000);
        SetAudioVolume(itsCurrentPosition);
    }

    /// <summary>
    /// 0-1のスライダーポジションを0-1000のスライドポジションへ
    /// </summary>
    /// <param name="theLinearPosition">0-1のスライダーポジション</param>
    /// <returns>0-1000のスライドポジション</returns>
    public int LinearToPosition(float theLinearPosition)
    {
        // This is the inverse of SetAudioVolume for a 0-1 linear value. Input 0 gives 0, input 1
        // gives log101(101) = 1, which becomes 1000, and input 0.5 gives log101(51) × 1000, about
        // 852.
        return Mathf.RoundToInt(Mathf.Log((theLinearPosition * 100f) + 1f, 101f) * 1000f);
    }

    /// <summary>
    /// 0-1000のスライドポジションを返す
    /// </summary>
    /// <returns>0-1000のスライドポジション</returns>
    public int RefVolumePosition() => itsCurrentPosition;

    /// <summary>
    /// 状態を保存する
    /// </summary>
    public void SavePrefs()
    {
        if (0 < itsPrefsKey.Length) {
            PlayerPrefs.SetInt(itsPrefsKey, itsCurrentPosition);
        }
    }

    //------------------------------------
    /// <summary>
    /// ボリュームの値の設定
    /// </summary>
    /// <param name="thePosition">0-1000のスライドポジション</param>
    private void SetAudioVolume(int thePosition) {
        
        // Position p becomes (101^(p/1000) - 1) / 100. So 0 gives 0, 500 gives (10.05 - 1) / 100,
        // about 0.09, and 1000 gives 1. The lower half of the slider stays quiet.
        AudioListener.volume = Mathf.Clamp01(
            (Mathf.Pow(101f, thePosition * 0.001f) - 1f) / 100f);
    }
}
