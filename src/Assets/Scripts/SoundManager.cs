/*
 * Plays background music, sound effects and voices through AudioSources that Awake adds to this
 * GameObject: one looping BGM source, a pool of 20 SE sources and a pool of 16 voice sources.
 * Other code reaches it through the static Instance, which searches for the object on first use.
 * Callers pick clips by index into the BGM, SE and Voice arrays set in the Inspector. Each SE
 * index plays at most once per frame, because PlaySE marks it in isPlayingClip and LateUpdate
 * clears every mark. The global, SE and BGM off switches make the play calls return early, and
 * changing a switch stops the affected sources.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
// Singletonの外部参照
  protected static SoundManager instance;
// Singletonの外部参照 インスペクタには表示させない
  public static SoundManager Instance
  {
    get
    {
      if(instance == null)
      {
	      // インスタンスを探す
	      instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
	      if (instance == null)
	      {
	        // Error 見つからない 実行時にはGameObjectかScriptを追加する
	        Debug.LogError("SoundManager Instance Error");
	      }
      }

      return instance;
    }
  }

  // 必要なオブジェクトが無ければ作ってつける
	void Awake()
  {
// 本来はハードコーディングはやめたほうがいい
    GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("SoundManager");
    // Counts the objects tagged SoundManager, this one included, so more than one means another
    // manager already exists; only a surviving one is kept across scene loads.
    if (gameObjects.Length > 1)
    {
      // すでに存在するので自身を破棄する
      Destroy(this.gameObject);
    }
    else
    {
      DontDestroyOnLoad(this.gameObject);
    }

    BGMsource = gameObject.AddComponent<AudioSource>();
    BGMsource.loop = true; // ループ設定
    for (int i = 0; i < SEsources.Length; i++)
    {
      SEsources[i] = gameObject.AddComponent<AudioSource>();
    }
    for (int i = 0; i < VoiceSources.Length; i++)
    {
      VoiceSources[i] = gameObject.AddComponent<AudioSource>();
    }
    int length = SE.Length;
    // Sized from the SE array, so isPlayingClip[i] tracks SE clip i; SE must already be assigned
    // when Awake runs.
    isPlayingClip = new bool[length];
  }

	private bool isSoundOff;
	private bool isSEOff;
	private bool isBGMOff;

  void Update()
  {
  }

  void LateUpdate()
  {
    // フラグを一通り輪る面倒だけキレイだろお前は・・・
    for (int i = 0; i < isPlayingClip.Length; i++)
    {
      isPlayingClip[i] = false;
    }
  }

  // インスペクタで指定する分
  public AudioClip[] BGM;
  public AudioClip[] SE;
  public AudioClip[] Voice;

  public SoundVolume volume = new SoundVolume();

  /// <summary>
  /// Values match positions in the SE array, so callers can pass (int)SEID.ButtonOn as the PlaySE
  /// index; the Inspector array has to follow this order.
  /// </summary>
  public enum SEID
  {
    ButtonOn = 0,
    ButtonBack = 1,
    SwingS = 2,
    SwingM = 3,
    SwingL = 4,
    BallHitS = 5,
    BallHitM = 6,
    BallHitL = 7,
    BallHitC = 8,
    BallHitF = 9,
    HomeRunCheer = 10,
    Win = 11,
    Lose = 12,
    PitcherSpawn = 13,
    GachaSuprise = 14,
    CatcherMitt = 15,
    Whistle = 16,
    GameSet = 17,
    GameSetEng = 18,
  };

  // 複数同時発音

  private AudioSource BGMsource;

  // 上限カウント管理用のリスト
  private bool[] isPlayingClip;
  // スタンバイの音元を並べる
  private AudioSource[] SEsources = new AudioSource[20];  // そんなに発音できねーと思うけど20くらいにしておこう・・・
  private AudioSource[] VoiceSources = new AudioSource[16];  // バトル中のざわめきボイスも入るからちょい多めに・・・

  public void PlayBGM(int index)
  {
    if (isSoundOff)
      return;

    if (isBGMOff)
      return;

    if ((index < 0) || (BGM.Length <= index))
    {
      return;
    }

    // Cancels a running BGMFadeOut so it cannot keep lowering the volume of the new track; this
    // also stops any other coroutine on this component.
    StopAllCoroutines();
    BGMsource.volume = volume.BGM;
    // Requesting the track already loaded only resets its volume and leaves playback running, so
    // repeated calls do not restart the music.
    if (BGMsource.clip == BGM[index])
    {
      return;
    }

    BGMsource.Stop();
    BGMsource.clip = BGM[index];
    BGMsource.Play();
  }

	// BGMの停止
  public void StopBGM()
  {
    BGMsource.Stop();
    BGMsource.clip = null;
  }

  public void StopBGMFadeOut(float speed)
  {
    StartCoroutine(BGMFadeOut(speed));
  }

  /// <summary>
  /// BGMをフェードアウトで止める
  /// </summary>
  /// <param name="speed">Speed.</param>
  IEnumerator BGMFadeOut(float speed)
  {
    // Volume drops by speed units per second, so speed 0.5 takes a 0.5 volume to zero in about one
    // second; the loop ends once the volume is no longer positive.
    while (0 < BGMsource.volume)
    {
      float sp = Time.deltaTime * speed;
      BGMsource.volume -= sp;
      yield return new WaitForEndOfFrame();
    }

    BGMsource.Stop();
    BGMsource.clip = null;
  }

  public void PlaySE(int index)
  {
    if (isSoundOff)
      return;

    if (isSEOff)
      return;

    if ((index < 0) || (SE.Length <= index))
    {
      return;
    }

    // A second request for the same effect within one frame is dropped, so stacked triggers do not
    // double the sound.
    if (isPlayingClip[index])
    {
      return;
    }

    isPlayingClip[index] = true;
    // Takes the first idle source; if all 20 are busy the effect is skipped, though its index
    // stays marked until LateUpdate.
    for (int i = 0; i < SEsources.Length; i++)
    {
      if (!SEsources[i].isPlaying)        
      {
        SEsources[i].volume = volume.SE;
        SEsources[i].clip = SE[index];
        SEsources[i].Play();
        return;
      }
    }
  }

  // SEの停止
  public void StopSE()
  {
    for (int i = 0; i < SEsources.Length; i++)
    {
      SEsources[i].Stop();
      SEsources[i].clip = null;
    }
  }

  /// <summary>
  /// 同時再生可能なボイスを発音する
  /// </summary>
  /// <param name="index">インデックス</param>
  public void PlayVoice(int index)
  {
    if (isSoundOff)
      return;

    if ((index < 0) || (Voice.Length <= index))
    {
      return;
    }

    // Voices have no per-frame limit, so one clip can start on several sources at once; with all
    // 16 sources busy the request is dropped.
    for (int i = 0; i < VoiceSources.Length; i++)
    {
      if (!VoiceSources[i].isPlaying)        
      {
        VoiceSources[i].clip = Voice[index];
        VoiceSources[i].Play();
        return;
      }
    }
  }

  // ボイスの停止
  public void StopVoice()
  {
    for (int i = 0; i < VoiceSources.Length; i++)
    {
      VoiceSources[i].Stop();
      VoiceSources[i].clip = null;
    }
  }

  public float ChangeBGMVolumePlus(float volumePlus)
  {
    BGMsource.volume += volumePlus;
    return BGMsource.volume;
  }

  public void ChangeBGMVolume(float volume)
  {
    BGMsource.volume = volume;
  }

  /// <summary>
  /// オフに出来るのは条件が達成された場合のみ
  /// </summary>
  /// <param name="isOn">If set to <c>true</c> is on.</param>
  public void ChangeSoundOnOff(bool isOn)
  {
    // !isSoundOff is the current on state, so a request that matches it returns without stopping
    // anything; for example, ChangeSoundOnOff(true) while sound is on does nothing.
    if (!isSoundOff == isOn)
    {
      return;
    }

    // Either direction stops all three outputs, so after turning sound back on the BGM stays
    // silent until PlayBGM is called again.
    isSoundOff = !isOn;

    StopBGM ();
    StopSE ();
    StopVoice ();
  }

	/// <summary>
	/// Changes the SEO n/off.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void ChangeSEOnOff(bool value)
	{
		if (!isSEOff == value)
		{
			return;
		}
		
		isSEOff = !value;

		StopSE ();
	}

	/// <summary>
	/// Changes the BGM on off.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void ChangeBGMOnOff(bool value)
	{
		if (!isBGMOff == value)
		{
			return;
		}
		
		isBGMOff = !value;

		StopBGM ();
	}
}

[System.Serializable]
public class SoundVolume
{
  public bool Mute = false;
  public float BGM = 0.5f;
  public float Voice = 0.5f;
  public float SE = 0.5f;

  /// <summary>
  /// Restores the 0.5 defaults; new values reach playback only when PlayBGM or PlaySE next starts a
  /// source.
  /// </summary>
  public void Init()
  {
    BGM = 0.5f;
    Voice = 0.5f;
    SE = 0.5f;

    Mute = false;
  }
}
