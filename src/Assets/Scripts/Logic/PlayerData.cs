/*
 * Keeps the game's player values as static fields, each built once when the class loads from a key
 * string and a default. They cover the current scene, settings, score, coins, action prices and
 * usage counts, merge, combo and explosion tallies, five achievement lists and their records.
 * checkDataVersion compares a stored version number with the compiled one. On a mismatch it wipes
 * every PlayerPrefs key and the contents of the save directory, then records the new number. The
 * achievement defaults come from private builder methods that return a new list of ascending
 * thresholds on each call, so every achievement field starts with its own list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class PlayerData
{
    /// <summary>
    /// Compiled data format number; raising it makes the next checkDataVersion call wipe saved data
    /// wherever the stored number differs.
    /// </summary>
    public static readonly int m_DataVersion = 5;
    /// <summary>
    /// Stored counterpart of m_DataVersion. Its default of 0 never equals 5, so a device with
    /// nothing stored yet also goes through the wipe on its first check.
    /// </summary>
    private static PlayerIntValue m_LastDataVersion = new PlayerIntValue("DataVersion", 0);

    public static PlayerStringValue m_CurrentScene = new PlayerStringValue("CurrentScene", string.Empty);
    public static PlayerIntValue m_NotificationsEnabled = new PlayerIntValue("NotificationsEnabled", 1);
    public static PlayerIntValue m_StartupFromNotificationCount0 = new PlayerIntValue("StartupFromNotificationCount0", 0);
    public static PlayerIntValue m_StartupFromNotificationCount1 = new PlayerIntValue("StartupFromNotificationCount1", 0);
    public static PlayerIntValue m_Score = new PlayerIntValue("Score", 0);
    public static PlayerIntValue m_Highscore = new PlayerIntValue("Highscore", 0);
    /// <summary>
    /// New players start with the configured starter pack amount of coins rather than zero.
    /// </summary>
    public static PlayerIntValue m_Coins = new PlayerIntValue("Coins", Configs.StarterCoinPackSize);
    public static PlayerIntValue m_Mute = new PlayerIntValue("MuteSounds", 0);
    /// <summary>
    /// Unlike the counters around it, this flag defaults to 1.
    /// </summary>
    public static PlayerIntValue m_InitializeGame = new PlayerIntValue("InitializeGame", 1);

    public static PlayerIntValue m_RemoveAdsBought = new PlayerIntValue("RemoveAdsBought", 0);

    public static PlayerIntValue m_TutorialStatus = new PlayerIntValue("TutorialStatus", 0);
    public static PlayerIntValue m_RateUsStatus = new PlayerIntValue("RateUsStatus", 0);

    /// <summary>
    /// Each current action price starts at its configured base price.
    /// </summary>
    public static PlayerIntValue m_UndoActionCurrentPrice = new PlayerIntValue("UndoActionCurrentPrice", Configs.UndoActionBasePrice);
    public static PlayerIntValue m_EraseActionCurrentPrice = new PlayerIntValue("EraseActionCurrentPrice", Configs.EraseActionBasePrice);
    public static PlayerIntValue m_GarbageActionCurrentPrice = new PlayerIntValue("GarbageActionCurrentPrice", Configs.GarbageActionBasePrice);

    public static PlayerIntValue m_PlayedGameCount = new PlayerIntValue("PlayedGameCount", 0);
    public static PlayerIntValue m_UndoActionUsedCount = new PlayerIntValue("UndoActionUsedCount", 0);
    public static PlayerIntValue m_GarbageActionUsedCount = new PlayerIntValue("GarbageActionUsedCount", 0);
    public static PlayerIntValue m_EraseActionUsedCount = new PlayerIntValue("EraseActionUsedCount", 0);

    public static PlayerIntValue m_Merge1Count = new PlayerIntValue("Merge1Count", 0);
    public static PlayerIntValue m_Merge2Count = new PlayerIntValue("Merge2Count", 0);
    public static PlayerIntValue m_Merge3Count = new PlayerIntValue("Merge3Count", 0);
    public static PlayerIntValue m_Merge4Count = new PlayerIntValue("Merge4Count", 0);
    public static PlayerIntValue m_Merge5Count = new PlayerIntValue("Merge5Count", 0);
    public static PlayerIntValue m_Merge6Count = new PlayerIntValue("Merge6Count", 0);
    public static PlayerIntValue m_Combo2XCount = new PlayerIntValue("Combo2XCount", 0);
    public static PlayerIntValue m_Combo3XCount = new PlayerIntValue("Combo3XCount", 0);
    public static PlayerIntValue m_ExplosionCount = new PlayerIntValue("ExplosionCount", 0);

    /// <summary>
    /// The key strings tell the stored values apart. Each list default is built by its own method,
    /// so no two fields share a list instance.
    /// </summary>
    public static PlayerData<List<AchievementManager.Achievement>> m_MergeAchievements = new PlayerData<List<AchievementManager.Achievement>>("MergeAchievements", mergeAchievementDefaultValues());
    public static PlayerData<List<AchievementManager.Achievement>> m_ScoreAchievements = new PlayerData<List<AchievementManager.Achievement>>("ScoreAchievements", scoreAchievementDefaultValues());
    public static PlayerData<List<AchievementManager.Achievement>> m_ExplosionAchievements = new PlayerData<List<AchievementManager.Achievement>>("ExplosionAchievements", explosionAchievementDefaultValues());
    public static PlayerData<List<AchievementManager.Achievement>> m_Combo2XAchievements = new PlayerData<List<AchievementManager.Achievement>>("Combo2XAchievements", combo2XAchievementDefaultValues());
    public static PlayerData<List<AchievementManager.Achievement>> m_Combo3XAchievements = new PlayerData<List<AchievementManager.Achievement>>("Combo3xAchievements", combo3XAchievementDefaultValues());

    public static PlayerIntValue m_MergeRecord = new PlayerIntValue("MergeRecord", 0);
    public static PlayerIntValue m_ScoreRecord = new PlayerIntValue("ScoreRecord", 0);
    public static PlayerIntValue m_ExplosionRecord = new PlayerIntValue("ExplosionRecord", 0);
    public static PlayerIntValue m_Combo2XRecord = new PlayerIntValue("Combo2XRecord", 0);
    public static PlayerIntValue m_Combo3XRecord = new PlayerIntValue("Combo3XRecord", 0);

    /// <summary>
    /// Example: a device that last stored version 4 reads 4, which differs from 5. It loses every
    /// PlayerPrefs key and save file, and then 5 is stored, so later calls do nothing. The number
    /// is written only after clearData has run.
    /// </summary>
    public static void checkDataVersion()
    {
        if (m_LastDataVersion.Value != m_DataVersion)
        {
            clearData();
            m_LastDataVersion.Value = m_DataVersion;
        }
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, then empties the save directory. Each top-level file is
    /// deleted and each subdirectory is removed recursively, while the directory itself stays. When
    /// the directory does not exist, only the PlayerPrefs part runs. An IO exception from any entry
    /// leaves the method early, so the entries after it remain.
    /// </summary>
    static public void clearData()
    {
        PlayerPrefs.DeleteAll();

        var directory = new DirectoryInfo(GameDataStorage.SavingDirectory);
        if (directory.Exists)
        {
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }
    }

    /// <summary>
    /// Twelve merge tiers, ids 01 to 12, with thresholds rising from 1 to 10000. A new list is
    /// returned on every call.
    /// </summary>
    static private List<AchievementManager.Achievement> mergeAchievementDefaultValues()
    {
        return new List<AchievementManager.Achievement>
        {
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_01", 1),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_02", 5),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_03", 10),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_04", 25),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_05", 50),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_06", 100),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_07", 250),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_08", 500),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_09", 1000),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_10", 2500),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_11", 5000),
            new AchievementManager.Achievement("MERGE_ACHIEVEMENT_ID_12", 10000),
        };
    }

    /// <summary>
    /// Eleven score tiers, with thresholds from 10 up to 100000. This is one tier fewer than the
    /// other lists and on a larger scale.
    /// </summary>
    static private List<AchievementManager.Achievement> scoreAchievementDefaultValues()
    {
        return new List<AchievementManager.Achievement>
        {
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_01", 10),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_02", 100),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_03", 250),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_04", 500),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_05", 1000),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_06", 2500),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_07", 5000),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_08", 10000),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_09", 25000),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_10", 50000),
            new AchievementManager.Achievement("SCORE_ACHIEVEMENT_ID_11", 100000),
        };
    }

    /// <summary>
    /// Explosion tiers use the same twelve thresholds as the merge list, 1 to 10000, under their
    /// own ids.
    /// </summary>
    static private List<AchievementManager.Achievement> explosionAchievementDefaultValues()
    {
        return new List<AchievementManager.Achievement>
        {
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_01", 1),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_02", 5),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_03", 10),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_04", 25),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_05", 50),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_06", 100),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_07", 250),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_08", 500),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_09", 1000),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_10", 2500),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_11", 5000),
            new AchievementManager.Achievement("EXPLOSION_ACHIEVEMENT_ID_12", 10000),
        };
    }

    /// <summary>
    /// Twelve 2x combo tiers with the same 1 to 10000 thresholds as the merge list.
    /// </summary>
    static private List<AchievementManager.Achievement> combo2XAchievementDefaultValues()
    {
        return new List<AchievementManager.Achievement>
        {
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_01", 1),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_02", 5),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_03", 10),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_04", 25),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_05", 50),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_06", 100),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_07", 250),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_08", 500),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_09", 1000),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_10", 2500),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_11", 5000),
            new AchievementManager.Achievement("COMBO2X_ACHIEVEMENT_ID_12", 10000),
        };
    }

    /// <summary>
    /// Twelve 3x combo tiers, again with thresholds from 1 to 10000.
    /// </summary>
    static private List<AchievementManager.Achievement> combo3XAchievementDefaultValues()
    {
        return new List<AchievementManager.Achievement>
        {
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_01", 1),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_02", 5),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_03", 10),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_04", 25),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_05", 50),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_06", 100),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_07", 250),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_08", 500),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_09", 1000),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_10", 2500),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_11", 5000),
            new AchievementManager.Achievement("COMBO3X_ACHIEVEMENT_ID_12", 10000),
        };
    }


}
