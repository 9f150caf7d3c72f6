/*
 * Builds and tracks the rings of a level. LoadRing totals the blocks across all rings.
 * GenerateRing fills a holder object with pooled blocks and one hidden indicator per block, scales
 * the holder in and hands it to SpinManager to rotate. Each hit reaches OnHitted, which updates
 * progress, score, combo and sound. Once no "Block"-tagged block is left active, OnHitted clears
 * the holder and either builds the next ring or reports the level complete to GameManager.
 * CanShoot is false from the start of a ring build until its scale-in tween ends, and after the
 * last ring.
 */
using DG.Tweening;
using UnityEngine;
using AFramework;
using System;

public class RingManager : ManualSingletonMono<RingManager>
{
    /// <summary>
    /// Raised with the fraction, from 0 to 1, of the level's blocks destroyed so far.
    /// </summary>
    public static Action<float> EventLevelProgressUpdated;
    public static Action EventComboUpdated;

    [SerializeField]
    private CompleteTextEffect _ComboText;

    public CompleteTextEffect GetComboText()
    {
        return _ComboText;
    }

    #region Properties

    public bool CanShoot
    {
        get
        {
            return mReady;
        }
    }

    private int mCurrentCombo;
    public int CurrentCombo
    {
        get
        {
            return mCurrentCombo;
        }
    }

    /// <summary>
    /// Within this class, only this method sets the combo back to zero.
    /// </summary>
    public void ResetCombo()
    {
        mCurrentCombo = 0;

        if (EventComboUpdated != null)
        {
            EventComboUpdated();
        }
    }

    #endregion

    #region Data

    /// <summary>
    /// Child 0 of the ring holder is the indicator parent, so blocks start at child 1, and the
    /// block at sibling index n pairs with indicator n - 1.
    /// </summary>
    const int BlockBeginIndex = 1;

    private bool mReady;
    private int mCurrentIndex;
    private LevelConfigData mCurrentConfig;
    private GameObject mRingHolder;

    /// <summary>
    /// Starts at 1 so CurrentProgress does not divide by zero before LoadRing runs.
    /// </summary>
    private int mLevelMaxBlock = 1;
    private int mLevelRemainBlock;
    public float CurrentProgress
    {
        get
        {
            // Example: 20 blocks with 15 left gives 1 - 0.75 = 0.25.
            return 1 - Mathf.Clamp01((float)mLevelRemainBlock / mLevelMaxBlock);
        }
    }

    #endregion

    #region Function Unity

    protected override void Awake()
    {
        base.Awake();

        // Created once; the Indicator child is added first so it sits at index 0.
        mRingHolder = new GameObject("RingHolder");
        mRingHolder.transform.position = new Vector3(0f, 2.8f, 0f);
        var iter = new GameObject("Indicator");
        iter.transform.SetParent(mRingHolder.transform);
        iter.transform.localPosition = Vector3.zero;

        _ComboText.gameObject.SetActive(false);
    }

    #endregion

    public void LoadRing(LevelConfigData config)
    {
        mCurrentConfig = config;

        mLevelMaxBlock = 0;
        // The maximum counts every block of every ring, dead ones included, so progress runs
        // across the whole level.
        for (int i = 0; i < mCurrentConfig.RingData.Length; i++)
        {
            mLevelMaxBlock += mCurrentConfig.RingData[i].ShapeData.BlockCount;
        }
        mLevelRemainBlock = mLevelMaxBlock;
        if (EventLevelProgressUpdated != null)
        {
            EventLevelProgressUpdated(CurrentProgress);
        }

        GenerateRing(0);
    }

    private void GenerateRing(int index, float delay = 0.8f)
    {
        mReady = false;
        mCurrentIndex = index;

        var iter = mCurrentConfig.RingData[mCurrentIndex];

        var shapeData = iter.ShapeData;
        var indicatorHolder = mRingHolder.transform.GetChild(0);

        // These loops clear the previous ring and only end because ReturnToPool takes each object
        // out of the holder.
        while (indicatorHolder.childCount > 0)
        {
            indicatorHolder.GetChild(0).GetComponent<BlockIndicatorObject>().ReturnToPool();
        }

        while (mRingHolder.transform.childCount > BlockBeginIndex)
        {
            mRingHolder.transform.GetChild(BlockBeginIndex).GetComponent<BlockObject>().ReturnToPool();
        }
        mRingHolder.transform.localRotation = Quaternion.Euler(shapeData.GetHolderRotation());

        for (int i = 0; i < shapeData.BlockCount; i++)
        {
            var block = SingletonMono<PoolManager>.instance.GetBlock();
            block.transform.SetParent(mRingHolder.transform);
            block.transform.localPosition = shapeData.GetBlockPosition(i);
            block.transform.localScale = shapeData.GetBlockScale(i);
            block.transform.localRotation = Quaternion.Euler(shapeData.GetBlockRotation(i));

            var blockMat = Resources.Load<Material>("ConfigMaterial/" + shapeData.GetBlockMaterial(i));
            var breakMat = Resources.Load<Material>("ConfigMaterial/" + shapeData.GetBreakMaterial(i));

            // RedDead blocks are tagged "Dead" and do not need to be destroyed for the ring to
            // count as cleared.
            block.gameObject.tag = shapeData.GetBlockMaterial(i) != eBlockMaterial.RedDead ? "Block" : "Dead";

            block.SetData(Resources.Load<Mesh>("Meshes/" + shapeData.GetBlockType(i)),
                            Resources.Load<Mesh>("LowMeshes/" + shapeData.GetBlockType(i)),
                            blockMat, breakMat);

            var blockIndicator = SingletonMono<PoolManager>.instance.GetBlockIndicator();
            blockIndicator.transform.SetParent(mRingHolder.transform.GetChild(0));
            // Each indicator takes its block's world position and stays hidden until OnHitted
            // shows it.
            blockIndicator.transform.position = block.transform.position;
            blockIndicator.transform.localScale = Vector3.one;
            blockIndicator.gameObject.SetActive(false);
        }

        // The holder stays inactive at zero scale until the tween delay passes; mReady turns true
        // only after the 0.8 s scale-in.
        mRingHolder.gameObject.SetActive(false);
        mRingHolder.transform.localScale = Vector3.zero;
        mRingHolder.transform.DOScale(1f, 0.8f).SetDelay(delay).OnStart(() =>
        {
            mRingHolder.gameObject.SetActive(true);
        }).OnComplete(() =>
        {
            mReady = true;
        });

        // SpinManager resets its axis curves for this ring and rotates the same holder object.
        ManualSingletonMono<SpinManager>.instance.LoadData(mRingHolder, iter);
    }

    public void OnHitted(BlockObject obj, int hitCount)
    {
        mLevelRemainBlock--;
        if (EventLevelProgressUpdated != null)
        {
            EventLevelProgressUpdated(CurrentProgress);
        }

        // Shows the indicator paired with the hit block, found by its sibling index minus one.
        mRingHolder.transform.GetChild(0).GetChild(obj.transform.GetSiblingIndex() - BlockBeginIndex).gameObject.SetActive(true);
        obj.gameObject.SetActive(false);

        ManualSingletonMono<SoundManager>.instance.PlayBreakSFX(hitCount);

        // Points scale with level and hit count: level 3 with a hitCount of 2 gives 6, shown as
        // "+6" floating one unit up.
        int point = Singleton<GameData>.instance.CurrentGameLevel * hitCount;
        Singleton<GameData>.instance.AddScore(point);
        SingletonMono<PoolManager>.instance.GetScoreTextEffect().Play(obj.transform.position + new Vector3(0f, 0f, -1f),
            obj.transform.position + new Vector3(0f, 1f, -1f), "+" + point);

        // Only a hitCount of 2 extends the combo.
        if (hitCount == 2)
        {
            mCurrentCombo++;
            _ComboText.SetText("Combo x" + mCurrentCombo);
            _ComboText.StartEffect(null, 0f);
            if (EventComboUpdated != null)
            {
                EventComboUpdated();
            }
        }

        // A ring is cleared when no child tagged "Block" is still active; hit blocks stay parented
        // but inactive, and dead blocks never hold it back.
        bool isComplete = true;
        for (int i = BlockBeginIndex; i < mRingHolder.transform.childCount; i++)
        {
            var child = mRingHolder.transform.GetChild(i);

            if (child.gameObject.activeSelf && child.tag == "Block")
            {
                isComplete = false;
                break;
            }
        }

        if (isComplete)
        {
            //Return indicator to pool
            var indicatorHolder = mRingHolder.transform.GetChild(0);
            // Returns the indicators first, then every block, breaking any dead block still
            // standing before it goes back to the pool.
            while (indicatorHolder.childCount > 0)
            {
                indicatorHolder.GetChild(0).GetComponent<PooledObject>().ReturnToPool();
            }

            //Deactivate all remain deadly block
            while (mRingHolder.transform.childCount > BlockBeginIndex)
            {
                var child = mRingHolder.transform.GetChild(BlockBeginIndex).GetComponent<BlockObject>();

                if (child.CompareTag("Dead") && child.gameObject.activeSelf)
                {
                    child.BreakBlock(Vector3.zero);
                }

                child.ReturnToPool();
            }

            //Check if next index available, Generate new ring if true
            if (mCurrentIndex < mCurrentConfig.RingData.Length - 1)
            {
                // If this was not the last ring, the next one is built with the default 0.8 s
                // delay.
                ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.CLEAR);
                GenerateRing(mCurrentIndex + 1);
            }
            else
            {
                // On the last ring, firing stops and GameManager is told the level is done; in
                // both cases the explode effect then plays at the holder position.
                ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.CLEAR_ALL);
                mReady = false;
                ManualSingletonMono<GameManager>.instance.OnCompleteLevel();
            }

            //Effect
            SingletonMono<PoolManager>.instance.GetRingExplodeEffect().Play(mRingHolder.transform.position);
        }
    }

    /// <summary>
    /// Breaks every active "Block" block of the current ring and scores each one as a single hit.
    /// </summary>
    public void DestroyRing()
    {
        int ringIndex = mCurrentIndex;
        // The index check stops the loop once the final OnHitted clears this ring and builds the
        // next, so blocks of the new ring are left alone.
        for (int i = BlockBeginIndex; i < mRingHolder.transform.childCount && mCurrentIndex == ringIndex; i++)
        {
            var child = mRingHolder.transform.GetChild(i);

            if (child.gameObject.activeSelf && child.tag == "Block")
            {
                child.GetComponent<BlockObject>().BreakBlock(Vector3.zero);
                OnHitted(child.GetComponent<BlockObject>(), 1);
            }
        }
    }
}
