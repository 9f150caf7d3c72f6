/*
 * Plays music and sound effects through two AudioSources created in Awake: a looping one for music
 * and one for one-shot effects. The on/off flags live in a SoundSaveData object. SetData fills it
 * from saved JSON, and GetData hands it back for saving under the "sound" key. SetData must run
 * before any play call, because the state properties read that object. Effects played by id are
 * throttled per id, and break sounds are queued so rapid hits play one after another.
 */
using System;
using UnityEngine;
using System.Collections;

using AFramework;

public class SoundManager : ManualSingletonMono<SoundManager>, ISaveData
{
    #region properties

    public bool SFXState
    {
        get { return mData.SFX; } 
        protected set { mData.SFX = value; }
    }

    public bool MusicState
    {
        get { return mData.Music; } 
        protected set { mData.Music = value; }
    }

    #endregion

    #region Save Data
    [Serializable]
    public class SoundSaveData
    {
        public bool Music = true;
        public bool SFX = true;
    }

    /// <summary>
    /// Assigned only in SetData; an empty string yields defaults with both music and SFX on.
    /// </summary>
    private SoundSaveData mData;
    #endregion

    #region Const ID

    public enum SOUND_MUSIC
    {
        MENU,
        NUM
    }

    public enum SOUND_SFX {
        BUTTONCLICK,
        MISS,
        CLEAR_ALL,
        INTRO,
        CLEAR,

        NUM
    }

    #endregion

    #region Audio Clips Data

    [SerializeField]
    private AudioClip[] MUSIC;
    [SerializeField]
    private AudioClip[] SFX;
    [SerializeField]
    private AudioClip[] SpecialBreak;

    #endregion

    #region Audio Player Data

    private AudioSource mMusicHandler;
    private AudioSource mSFXHandler;

    private const float DelaySFXTime = 0.05f;

    /// <summary>
    /// Holds, per effect id, the earliest time that effect may play again; sized by SOUND_SFX.NUM.
    /// </summary>
    private float[] mSFXDelay;
    /// <summary>
    /// Seconds added between queued break sounds, chosen by hit count minus one; counts past the
    /// end of the table use its last entry.
    /// </summary>
    private readonly float[] SpecialDelayCheatTime = new float[] {0.13f, 0.12f, 0.11f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };

    private int mCurrentBreakSFX;
    /// <summary>
    /// The time at which the next queued break sound may start; -1 makes the first call play at
    /// once.
    /// </summary>
    private float mBreakSFXDelay = -1f;

    #endregion

    #region Function Unity

    protected override void Awake()
    {
        base.Awake();

        GameObject iter;
        //// Setting music handler.
        iter = new GameObject();
        iter.transform.parent = transform;

        mMusicHandler = iter.AddComponent<AudioSource>();
        mMusicHandler.loop = true;
        mMusicHandler.volume = 0.55f;

        // Setting SFX handler.
        iter = new GameObject();
        iter.transform.parent = transform;

        mSFXHandler = iter.AddComponent<AudioSource>();
        mSFXHandler.loop = false;
        mSFXHandler.volume = 0.75f;

        mSFXDelay = new float[(int)SOUND_SFX.NUM];

        mCurrentBreakSFX = UnityEngine.Random.Range(0, SpecialBreak.Length);
    }

    #endregion

    #region Public Utils Method

    #region Music
    public void SetMusicState(bool enable)
    {
        MusicState = enable;

        // Turning music off stops the current track; turning it back on does not restart it.
        if (enable == false)
        {
            StopMusic();
        }
    }

    public void PlayMusic(SOUND_MUSIC music_id)
    {
        PlayMusic(MUSIC[(int)music_id]);
    }

    public void PlayMusic(AudioClip music_data)
    {
        if (MusicState == false || music_data == null)
            return;

        if (mMusicHandler.clip != music_data)
            mMusicHandler.clip = music_data;

        mMusicHandler.Play();
    }

    public void StopMusic()
    {
        if (mMusicHandler.isPlaying)
            mMusicHandler.Stop();
    }

    #endregion

    #region SFX

    public void SetSFXState(bool enable)
    {
        SFXState = enable;

        if (enable == false)
        {
            StopSFX();
        }
    }

    public void PlaySFX(SOUND_SFX sfx_id)
    {
        // Requests for the same id within 0.05 s of the last one are dropped.
        if (mSFXDelay[(int)sfx_id] > Time.time)
            return;

        PlaySFX(SFX[(int)sfx_id]);
        mSFXDelay[(int)sfx_id] = Time.time + DelaySFXTime;   
    }

    public void PlaySFX(AudioClip sfx_data)
    {
        if (SFXState == false || sfx_data == null)
            return;

        mSFXHandler.PlayOneShot(sfx_data);
    }

    public void StopSFX()
    {
        if (mSFXHandler.isPlaying)
            mSFXHandler.Stop();
    }

    #endregion

    #region Save Data

    public object GetData()
    {
        return mData;
    }

    public void SetData(string data)
    {
        mData = (data == string.Empty) ? new SoundSaveData() : JsonUtility.FromJson<SoundSaveData>(data);

    }

    public void RegisterSaveData()
    {
        Singleton<SaveGameManager>.instance.RegisterOptionalData("sound", this);
    }

    #endregion

    #endregion

    #region Special break sounds

    public void PlayBreakSFX(int id)
    {
        // The id is a hit count starting at 1, so a hitCount of 2 plays the second clip.
        AudioClip sfx = SpecialBreak[id - 1];

        // A negative delay means the queue is free, and the clip plays now.
        StartCoroutine(PlayDelay(sfx, mBreakSFXDelay - Time.time));
        mCurrentBreakSFX = (mCurrentBreakSFX + 1) % SpecialBreak.Length;

        // Example: two id-1 hits at time t. The first plays now and moves the slot to t + 0.13;
        // the second waits 0.13 s and moves the slot to t + 0.26.
        if (mBreakSFXDelay < Time.time)
            mBreakSFXDelay = Time.time;

        mBreakSFXDelay += SpecialDelayCheatTime[Mathf.Min(id - 1, SpecialDelayCheatTime.Length - 1)];
    }

    /// <summary>
    /// Playback goes through PlaySFX(AudioClip), so SFXState is checked when the sound actually
    /// plays.
    /// </summary>
    IEnumerator PlayDelay(AudioClip clip, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        PlaySFX(clip);
    }

    #endregion
}
