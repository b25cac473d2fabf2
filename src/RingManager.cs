/*
 * Builds a level as a sequence of rings of blocks under one rotating holder, and tracks hits,
 * score, combo and progress. When a ring is cleared it moves to the next ring or ends the level.
 * LoadRing counts the hittable blocks and builds ring 0. GenerateRing fills the holder from the
 * pools and hands it to SpinManager. OnHitted updates progress, score and combo and checks whether
 * the ring is done. The holder's child 0 holds the indicators and the blocks follow from index 1,
 * in the same order as their indicators, which OnHitted relies on.
 */
using UnityEngine;

using AFramework;
using PrimitivePlus;
using DG.Tweening;
using System;

public class RingManager : ManualSingletonMono<RingManager> 
{
   public static System.Action<float> EventLevelProgressUpdated;
   public static System.Action EventComboUpdated;

    [SerializeField]
    private CompleteTextEffect _ComboText;

    /// <summary>
    /// Index into mCurrentConfig.RingData of the ring now shown.
    /// </summary>
    int mCurrentIndex;
    LevelConfigData mCurrentConfig;
    GameObject mRingHolder;

    /// <summary>
    /// Sibling index of the first block under the holder; index 0 is the indicator holder created
    /// in Awake.
    /// </summary>
    const int BlockBeginIndex = 1;
    
    /// <summary>
    /// False while a ring scales in and after the last ring is cleared; read through CanShoot.
    /// </summary>
    bool mReady;
   
   private int mCurrentCombo;

    /// <summary>
    /// Starts at 1 so CurrentProgress never divides by zero before a level is loaded.
    /// </summary>
    private int mLevelMaxBlock = 1;
    /// <summary>
    /// Lowered once for each OnHitted call.
    /// </summary>
    private int mLevelRemainBlock;
    
   protected override void Awake()
    {
      base.Awake();
        mRingHolder = new GameObject("RingHolder");
        mRingHolder.transform.position = new Vector3(0, 2.8f, 0);

        // Created before any block is parented, so it stays child 0 of the holder.
        GameObject IndicatorHolder = new GameObject("Indicator");
        IndicatorHolder.transform.SetParent(mRingHolder.transform);
        IndicatorHolder.transform.localPosition = Vector3.zero;

      _ComboText.gameObject.SetActive(false);
   }


   public CompleteTextEffect GetComboText()
   {
      return _ComboText;
   }

   public bool CanShoot
    {
        get
        {
            return mReady;
        }
    }

    public int CurrentCombo
    {
        get
        {
            return mCurrentCombo;
        }
    }

   public void ResetCombo()
   {
      mCurrentCombo = 0;

      if(EventComboUpdated != null)
      {
         EventComboUpdated();
      }
   }

    public float CurrentProgress
    {
        get
        {
            // For example, 20 hittable blocks with 5 left gives 1 - 0.25 = 0.75.
            return 1.0f - Mathf.Clamp01(mLevelRemainBlock / (float)(mLevelMaxBlock));
        }
    }

   /// <summary>
   /// The total counts every ring's blocks except the RedDead ones, which are never hit.
   /// </summary>
   public void LoadRing(LevelConfigData config)
    {
        mCurrentConfig = config;

        mLevelMaxBlock = 0;

        for(int i = 0; i < mCurrentConfig.RingData.Length; ++i)
        {
            RingShapeData shape = mCurrentConfig.RingData[i].ShapeData;
            for(int j = 0; j < shape.BlockCount; ++j)
            {
                if(shape.GetBlockMaterial(j) != eBlockMaterial.RedDead)
                    mLevelMaxBlock++;
            }
        }

        // Remaining equals the maximum here, so the first progress report is 0.
        mLevelRemainBlock = mLevelMaxBlock;

        if(EventLevelProgressUpdated != null)
        {
            EventLevelProgressUpdated(CurrentProgress);
        }

        GenerateRing(0);
    }

   void GenerateRing(int index, float delay = 0.8f)
    {
        // Shooting is blocked until the scale-in tween finishes.
        mReady = false;
        mCurrentIndex = index;

        RingInformation info = mCurrentConfig.RingData[mCurrentIndex];
        RingShapeData shape = info.ShapeData;

        Transform IndicatorHolder = mRingHolder.transform.GetChild(0);

        // This loop and the next rely on ReturnToPool taking each child out of the holder;
        // otherwise childCount would never drop.
        while(IndicatorHolder.childCount > 0)
        {
            IndicatorHolder.GetChild(0).GetComponent<BlockIndicatorObject>().ReturnToPool();
        }

        while(mRingHolder.transform.childCount > BlockBeginIndex)
        {
            mRingHolder.transform.GetChild(BlockBeginIndex).GetComponent<BlockObject>().ReturnToPool();
        }

        mRingHolder.transform.localRotation = Quaternion.Euler(shape.GetHolderRotation());

        for(int i = 0; i < shape.BlockCount; ++i)
        {
            BlockObject block = PoolManager.instance.GetBlock();
            block.transform.SetParent(mRingHolder.transform);
            block.transform.localPosition = shape.GetBlockPosition(i);
            block.transform.localScale = shape.GetBlockScale(i);
            block.transform.localRotation = Quaternion.Euler(shape.GetBlockRotation(i));

            // Materials, meshes and low meshes are loaded from Resources by the enum value's name.
            Material mat = Resources.Load<Material>("ConfigMaterial/" + shape.GetBlockMaterial(i));

            // Fruit types from Fruit_Apple_G to Fruit_Watermelon use a material named after the type instead
            // of the configured one. They also get an optional second material with the "_1"
            // suffix.
            if(shape.GetBlockType(i) >= PrimitivePlusType.Fruit_Apple_G && shape.GetBlockType(i) <= PrimitivePlusType.Fruit_Watermelon)
            {
                mat = Resources.Load<Material>("ConfigMaterial/" + shape.GetBlockType(i));
            }

            Material[] normalMats = new Material[]
            {
                mat
            };

            if(shape.GetBlockType(i) >= PrimitivePlusType.Fruit_Apple_G && shape.GetBlockType(i) <= PrimitivePlusType.Fruit_Watermelon)
            {
                Material mat2 = Resources.Load<Material>("ConfigMaterial/" + shape.GetBlockType(i) + "_1");

                if(mat2 != null)
                {
                    normalMats = new Material[]
                    {
                        mat,
                        mat2
                    };
                }
            }                

            Material breakMat = Resources.Load<Material>("ConfigMaterial/" + shape.GetBreakMaterial(i));

            // The tag decides ring completion: only Block-tagged blocks must be hit, matching the
            // RedDead exclusion in LoadRing.
            block.gameObject.tag = shape.GetBlockMaterial(i) == eBlockMaterial.RedDead ? "Dead" : "Block";

            block.SetData(shape.GetBlockType(i), Resources.Load<Mesh>("Meshes/" + shape.GetBlockType(i)), Resources.Load<Mesh>("LowMeshes/" + shape.GetBlockType(i)), normalMats, breakMat);

            BlockIndicatorObject indi = PoolManager.instance.GetBlockIndicator();
            indi.transform.SetParent(IndicatorHolder);
            indi.transform.position = block.transform.position;
            indi.transform.localScale = Vector3.one;
            // Placed at its block's world position and kept hidden until that block is hit.
            indi.gameObject.SetActive(false);
        }
        
        // The holder is hidden at zero scale, and the tween shows it when it starts. With the
        // default 0.8 s delay the ring appears at 0.8 s and is ready at 1.6 s.
        mRingHolder.gameObject.SetActive(false);  
        mRingHolder.transform.localScale = Vector3.zero;

        mRingHolder.transform.DOScale(Vector3.one, 0.8f).SetDelay(delay).OnStart(() => 
        {
            mRingHolder.gameObject.SetActive(true);
        }).OnComplete(() => 
        {
            mReady = true;
        });

        SpinManager.instance.LoadData(mRingHolder, info);        
    }

   public void OnHitted(BlockObject obj, int hitCount)
   {
      mLevelRemainBlock--;

      if(EventLevelProgressUpdated != null)
      {
         EventLevelProgressUpdated(CurrentProgress);
      }

      // A block at sibling index n has its indicator at n - 1; for example, the block at index 3
      // shows indicator 2.
      mRingHolder.transform.GetChild(0).GetChild(obj.transform.GetSiblingIndex() - BlockBeginIndex).gameObject.SetActive(true);    
      obj.gameObject.SetActive(false);


        if(obj.IsFruit())
        {
         // Fruit sounds are indexed from Fruit_Apple_G, so the fruit types must be in order in the enum,
         // matching FruitSFX.
         SoundManager.instance.PlayBreakSFX((int)obj.GetBlockType() - (int)PrimitivePlusType.Fruit_Apple_G, hitCount);
        }
        else
        {
         // Non-fruit blocks use the first fruit sound slot.
         SoundManager.instance.PlayBreakSFX(0, hitCount);
        }


        // For example, level 4 with hitCount 2 scores 8 and shows "+8".
        int scoreget = GameData.instance.CurrentGameLevel * hitCount;

        GameData.instance.AddScore(scoreget);

      PoolManager.instance.GetScoreTextEffect().Play(obj.transform.position + new Vector3(0, 0, -1.0f), obj.transform.position + new Vector3(0, 1.0f, -1.0f), "+" + scoreget);

      // Only a hitCount of exactly 2 raises the combo; ResetCombo is the only place it drops.
      if(hitCount == 2)
      {
         mCurrentCombo++;

         _ComboText.SetText("Combo x" + mCurrentCombo);
         _ComboText.StartEffect(null, 0);

         if(EventComboUpdated != null)
         {
            EventComboUpdated();
         }
      }

      //check complete
      bool hasActiveBlock = false;

      for(int i = BlockBeginIndex; i < mRingHolder.transform.childCount; ++i)
      {
         var child = mRingHolder.transform.GetChild(i);

            // Hidden blocks and Dead-tagged blocks do not keep the ring alive.
            if(child.gameObject.activeSelf && child.tag == "Block")
            {
                hasActiveBlock = true;
                break;
            }
      }

        if(!hasActiveBlock)
        {
            Transform IndicatorHolder = mRingHolder.transform.GetChild(0);

            while(IndicatorHolder.childCount > 0)
            {
                IndicatorHolder.GetChild(0).GetComponent<PooledObject>().ReturnToPool();
            }        

            while(mRingHolder.transform.childCount > BlockBeginIndex)
            {
                BlockObject block = mRingHolder.transform.GetChild(BlockBeginIndex).GetComponent<BlockObject>();

                // Any Dead blocks still shown are broken before every block goes back to the pool.
                if(block.tag == "Dead" && block.gameObject.activeSelf)
                {
                    block.BreakBlock(Vector3.zero, hitCount);
                }

                block.ReturnToPool();
            }

            // Rings remain, so the next one is built; the last ring triggers level completion
            // instead.
            if(mCurrentIndex < mCurrentConfig.RingData.Length - 1)
            {
                GenerateRing(mCurrentIndex + 1);
            }
            else
            {
                SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.CLEAR_ALL);

                mReady = false;
                GameManager.instance.OnCompleteLevel();
            }                   
        }            
   }

   /// <summary>
   /// Goes through OnHitted for each active block with hitCount 1. It stops once OnHitted has
   /// cleared this ring, so the next ring built under the same holder is left whole.
   /// </summary>
   public void DestroyRing()
   {
       // On the last ring the index never changes, but the cleared holder keeps only the indicator
       // holder, so the childCount test ends the loop.
       int ringIndex = mCurrentIndex;
       for(int i = BlockBeginIndex; i < mRingHolder.transform.childCount && mCurrentIndex == ringIndex; ++i)
      {
         var child = mRingHolder.transform.GetChild(i);

            if(child.gameObject.activeSelf && child.tag == "Block")
            {
                // The block is broken first, then OnHitted hides it and counts the hit.
                child.GetComponent<BlockObject>().BreakBlock(Vector3.zero, 1);
                OnHitted(child.GetComponent<BlockObject>(), 1);
            }
      }  
   }
}
