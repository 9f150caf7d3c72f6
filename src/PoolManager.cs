/*
 * Builds object pools at startup and hands out pooled blocks, bullets, break pieces and effects.
 * Each PoolCacheInfo pairs a prefab with a pre-created count. Awake fills those pools from
 * serialized entries, and one bullet pool per entry of GlobalInfo's bullet config, before any
 * getter is used.
 */
using AFramework;
using UnityEngine;

public class PoolManager : SingletonMono<PoolManager>
{
    [System.Serializable]
    public class PoolCacheInfo
    {
        public PooledObject CacheObject;
        public int CacheNum = 1;

        /// <summary>
        /// Pre-creates CacheNum instances of the prefab in ObjectPool.
        /// </summary>
        public void BuildCache()
        {
            ObjectPool.CachePool(CacheObject, CacheNum);
        }

        public PooledObject GetCache()
        {
            // Takes an object from the pool kept for this prefab.
            return ObjectPool.GetPool(CacheObject).GetObject();
        }
    }

    public BlockObject GetBlock()
    {
        return BlockCache.GetCache() as BlockObject;
    }

    public BlockIndicatorObject GetBlockIndicator()
    {
        return BlockIndicatorCache.GetCache() as BlockIndicatorObject;
    }

    public BulletObject GetBullet(int id)
    {
        // The id is an index into the bullet config, because BulletCaches is built in that same
        // order.
        return BulletCaches[id].GetCache() as BulletObject;
    }

    public BreakObject GetBreak()
    {
        return BreakCache.GetCache() as BreakObject;
    }

    public BreakParticleEffect GetBreakParticle()
    {
        return BreakParticleCache.GetCache() as BreakParticleEffect;
    }

    public BreakObject GetBallBreak()
    {
        return BallBreakCache.GetCache() as BreakObject;
    }

    public ScoreTextEffect GetScoreTextEffect()
    {
        return ScoreTextEffectCache.GetCache() as ScoreTextEffect;
    }

    public PooledParticleObject GetClickEffect()
    {
        return ClickEffectCache.GetCache() as PooledParticleObject;
    }

    public RingExplodeEffect GetRingExplodeEffect()
    {
        return RingExplodeEffectCache.GetCache() as RingExplodeEffect;
    }

    void Awake()
    {
        BlockCache.BuildCache();
        BlockIndicatorCache.BuildCache();

        // Needs GlobalInfo's serialized bullet config; each bullet type gets its own pool with 5
        // instances pre-created.
        BulletConfig[] bulletConfigData = GlobalInfo.instance._BulletConfigData.Data;
        BulletCaches = new PoolCacheInfo[bulletConfigData.Length];
        for (int i = 0; i < bulletConfigData.Length; i++)
        {
            BulletCaches[i] = new PoolCacheInfo();
            BulletCaches[i].CacheObject = bulletConfigData[i].Prefab;
            BulletCaches[i].CacheNum = 5;
            BulletCaches[i].BuildCache();
        }

        BreakCache.BuildCache();
        BreakParticleCache.BuildCache();
        BallBreakCache.BuildCache();
        ScoreTextEffectCache.BuildCache();
        ClickEffectCache.BuildCache();

        RingExplodeEffectCache.BuildCache();
    }

    [SerializeField] private PoolCacheInfo BlockCache;
    [SerializeField] private PoolCacheInfo BlockIndicatorCache;

    /// <summary>
    /// Built in Awake rather than serialized, one entry per bullet config, indexed by bullet id.
    /// </summary>
    private PoolCacheInfo[] BulletCaches;

    [SerializeField] private PoolCacheInfo BreakCache;
    [SerializeField] private PoolCacheInfo BreakParticleCache;
    [SerializeField] private PoolCacheInfo BallBreakCache;

    [SerializeField] private PoolCacheInfo ScoreTextEffectCache;
    [SerializeField] private PoolCacheInfo ClickEffectCache;

    [SerializeField] private PoolCacheInfo RingExplodeEffectCache;
}
