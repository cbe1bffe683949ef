/*
 * Drives the volume slider on the settings screen. Each slider value (0-1000) sets a target, and a
 * coroutine moves the current position toward it at up to 4000 units per second. Each step goes to
 * the AudioVolumeManager on the same object while a looping test sound plays. The coroutine runs
 * while the left mouse button is held or the target is not reached; then it saves the prefs and
 * stops the test sound. Slider changes are ignored until SetOperationAvail(true), which also
 * toggles whether the slider can be used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

/// <summary>
/// 音量設定画面
/// </summary>
public class AudioVolumeSettingSd : MonoBehaviour
{
    /// <summary>
    /// 音量設定画面の音量スライダー
    /// </summary>
    [SerializeField]
    private Slider itsAudioVolumeSlider = null;

    /// <summary>
    /// Starting operation state, applied in Start through SetOperationAvail.
    /// </summary>
    [SerializeField]
    private bool isSelfAvail;

    /// <summary>
    /// 音量設定画面の音量表示テキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI itsAudioVolumeDisplayTMP;

    private AudioVolumeManager itsAudioVolumeManager;

    private LoopAudio itsLoopAudio;

    /// <summary>
    /// テスト演奏での再生目標音量
    /// </summary>
    private float itsTargetPosition;
 
    /// <summary>
    /// 現在の再生音量
    /// </summary>
    private float itsCurrentPosition;

    /// <summary>
    /// とりあえずここでオン・オフしとく
    /// 音が出るしね
    /// </summary>
    private bool isOperationAvail;

    /// <summary>
    /// テスト演奏中はオンになる
    /// </summary>
    private bool isAudioTestOn;

    //------------------------------------

    /// <summary>
    /// 音量の変化速度(1秒あたり)
    /// </summary>
    readonly float MAX_SPEED = 4000f;

    private void Awake()
    {
        itsAudioVolumeManager = GetComponent<AudioVolumeManager>();

        itsLoopAudio = GetComponent<LoopAudio>();
    }

    /// <summary>
    /// 初期化(Setup)
    /// </summary>
    /// <remarks>
    /// <see cref="AudioVolumeManager"/>より取得した音量を
    /// スライダー・表示テキストへ反映
    /// </remarks>
    private void Start()
    {
        // Both the target and the current position start at the stored value, so the first change
        // ramps from there.
        itsTargetPosition = itsAudioVolumeManager.RefVolumePosition();
        itsCurrentPosition = itsTargetPosition;

        // Set without notify so that filling in the slider does not start a test run.
        itsAudioVolumeSlider.SetValueWithoutNotify(itsCurrentPosition);
        itsAudioVolumeDisplayTMP.text = (itsCurrentPosition / 10f).ToString("N0");

        SetOperationAvail(isSelfAvail);
    }

    //------------------------------------
    /// <summary>
    /// 操作可能フラグ
    /// </summary>
    /// <remarks>
    /// <see cref="SettingManager.OpenSetting(int)"/>
    /// <see cref="SettingManager.CloseSetting()"/>
    /// で設定
    /// </remarks>
    /// <param name="theValue">操作可能ならtrue<br />操作禁止ならfalse</param>
    public void SetOperationAvail(bool theValue)
    {
        isOperationAvail = theValue;
        itsAudioVolumeSlider.interactable = theValue;
    }

    /// <summary>
    /// 音量スライダー値変更
    /// </summary>
    /// <remarks>
    /// テストコルーチン開始を兼ねる
    /// </remarks>
    /// <param name="theValue">0-1000の値</param>
    public void ChangeAudioVolume(float theValue)
    {
        if (isOperationAvail)
        {
            // 目標音量のセット
            itsTargetPosition = theValue;

            // Only the first change starts the sound and the coroutine. Later changes only move
            // the target, so one coroutine runs at a time.
            if (!isAudioTestOn)
            {
                itsLoopAudio.PlayAudio(0.25f);
                isAudioTestOn = true;
                StartCoroutine("AudioTestSequence");
            }

            // The label follows the target, not the smoothed position, so it jumps at once while
            // the sound ramps. A value of 1000 shows 100.
            itsAudioVolumeDisplayTMP.text = Mathf.RoundToInt(theValue / 10f).ToString();
        }
    }

    /// <summary>
    /// テストコルーチン
    /// </summary>
    /// <remarks>
    /// ボタンが押されてる間か目標音量に届くまで回ります
    /// </remarks>
    /// <returns>Null=次フレーム WaitForSeconds(秒)=指定秒後<br />戻り値無し=ループ終了</returns>
    private IEnumerator AudioTestSequence()
    {
        // Holding the mouse keeps the loop alive even after the target is reached, so dragging
        // keeps the test sound going.
        while (Input.GetMouseButton(0) || itsTargetPosition != itsCurrentPosition)
        {
            if (itsTargetPosition != itsCurrentPosition)
            {
                if (itsTargetPosition < itsCurrentPosition) {
                    // At 4000 per second a full 0-1000 sweep takes 0.25 s. At 60 fps each frame
                    // moves about 67 units, and the clamp below stops the step from overshooting.
                    itsCurrentPosition -= MAX_SPEED * Time.deltaTime;
                    if (itsCurrentPosition < itsTargetPosition)  {
                        itsCurrentPosition = itsTargetPosition;
                    }
                }
                else  {
                    itsCurrentPosition += MAX_SPEED * Time.deltaTime;
                    if (itsTargetPosition < itsCurrentPosition)  {
                        itsCurrentPosition = itsTargetPosition;
                    }
                }

                itsAudioVolumeManager.SetVolumePosition(Mathf.RoundToInt(itsCurrentPosition));
            }

            yield return null;
        }

        // A 0.1 s grace period lets a late slider change arrive after release. If the target
        // moved, a fresh run takes over and this run ends without saving.
        yield return new WaitForSeconds(0.1f);

        if (itsTargetPosition != itsCurrentPosition)
        {
            StartCoroutine("AudioTestSequence");
            yield break;
        }

        // The volume is saved once per test run, not on every step.
        itsAudioVolumeManager.SavePrefs();
        isAudioTestOn = false;
        itsLoopAudio.StopAudio(0.5f);
    }
}
