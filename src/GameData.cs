/*
 * Holds the player's persistent progress in one record: level, money, score, best score, play days
 * and bullet unlocks. A save manager reads the record through GetData and fills it through
 * SetData, which must run first. Changes raise static events. Unlocked ids live in a list during
 * play and are copied into the record's array only inside GetData. Raising the level or counting a
 * new play day unlocks at most one bullet per pass, and further passes chain through the unlock
 * popup's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AFramework;

public class GameData : Singleton<GameData>, ISaveData
{
    public class SaveData
    {
        public int GameLevel = 1;
        public int Money;
        /// <summary>
        /// -1 matches no DayOfYear, so the first CheckIncreasePlayday on a fresh record counts a
        /// play day.
        /// </summary>
        public int CurrentDay = -1;
        public int SelectedBullet;
        public int[] UnlockedBullet;
        public int CurrentScore;
        public int BestScore;
        public int PlayDay;
    }
    
    public static Action EventMoneyChanged;
    public static Action EventLevelChanged;
    public static Action EventScoreChanged;
    public static Action EventBulletUpdated;

    /// <summary>
    /// Holds the score cleared by ResetScore so RestoreScore can bring it back; it keeps one value,
    /// so a second reset overwrites it.
    /// </summary>
    private int mBackupScore;

    private List<int> mUnlockedBullet;

    private SaveData mSaveData;

    public int CurrentGameLevel { get { return mSaveData.GameLevel; } }
    public int CurrentMoney { get { return mSaveData.Money; } }
    public int CurrentScore { get { return mSaveData.CurrentScore; } }
    public int BestScore { get { return mSaveData.BestScore; } }

    public void CheatLevel(int level)
    {
        mSaveData.GameLevel = level;
        if (EventLevelChanged != null)
        {
            EventLevelChanged();
        }
    }
    
    public void IncreaseLevel()
    {
        mSaveData.GameLevel++;
        if (EventLevelChanged != null)
        {
            EventLevelChanged();
        }
        CheckUnlockBullet();
    }

    /// <summary>
    /// When the balance is short, returns false and leaves money and listeners untouched; an amount
    /// equal to the balance is allowed.
    /// </summary>
    public bool UseMoney(int amount)
    {
        if (mSaveData.Money >= amount)
        {
            mSaveData.Money -= amount;
            if (EventMoneyChanged != null)
            {
                EventMoneyChanged();
            }
            return true;
        }
        return false;
    }

    public void AddMoney(int amount)
    {
        mSaveData.Money += amount;
        if (EventMoneyChanged != null)
        {
            EventMoneyChanged();
        }
    }
    
    public void AddScore(int score)
    {
        mSaveData.CurrentScore += score;
        // Best score follows the running total, so it rises during play and not only at the end of
        // a run.
        if (mSaveData.CurrentScore > mSaveData.BestScore)
        {
            mSaveData.BestScore = mSaveData.CurrentScore;
        }
        if (EventScoreChanged != null)
        {
            EventScoreChanged();
        }
    }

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

    public void UnlockBullet(int id)
    {
        if (!mUnlockedBullet.Contains(id))
        {
            mUnlockedBullet.Add(id);
            // A newly unlocked bullet becomes the selection at once; an id that is already
            // unlocked changes nothing and raises no event.
            mSaveData.SelectedBullet = id;
            if (EventBulletUpdated != null)
            {
                EventBulletUpdated();
            }
        }
    }

    public int GetSelectedBullet()
    {
        return mSaveData.SelectedBullet;
    }

    public void SelectBullet(int id)
    {
        if (mUnlockedBullet.Contains(id))
        {
            mSaveData.SelectedBullet = id;
            if (EventBulletUpdated != null)
            {
                EventBulletUpdated();
            }
        }
    }

    public int Playday
    {
        get { return mSaveData.PlayDay; }
    }

    public void CheckIncreasePlayday(bool forceCheck)
    {
       

        bool checkUnlock = forceCheck;
        DateTime currentDate = Utility.GetCurrentDate();
        // Any change of day of year counts as one play day however many days passed; for example,
        // day 40 to day 45 adds 1.
        if(currentDate.DayOfYear != mSaveData.CurrentDay)
        {
            mSaveData.CurrentDay = Utility.GetCurrentDate().DayOfYear;
            mSaveData.PlayDay++;
            checkUnlock = true;
        }

        if (checkUnlock)
        {
            CheckUnlockBullet();
        }
    }

    public void CheckUnlockBullet()
    {
        foreach (var bulletData in SingletonMono<GlobalInfo>.instance._BulletConfigData.Data)
        {
            if (IsBulletUnlocked((int)bulletData.BulletId))
            {
                continue;
            }

            // Example: a LevelRequirement bullet with value 5 unlocks once GameLevel reaches 5,
            // and a PlayDate bullet with value 3 unlocks on the third counted day.
            if ((bulletData.RequirementType == LockType.LevelRequirement && mSaveData.GameLevel >= bulletData.RequirementValue)
                || (bulletData.RequirementType == LockType.PlayDate && mSaveData.PlayDay >= bulletData.RequirementValue))
            {
                UnlockBullet((int)bulletData.BulletId);
                PopupUI.OpenUnlockPopup("You have unlock new bullet!", (int)bulletData.BulletId, CheckUnlockBullet);
                // Stops after the first unlock and passes CheckUnlockBullet to the popup as its
                // callback, so the next eligible bullet is handled from there.
                break;
            }
        }
    }

    #region Save Data

    public object GetData()
    {
        mSaveData.UnlockedBullet = mUnlockedBullet.ToArray();
        return mSaveData;
    }

    public void RegisterSaveData()
    {
        Singleton<SaveGameManager>.instance.RegisterMandatoryData("gamedata", this);
    }

    public void SetData(string data)
    {
        if (String.IsNullOrEmpty(data))
        {
            mSaveData = new SaveData();
        }
        else
        {
            mSaveData = JsonUtility.FromJson<SaveData>(data);
        }
        if (mSaveData.UnlockedBullet == null || mSaveData.UnlockedBullet.Length == 0)
        {
            // A missing or empty array is replaced by one holding id 0, so a fresh save starts
            // with bullet 0 unlocked.
            mSaveData.UnlockedBullet = new int[1];
        }
        mUnlockedBullet = new List<int>(mSaveData.UnlockedBullet);
    }

    #endregion
    
   

}
