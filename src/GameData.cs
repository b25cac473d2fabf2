/*
 * Keeps the player's saved progress (level, money, score, play days, selected and unlocked
 * bullets) in one SaveData object, which a save manager fills through SetData and reads back
 * through GetData. SetData must run before any other member, because every property and method
 * reads mSaveData or mUnlockedBullet. Changes go through the mutator methods, which fire static
 * events so listeners can refresh. Unlocked bullets live in a list during play and are copied back
 * into the saved array only when GetData is called.
 */
using UnityEngine;
using System.Collections.Generic;
using AFramework;
using System;

public class GameData : Singleton<GameData>, ISaveData
{
    /// <summary>
    /// Public fields so JsonUtility can serialize them; missing JSON fields keep these defaults.
    /// </summary>
    public class SaveData
    {
        public int GameLevel = 1;
        public int Money;
        public int SelectedBullet;
        /// <summary>
        /// Only refreshed from mUnlockedBullet inside GetData; during play the list is the
        /// authoritative copy.
        /// </summary>
        public int[] UnlockedBullet;
        /// <summary>
        /// A computed day number is never negative, so -1 makes the first CheckIncreasePlayday
        /// count as a new day.
        /// </summary>
        public int CurrentDay = -1;
        public int CurrentScore;
        public int BestScore;
        public int PlayDay;
        public int LoseCounter;
        public int PlayCounter;
    }

    /// <summary>
    /// Static, so they outlive any instance; listeners must unsubscribe themselves, and each invoke
    /// is null-checked because the event may have no subscribers.
    /// </summary>
    public static Action EventMoneyChanged;
    public static Action EventLevelChanged;
    public static Action EventScoreChanged;
    public static Action EventBulletUpdated;

    /// <summary>
    /// Holds the score from the last ResetScore so RestoreScore can bring it back; it is not saved.
    /// </summary>
    int mBackupScore;
    List<int> mUnlockedBullet;

    #region Data
    public int CurrentGameLevel
    {
        get { return mSaveData.GameLevel; }
    }

    public int CurrentMoney
    {
        get { return mSaveData.Money; }
    }

    public int CurrentScore
    {
        get
        {
            return mSaveData.CurrentScore;
        }
    }

    public int BestScore
    {
        get { return mSaveData.BestScore; }
    }

    public int LoseCounter
    {
        get { return mSaveData.LoseCounter; }
        set { mSaveData.LoseCounter = value; }
    }

    public int PlayCounter
    {
        get { return mSaveData.PlayCounter; }
        set { mSaveData.PlayCounter = value; }
    }

    /// <summary>
    /// Sets the level without running CheckUnlockBullet, unlike IncreaseLevel.
    /// </summary>
    public void CheatLevel(int level)
    {
        mSaveData.GameLevel = level;
        if (EventLevelChanged != null)
            EventLevelChanged();
    }

    public void IncreaseLevel()
    {
        mSaveData.GameLevel++;
        if (EventLevelChanged != null)
            EventLevelChanged();

        CheckUnlockBullet();
    }

    /// <summary>
    /// Changes nothing and fires no event when funds are short, e.g. Money 5 and amount 10 returns
    /// false.
    /// </summary>
    public bool UseMoney(int amount)
    {
        if (mSaveData.Money >= amount)
        {
            mSaveData.Money -= amount;
            if (EventMoneyChanged != null)
                EventMoneyChanged();
            return true;
        }

        return false;
    }

    public void AddMoney(int amount)
    {
        mSaveData.Money += amount;
        if (EventMoneyChanged != null)
            EventMoneyChanged();
    }

    /// <summary>
    /// Best score follows the current score at once; AddScore(0) just fires the score event.
    /// </summary>
    public void AddScore(int score)
    {
        mSaveData.CurrentScore += score;
        if (mSaveData.CurrentScore > mSaveData.BestScore)
            mSaveData.BestScore = mSaveData.CurrentScore;

        if (EventScoreChanged != null)
            EventScoreChanged();
    }

    /// <summary>
    /// Each call overwrites the backup, so two calls in a row leave a backup of 0.
    /// </summary>
    public void ResetScore()
    {
        mBackupScore = mSaveData.CurrentScore;
        mSaveData.CurrentScore = 0;
    }

    public void RestoreScore()
    {
        mSaveData.CurrentScore = mBackupScore;
    }

    public bool IsBulletUnlocked(int id)
    {
        return mUnlockedBullet.Contains(id);
    }

    /// <summary>
    /// Unlocking also selects the new bullet; the event fires only when the id was not already in
    /// the list.
    /// </summary>
    public void UnlockBullet(int id)
    {
        if (!mUnlockedBullet.Contains(id))
        {
            mUnlockedBullet.Add(id);
            mSaveData.SelectedBullet = id;
            if (EventBulletUpdated != null)
                EventBulletUpdated();
        }
    }

    public int GetSelectedBullet()
    {
        return mSaveData.SelectedBullet;
    }

    /// <summary>
    /// Locked ids are ignored without any event.
    /// </summary>
    public void SelectBullet(int id)
    {
        if(mUnlockedBullet.Contains(id))
        {
            mSaveData.SelectedBullet = id;
            if (EventBulletUpdated != null)
                EventBulletUpdated();
        }
    }

    public int Playday
    {
        get { return mSaveData.PlayDay; }
    }

    /// <summary>
    /// PlayDay counts distinct days on which this ran, not consecutive days; forceCheck runs the
    /// unlock check even on an already counted day.
    /// </summary>
    public void CheckIncreasePlayday(bool forceCheck)
    {
        bool doCheck = forceCheck;
        // Compares whole dates: the day number keeps counting across years.
        int today = (int)(Utility.GetCurrentDate().Date.Ticks / TimeSpan.TicksPerDay);
        if (today != mSaveData.CurrentDay)
        {
            mSaveData.CurrentDay = today;
            mSaveData.PlayDay++;
            doCheck = true;
        }

        if(doCheck)
            CheckUnlockBullet();
    }

    /// <summary>
    /// Unlocks at most one bullet per call and hands itself to the popup as a callback, so any
    /// further eligible bullet is handled when that callback runs.
    /// </summary>
    public void CheckUnlockBullet()
    {
        foreach (BulletConfig config in SingletonMono<GlobalInfo>.instance._BulletConfigData.Data)
        {
            if (IsBulletUnlocked((int)config.BulletId))
                continue;

            if ((config.RequirementType == LockType.Level && mSaveData.GameLevel >= config.RequirementValue) ||
                (config.RequirementType == LockType.PlayDate && mSaveData.PlayDay >= config.RequirementValue))
            {
                UnlockBullet((int)config.BulletId);
                PopupUI.OpenUnlockPopup("You have unlock new bullet!", (int)config.BulletId, CheckUnlockBullet);
                break;
            }
        }
    }
    #endregion

    #region Save
    SaveData mSaveData;

    /// <summary>
    /// Returns the live SaveData instance after syncing the unlocked list into it.
    /// </summary>
    public object GetData()
    {
        mSaveData.UnlockedBullet = mUnlockedBullet.ToArray();
        return mSaveData;
    }
    
    public void RegisterSaveData()
    {
        SaveGameManager.instance.RegisterMandatoryData("gamedata", this);
    }
    
    /// <summary>
    /// Null or empty input gives a fresh SaveData; an empty unlock array becomes one holding bullet
    /// 0, and the level is raised to at least 1.
    /// </summary>
    public void SetData(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            mSaveData = new SaveData();
        }
        else
        {
            mSaveData = JsonUtility.FromJson<SaveData>(data);
        }

        if (mSaveData.UnlockedBullet == null || mSaveData.UnlockedBullet.Length == 0)
        {
            mSaveData.UnlockedBullet = new int[1];
        }

        mUnlockedBullet = new List<int>(mSaveData.UnlockedBullet);

        if (mSaveData.GameLevel <= 0)
            mSaveData.GameLevel = 1;
    }
    #endregion
}
