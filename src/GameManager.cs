/*
 * Runs the game loop around one prepared bullet at a time. Awake registers and loads save data,
 * subscribes to menu, ring and bullet events, caches level, shape and colour assets from Resources
 * and picks a first colour scheme; Start plays the logo, and WaitForLogo then reveals the UI and
 * loads the level. CRLoadLevel uses a hand-made config, or past the last one a seeded random
 * config whose rings get shapes by difficulty, and hands it to RingManager. Update fires the
 * prepared bullet when a request arrived and shooting is allowed, then readies the next; a loss
 * leads to a reborn offer or a level reload.
 */
using AFramework;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class GameManager : ManualSingletonMono<GameManager>
{
    public LevelConfigData CurrentConfig { get { return mCurrentConfig; } }

    public bool IsInited() { return mInited; }

    /// <summary>
    /// True whenever the ingame menu is missing or inactive, so the main menu being shown counts as
    /// paused.
    /// </summary>
    public bool IsPause { get { return _IngameMenu == null || !_IngameMenu.gameObject.activeSelf; } }
    /// <summary>
    /// Allows a reborn only while the count since the last level load is below GlobalInfo.MaxReborn
    /// and a rewarded video is available.
    /// </summary>
    public bool CanReborn { get { return mRebornTime < GlobalInfo.MaxReborn && SingletonMono<AdsManager>.instance.IsVideoAvaiable(); } }

    [SerializeField] private Animator LogoEffect;
    [SerializeField] private MainMenu _MainMenu;
    [SerializeField] private IngameMenu _IngameMenu;
    [SerializeField] private AlwaysOnMenu _AlwaysOnMenu;
    [SerializeField] private CompleteTextEffect _CompleteTextEffect;
    [SerializeField] private MissTextEffect _MissTextEffect;
    [SerializeField] private ParticleSystemRenderer _FlyupParticleRenderer;
    [SerializeField] private Canvas CanvasHolder;
    [SerializeField] private AnimatorDelay BossAppearEffect;

    private List<LevelConfigData> mConfigList = new List<LevelConfigData>();
    private LevelConfigData mCurrentConfig;

    private bool mInited;
    private BulletObject mPreparedBullet;

    /// <summary>
    /// Time until which fire requests are accepted; the starting -1 rejects every request until
    /// InteracwithScreen first runs.
    /// </summary>
    private float mNextAutoDim = -1f;
    /// <summary>
    /// Set by RequestFireBullet and cleared at the end of every Update, so a request not usable in
    /// the next Update is dropped.
    /// </summary>
    private bool mRequestFire;

    /// <summary>
    /// Reborns used on the current level; reset by CRLoadLevel.
    /// </summary>
    private int mRebornTime;

    private List<ColorSchemeData> ColorDataList = new List<ColorSchemeData>();
    private ColorSchemeData mCurrentColorScheme;

    /// <summary>
    /// Level number last passed to RingManager, used to play the boss intro only on the first load
    /// of a boss level.
    /// </summary>
    private int mLastLoadedLevel = -1;

    private LevelConfigData[] mRandomNormalLevelList;
    private LevelConfigData[] mRandomBossLevelList;

    private RingShapeData[] mRandomNormalShapeList;
    private RingShapeData[] mRandomHardShapeList;
    private RingShapeData[] mRandomHellShapeList;
    private RingShapeData[] mRandomBossShapeList;
    private RingShapeData[] mRandomBossShapeListFirst3;

    private DG.Tweening.Tweener mBallScaleTween;

    protected override void Awake()
    {
        // The canvas and the menus stay hidden, scaled to zero, until WaitForLogo restores them
        // after the logo clip.
        CanvasHolder.enabled = false;

        _MainMenu.gameObject.transform.localScale = Vector3.zero;
        _IngameMenu.gameObject.transform.localScale = Vector3.zero;
        _AlwaysOnMenu.gameObject.transform.localScale = Vector3.zero;
        PopupUI.instance.gameObject.transform.localScale = Vector3.zero;

        base.Awake();

        // Every save-data owner registers before Load runs, so the loaded data can reach them all.
        Singleton<GameData>.instance.RegisterSaveData();
        SingletonMono<AdsManager>.instance.RegisterSaveData();
        SoundManager.instance.RegisterSaveData();
        Singleton<SaveGameManager>.instance.Load(true, true);

        MainMenu.EventPlay += Resume;
        IngameMenu.EventPause += Pause;
        IngameMenu.EventNotReborn += NotReborn;
        IngameMenu.EventChooseReborn += Reborn;

        RingManager.EventComboUpdated += OnComboChanged;
        GameData.EventBulletUpdated += OnBulletChanged;

        CacheConfig();

        // Copies the skybox material, so the colour changes made later by CRLerpBackground touch
        // only this runtime copy and not the shared asset.
        RenderSettings.skybox = new Material(RenderSettings.skybox);

        // Must follow CacheConfig, since it picks from ColorDataList; it also sets
        // mCurrentColorScheme, which Resume and PrepareBullet need.
        RandomColor();
    }

    void Start()
    {
        SetupSystem();

        Pause();
        _CompleteTextEffect.gameObject.SetActive(false);
        _MissTextEffect.gameObject.SetActive(false);

        LogoEffect.Play(Animator.StringToHash("Logo"));

        CanvasHolder.enabled = true;
        SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.INTRO);
        // Passes the logo clip length so the level loads and the UI appears as the logo ends.
        StartCoroutine(WaitForLogo(LogoEffect.GetCurrentAnimatorClipInfo(0)[0].clip.length));
    }

    private void Update()
    {
        // Fires only in game, with no miss effect playing, when RingManager allows a shot, a
        // request is pending and a bullet is ready.
        if (_IngameMenu.gameObject.activeSelf
            && !_MissTextEffect.gameObject.activeSelf
            && RingManager.instance.CanShoot
            && mRequestFire
            && mPreparedBullet != null)
        {
            _AlwaysOnMenu.BestScoreVisibility = false;
            mPreparedBullet.transform.DOKill();

            // Bullet size grows 20% per combo step, capped at 3x; for example combo 3 gives 1.6,
            // so the scale is 0.38 * 1.6 = 0.608, and from combo 10 onward it stays at 1.14.
            float comboScaleGrow = Mathf.Min(1.0f + RingManager.instance.CurrentCombo * 0.2f, 3f);
            float nextScale = GlobalInfo.BallDefaultScale * comboScaleGrow;
            mPreparedBullet.transform.localScale = new Vector3(nextScale, nextScale, nextScale);
            mPreparedBullet.FireBullet();
            // Replaces the fired bullet at once, so mPreparedBullet now points at a fresh pooled
            // one.
            PrepareBullet();
        }

        if (Input.GetMouseButtonDown(0))
        {
            InteracwithScreen();
        }

        mRequestFire = false;
    }

    void SetupSystem()
    {
        int pixelThreshold = EventSystem.current.pixelDragThreshold;
        // Scales the drag threshold by the screen density in steps of 80 dpi; at 320 dpi it is
        // multiplied by 4, and at 100 dpi 1.25 rounds to 1, leaving it unchanged.
        pixelThreshold *= Mathf.RoundToInt(Screen.dpi / 80.0f);
        EventSystem.current.pixelDragThreshold = pixelThreshold;
    }

    /// <summary>
    /// Shows the main menu and returns any waiting bullet to the pool, so nothing can be fired
    /// while paused.
    /// </summary>
    void Pause()
    {
        _MainMenu.gameObject.SetActive(true);
        _IngameMenu.gameObject.SetActive(false);
        if (mPreparedBullet != null)
        {
            mPreparedBullet.ReturnToPool();
            mPreparedBullet = null;
        }
    }

    void Resume(bool prepareBullet)
    {
        // PrepareBullet reads the colour scheme's ball colour, so the game is not resumed before a
        // scheme exists.
        if (mCurrentColorScheme == null) { return; }

        _MainMenu.gameObject.SetActive(false);
        _IngameMenu.gameObject.SetActive(true);
        if (prepareBullet) { PrepareBullet(); }
    }

    void Reborn()
    {
        mRebornTime++;
        Singleton<GameData>.instance.RestoreScore();
        PrepareBullet();
    }

    /// <summary>
    /// Gives up the current attempt: clears the score and reloads the same level, which also resets
    /// the reborn count.
    /// </summary>
    void NotReborn()
    {
        Singleton<GameData>.instance.ResetScore();

        //A little trick
        Singleton<GameData>.instance.ResetScore();
        Singleton<GameData>.instance.AddScore(0);

        StartCoroutine(CRLoadLevel());
    }


    public void OnCompleteLevel()
    {
        // After the complete-text effect, advances the level, loads it after a 0.5 s wait and
        // starts a new colour fade.
        _CompleteTextEffect.StartEffect(() =>
        {
            Singleton<GameData>.instance.IncreaseLevel();
            StartCoroutine(CRLoadLevel(0.5f));
            RandomColor();
        }, 0.3f);
    }

    public void OnLose()
    {
        // Ignores repeated loss reports while paused, while already asking for a reborn, or while
        // the miss effect is still running.
        if (IsPause || _IngameMenu.IsAskingReborn || _MissTextEffect.gameObject.activeSelf)
        {
            return;
        }
        SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.MISS);

        RingManager.instance.GetComboText().StopEffect();
        UIMIssWarning.instance.ShowWarning(true);

        if (mPreparedBullet != null)
        {
            mPreparedBullet.ReturnToPool();
            mPreparedBullet = null;
        }

        _MissTextEffect.StartEffect(() =>
        {
            if (CanReborn)
            {
                // The score is reset before the reborn offer; Reborn later calls
                // GameData.RestoreScore to bring it back.
                Singleton<GameData>.instance.ResetScore();
                _IngameMenu.AskReborn();
            }
            else
            {
                NotReborn();
                // Pausing here means CRLoadLevel, started by NotReborn, finds IsPause true when it
                // finishes and prepares no bullet.
                Pause();
            }
        }, 0.0f);
    }

    /// <summary>
    /// Loads ConfigLevel/0, /1, ... in order and stops at the first missing index, so only an
    /// unbroken run of numbered assets is used; colour schemes load the same way.
    /// </summary>
    void CacheConfig()
    {
        LevelConfigData nextConfig = null;

        bool isContinue =  true;
        do
        {
            nextConfig = Resources.Load<LevelConfigData>("ConfigLevel/" + mConfigList.Count);

            if (null != nextConfig)
            {
                mConfigList.Add(nextConfig);
            }
            else
            {
                isContinue = false;
            }
        }
        while(isContinue);

        mRandomNormalLevelList = Resources.LoadAll<LevelConfigData>("ConfigRandom/Normal/");
        mRandomBossLevelList = Resources.LoadAll<LevelConfigData>("ConfigRandom/Boss/");

        mRandomNormalShapeList = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultNormal/");
        mRandomHardShapeList = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultHard/");
        mRandomHellShapeList = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultHell/");
        mRandomBossShapeList = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultBoss/");
        mRandomBossShapeListFirst3 = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultNormalBoss/");

        isContinue =  true;
        do
        {
            ColorSchemeData nextColor = Resources.Load<ColorSchemeData>("ConfigColor/" + ColorDataList.Count);

            if (null != nextColor)
            {
                ColorDataList.Add(nextColor);
            }
            else
            {
                isContinue = false;
            }
        }
        while(isContinue);
    }

    /// <summary>
    /// Picks a random scheme other than the current one and fades to it.
    /// </summary>
    void RandomColor()
    {
        ColorSchemeData newScheme = null;
        do
        {
            int index = UnityEngine.Random.Range(0, ColorDataList.Count);
            newScheme = ColorDataList[index];

        }while(newScheme == mCurrentColorScheme);
        StartCoroutine(CRLerpBackground(newScheme));
    }

    /// <summary>
    /// Sets the new scheme at once, then fades the skybox from the old colours to black and from
    /// black to the new colours, 0.5 s each, tinting the waiting bullet during the second half. For
    /// example, with 0.3 s left the blend factor is (0.5 - 0.3) / 0.5 = 0.4. With no previous
    /// scheme it just sets the final colours.
    /// </summary>
    IEnumerator CRLerpBackground(ColorSchemeData newScheme)
    {
        ColorSchemeData previousColorScheme = mCurrentColorScheme;
        mCurrentColorScheme = newScheme;

        if (previousColorScheme != null)
        {
            float timeHolder = 0.5f;
            float time = timeHolder;

            while (time > 0.0f)
            {
                RenderSettings.skybox.SetColor("_ColorLow", Color.Lerp(previousColorScheme.BGBottomColor, Color.black, (timeHolder - time) / timeHolder));
                RenderSettings.skybox.SetColor("_ColorHigh", Color.Lerp(previousColorScheme.BGTopColor, Color.black, (timeHolder - time) / timeHolder));
                time -= Time.deltaTime;
                yield return null;
            }

            time = timeHolder;
            while (time > 0.0f)
            {
                RenderSettings.skybox.SetColor("_ColorLow", Color.Lerp(Color.black, mCurrentColorScheme.BGBottomColor, (timeHolder - time) / timeHolder));
                RenderSettings.skybox.SetColor("_ColorHigh", Color.Lerp(Color.black, mCurrentColorScheme.BGTopColor, (timeHolder - time) / timeHolder));

                if (mPreparedBullet != null)
                {
                    mPreparedBullet.SetColor(Color.Lerp(previousColorScheme.BallColor, mCurrentColorScheme.BallColor, (timeHolder - time) / timeHolder));
                }

                time -= Time.deltaTime;
                yield return null;
            }
        }
        // Sets the exact final colours, because the loops stop at a blend factor just under 1.
        RenderSettings.skybox.SetColor("_ColorLow", mCurrentColorScheme.BGBottomColor);
        RenderSettings.skybox.SetColor("_ColorHigh", mCurrentColorScheme.BGTopColor);
    }

    IEnumerator WaitForLogo(float delay)
    {
        // Starts the level load 0.5 s before the logo clip ends, then finishes the reveal 0.5 s
        // later.
        yield return new WaitForSeconds(delay - 0.5f);
        StartCoroutine(CRLoadLevel());
        yield return new WaitForSeconds(0.5f);
        Destroy(LogoEffect.gameObject);
        _MainMenu.gameObject.transform.localScale = Vector3.one;
        _IngameMenu.gameObject.transform.localScale = Vector3.one;
        _AlwaysOnMenu.gameObject.transform.localScale = Vector3.one;
        PopupUI.instance.gameObject.transform.localScale = Vector3.one;

        mInited = true;

        Singleton<GameData>.instance.CheckIncreasePlayday(true);
        // Resumes without a bullet; CRLoadLevel prepares one after its 0.8 s wait, because the
        // game is no longer paused by then.
        Resume(false);
        // Opens the fire-request window for the first time.
        InteracwithScreen();
    }

    IEnumerator CRLoadLevel(float delaytime = 0.0f)
    {
        _AlwaysOnMenu.BestScoreVisibility = true;
        // Levels are numbered from 1; any level past the last hand-made config gets a random one.
        if (Singleton<GameData>.instance.CurrentGameLevel > mConfigList.Count)
        {
            List<RingShapeData> usedShape = new List<RingShapeData>();

            List<int> difficulties = new List<int>(){ 0, 1, 2 };

            UnityEngine.Random.InitState(Singleton<GameData>.instance.CurrentGameLevel * 57624);

            // Every fifth level is a boss level, and all of its rings get difficulty 3.
            if (Singleton<GameData>.instance.CurrentGameLevel % 5 == 0)
            {
                mCurrentConfig = mRandomBossLevelList[UnityEngine.Random.Range(0, mRandomBossLevelList.Length)];

                while(difficulties.Count < mCurrentConfig.RingData.Length)
                {
                    difficulties.Add(3);
                }

                difficulties[0] = 3;
                difficulties[1] = 3;
                difficulties[2] = 3;
            }
            else
            {
                mCurrentConfig = mRandomNormalLevelList[UnityEngine.Random.Range(0, mRandomNormalLevelList.Length)];

                // Fills the rings past the first three with random difficulties from 0 to 2.
                while(difficulties.Count < mCurrentConfig.RingData.Length)
                {
                    difficulties.Add(UnityEngine.Random.Range(0, 3));
                }
            }
            
            // Sorting puts easier difficulties on the lower ring indexes; for example [0, 1, 2, 2,
            // 0] becomes [0, 0, 1, 2, 2].
            difficulties.Sort();

            // SetShape writes into the RingData entries of the chosen config asset, so the shapes
            // picked here stay on that shared config.
            RingInformation[] ringInfoList = mCurrentConfig.RingData;
            for(int i = 0; i < difficulties.Count; i++)
            {
                RingShapeData[] shapeData = null;
                switch(difficulties[i])
                {
                    case 0:
                        shapeData = mRandomNormalShapeList;
                        break;
                    case 1:
                        shapeData = mRandomHardShapeList;
                        break;
                    case 2:
                        shapeData = mRandomHellShapeList;
                        break;
                    case 3:
                        // The first three rings of a boss level draw from the DifficultNormalBoss
                        // shapes, and later rings from the DifficultBoss shapes.
                        if (i <= 2)
                        {
                            shapeData = mRandomBossShapeListFirst3;
                        }
                        else
                        {
                            shapeData = mRandomBossShapeList;
                        }
                        break;
                }

                // Redraws until the shape has not already been used by an earlier ring in this
                // level.
                do
                {
                    ringInfoList[i].SetShape(shapeData[UnityEngine.Random.Range(0, shapeData.Length)]);

                }while(usedShape.Contains(ringInfoList[i].ShapeData));
                usedShape.Add(ringInfoList[i].ShapeData);
            }
            UnityEngine.Random.InitState(System.Environment.TickCount);
        }
        else
        {
            // Uses the config at index level - 1, clamped to the last one.
            mCurrentConfig = mConfigList[Mathf.Min(Singleton<GameData>.instance.CurrentGameLevel - 1, mConfigList.Count - 1)];
        }

        if (delaytime > 0.0f)
        {
            yield return new WaitForSeconds(delaytime);
        }

        //Boss
        if (Singleton<GameData>.instance.CurrentGameLevel % 5 == 0 && Singleton<GameData>.instance.CurrentGameLevel != mLastLoadedLevel)
        {
            BossAppearEffect.Play("BossFight", 0.6f);
            yield return new WaitForSeconds(1.2f);
        }

        // Loads the particle mesh whose resource name matches the config's ParticleMeshType.
        _FlyupParticleRenderer.mesh = Resources.Load<Mesh>("Meshes/" + mCurrentConfig.ParticleMeshType.ToString());

        mRebornTime = 0;
        RingManager.instance.LoadRing(mCurrentConfig);
        mLastLoadedLevel = Singleton<GameData>.instance.CurrentGameLevel;
        yield return new WaitForSeconds(0.8f);
        if (mPreparedBullet == null && !IsPause)
        {
            PrepareBullet();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // mSaveInInterrupt stops a second save when both pause and focus loss report the same
        // interruption; it clears when the app comes back.
        if (pauseStatus && mInited && !mSaveInInterrupt)
        {
            mSaveInInterrupt = true;
            Singleton<SaveGameManager>.instance.Save(true, true);
        }

        if (!pauseStatus)
        {
            mSaveInInterrupt = false;
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus && mInited)
        {
            // Losing focus also restarts the fire-request window.
            InteracwithScreen();
            if (!mSaveInInterrupt)
            {
                mSaveInInterrupt = true;
                Singleton<SaveGameManager>.instance.Save(true, true);
            }
        }
        if (focusStatus)
        {
            mSaveInInterrupt = false;
        }
    }
    
    void OnApplicationQuit()
    {
        if (!mSaveInInterrupt)
        {
            mSaveInInterrupt = true;
            Singleton<SaveGameManager>.instance.Save(true, true);
        }
    }

    /// <summary>
    /// Swaps the waiting bullet for one of the newly selected type, but only in game.
    /// </summary>
    void OnBulletChanged()
    {
        if (IsPause) { return; }
        if (mPreparedBullet != null)
        {
            mPreparedBullet.ReturnToPool();
        }
        PrepareBullet();
    }

    void PrepareBullet()
    {
        // Takes a pooled bullet of the selected type, stops its tweens, places it below the screen
        // at y -6.5 and slides it up to y -1.8 over 0.3 s.
        var nextPreparedBullet = SingletonMono<PoolManager>.instance.GetBullet(Singleton<GameData>.instance.GetSelectedBullet());
        nextPreparedBullet.transform.DOKill();
        nextPreparedBullet.transform.position = new Vector3(0, -6.5f, 0);
        nextPreparedBullet.transform.DOMoveY(-1.8f, 0.3f);
        mPreparedBullet = nextPreparedBullet;

        mPreparedBullet.SetColor(mCurrentColorScheme.BallColor);

        // Plays the idle animation on the new bullet.
        OnComboChanged();
    }

    void OnComboChanged()
    {
        if (mPreparedBullet != null)
        {
            mPreparedBullet.PlayIdle();
        }
    }

    public void RequestFireBullet()
    {
        // Requests count only within Screen.sleepTimeout seconds of the last InteracwithScreen
        // call.
        if (mNextAutoDim <= Time.time)
        {
            return;
        }

        mRequestFire = true;
    }

    void InteracwithScreen()
    {
        mNextAutoDim = Time.time + Screen.sleepTimeout;
    }

    /// <summary>
    /// True once the game has saved during the current interruption.
    /// </summary>
    bool mSaveInInterrupt;
}
