/*
 * Holds the game's fixed tuning values: grid geometry, triangle levels and chances, action prices
 * and increments, reward amounts, colors and sound effect names. It also has a few small rules
 * that work out coins and whether the rate-us dialog may show from player data. The geometry
 * fields are computed when the class initializes, so changing MapWidth rescales every triangle.
 */
using UnityEngine;

public static class Configs
{
    public static readonly int MapWidth = 4;
    /// <summary>
    /// The radius shrinks as MapWidth grows; with a width of 4 it is 2.72 / 4 = 0.68. Static
    /// initializers run in declaration order, so the lines below must stay after MapWidth and this
    /// line.
    /// </summary>
    public static readonly float TriangleRadius = 2.72f / MapWidth;
    /// <summary>
    /// The horizontal step between neighbouring triangle centres is the radius times cos 30°: 0.68
    /// × 0.866 ≈ 0.589.
    /// </summary>
    public static readonly float HorizontalAdvance = TriangleRadius * Mathf.Cos(30.0f * Mathf.Deg2Rad);
    /// <summary>
    /// sin 30° is 0.5, so the vertical step is half the radius, 0.34 at the current width.
    /// </summary>
    public static readonly float VerticalAdvance = TriangleRadius * Mathf.Sin(30.0f * Mathf.Deg2Rad);

    public static readonly int TriangleFontSize = 110;
    public static readonly float TrianglePadding = 0.1f;

    public static readonly int TriangleMaxLevel = 6;
    public static readonly float FrequentChance = 0.85f;

    public static readonly int ExplodeScoreMultiplier = 3;
    public static readonly int ExplosionTriangleCount = 6;

    public static readonly int UndoActionBasePrice = 10;
    public static readonly int EraseActionBasePrice = 10;
    public static readonly int GarbageActionBasePrice = 10;
    public static readonly int UndoActionPriceIncement = 4;
    public static readonly int EraseActionPriceIncement = 4;
    public static readonly int GarbageActionPriceIncement = 4;

    public static readonly int ShareRewardCoins = 200;
    public static readonly int VideoRewardCoins = 200;
    public static readonly int FacebookTimeIntervalRestriction = 1800; // 1800 seconds = 30 minutes
    public static readonly int UndoStepMaxCount = 10;

    public static readonly int StarterCoinPackSize = 150;

    public static readonly Color32 BackgroundColor = new Color32(28, 38, 53, 255);
    public static readonly Color32 ForegroundColor = new Color32(50, 68, 94, 255);
    public static readonly Color32 AccentIconColor = new Color32(121, 153, 198, 255);
    public static readonly Color32 AccentFontColor = new Color32(97, 245, 255, 255);
    public static readonly Color32 DialogTitleColor = new Color32(30, 39, 53, 255);

    public static readonly Color32[] TriangleColors = new Color32[] {
        new Color32(0x07, 0xff, 0x30, 0xff),
        new Color32(0xf6, 0x27, 0x27, 0xff),
        new Color32(0xff, 0x8a, 0x00, 0xff),
        new Color32(0xc6, 0x00, 0xff, 0xff),
        new Color32(0xff, 0xf6, 0x07, 0xff),
        new Color32(0x00, 0xf0, 0xff, 0xff),
        new Color32(0xff, 0xff, 0xff, 0xff)
    };

    /// <summary>
    /// These take the colors declared above, so they must stay below them. Color32 is a struct, so
    /// the value is copied.
    /// </summary>
    public static readonly Color32 SlotColor = ForegroundColor;
    public static readonly Color32 SlotPlaceColor = AccentIconColor;

    public static int evaluateCoinsFromScore(int score)
    {
        // Integer division truncates: a score of 12 gives 2 coins, and any score below 5 gives 0.
        return score / 5;
    }

    public static int calculateCoinGiftPackage()
    {
        return StarterCoinPackSize;
    }

    public static bool canShowRateUsDialog()
    {
        // All three must hold: a status of zero, at least 8 games played, and a score strictly
        // above 2000.
        return PlayerData.m_RateUsStatus.Value == 0 && PlayerData.m_PlayedGameCount.Value >= 8 && PlayerData.m_Score.Value > 2000;
    }

    public static class Effects
    {
        public static readonly string Rotate = "switch11";
        public static readonly string TriangleGrab = "DM-CGS-32";
        public static readonly string TrianglePlace = "place";
        public static readonly string TrianglePlaceBack = "Menu3B";
        public static readonly string[] TriangleMerge = { "merge0", "merge1", "merge2", "merge3", "merge4", "merge5", "merge6", "merge7", "merge8" };
        public static readonly string Combo2x = "Item2B";
        public static readonly string Combo3x = "Item2B";
        public static readonly string Explosion = "Item5C";
        public static readonly string ButtonRelease = "DM-CGS-21";
    }
}
