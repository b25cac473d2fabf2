/*
 * Builds object pools for blocks, indicators, bullets and effects when it wakes, then hands out
 * pooled instances cast to their component types. Each PoolCacheInfo pairs a prefab with a
 * pre-fill count, and ObjectPool keys the pool by that prefab. The getters therefore rely on Awake
 * having built every pool first. Bullet pools come from the bullet config data rather than from
 * the inspector.
 */
using UnityEngine;

using AFramework;

public class PoolManager : SingletonMono<PoolManager> 
{
    /// <summary>
    /// Pairs a pooled prefab with how many instances to create up front.
    /// </summary>
    [System.Serializable]
    public class PoolCacheInfo
    {
        public PooledObject CacheObject;
        public int CacheNum = 1;

        public void BuildCache()
        {
            ObjectPool.CachePool(CacheObject, CacheNum);
        }

        public PooledObject GetCache()
        {
            // Finds the pool by its prefab, so BuildCache must already have run for this entry.
            return ObjectPool.GetPool(CacheObject).GetObject();
        }
    }

    [SerializeField]
    private PoolCacheInfo BlockCache;

    [SerializeField]
    private PoolCacheInfo BlockIndicatorCache; 

    /// <summary>
    /// Not serialized: Awake fills it with one entry per bullet config, in config order, so the id
    /// passed to GetBullet is a config index.
    /// </summary>
    private PoolCacheInfo[] BulletCaches;

    [SerializeField]
    private PoolCacheInfo BreakCache;
    [SerializeField]
    private PoolCacheInfo BreakParticleCache;

    [SerializeField]
    private PoolCacheInfo BallBreakCache;

   [SerializeField]
   private PoolCacheInfo ScoreTextEffectCache;

   [SerializeField]
   private PoolCacheInfo ClickEffectCache;

   [SerializeField]
   private PoolCacheInfo FruitTrailCache;

   [SerializeField]
   private PoolCacheInfo[] BubbleEffectCache;

   [SerializeField]
   private PoolCacheInfo PaintEffectCache;

   [SerializeField]
   private PoolCacheInfo[] FruitBreakCache;

   [SerializeField]
   private PoolCacheInfo ConfettiFXCache;
   
   /// <summary>
   /// The getters use as, so a prefab whose component is a different type yields null instead of
   /// throwing.
   /// </summary>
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


   public TrailParticleObject GetFruitTrailCache()
   {
      return FruitTrailCache.GetCache() as TrailParticleObject;
   }

   public PooledParticleObject GetBubbleEffect()
   {
      // With ints, Random.Range excludes the upper bound, so three variants give index 0, 1 or 2.
      return BubbleEffectCache[Random.Range(0, BubbleEffectCache.Length)].GetCache() as PooledParticleObject;
   }

   public PooledParticleObject GetPaintEffect()
   {
      return PaintEffectCache.GetCache() as PooledParticleObject;
   }

   /// <summary>
   /// Returns the base PooledObject; the index picks the variant in inspector order and callers
   /// cast as needed.
   /// </summary>
   public PooledObject GetFruitBreakCache(int index)
   {
      return FruitBreakCache[index].GetCache();
   }

   public PooledParticleObject GetConfettiFX()
   {
      return ConfettiFXCache.GetCache() as PooledParticleObject;
   }

   public void RemoveAllConfettiFX()
   {
      // Sends every confetti instance back to its pool in one call.
      ObjectPool.GetPool(ConfettiFXCache.CacheObject).ReturnAll();
   }
   
   void Awake()
    {
        BlockCache.BuildCache();
        BlockIndicatorCache.BuildCache();

        // GlobalInfo must already be set up when this Awake runs.
        BulletConfig []bullets = GlobalInfo.instance._BulletConfigData.Data;

        BulletCaches = new PoolCacheInfo[bullets.Length];

        for(int i = 0; i < bullets.Length; ++i)
        {
            BulletCaches[i] = new PoolCacheInfo();
            BulletCaches[i].CacheObject = bullets[i].Prefab;
            // Each bullet type is pre-filled with five instances.
            BulletCaches[i].CacheNum = 5;
            BulletCaches[i].BuildCache();
        }

        BreakCache.BuildCache();
        BreakParticleCache.BuildCache();
        BallBreakCache.BuildCache();
        ScoreTextEffectCache.BuildCache();
      ClickEffectCache.BuildCache();

      for(int i = 0; i < BubbleEffectCache.Length; ++i)
      {
         BubbleEffectCache[i].BuildCache();
      }

      PaintEffectCache.BuildCache();

      for(int i = 0; i < FruitBreakCache.Length; ++i)
      {
         FruitBreakCache[i].BuildCache();
      }

      ConfettiFXCache.BuildCache();

      FruitTrailCache.BuildCache();
    }
}
