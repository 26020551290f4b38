// The rules and error paths the features rest on.
using System;
using ChartboostSDK;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.sylato.notification_library;
using UnityEngine;
using Xunit;

public class RuleTests
{
    // Score: merged levels x combo multiplier (one more per further level of a chain, one more with an explosion) + exploded levels x 3
    [Fact]
    public void ScoreAndComboMultiplier()
    {
        Game.boot();
        Game.play();
        BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
        Func<string, GamePlayManager.ScorePrefs> score = collected =>
        {
            Triangle.CollectedTriangleList list = new Triangle.CollectedTriangleList();
            foreach (string t in collected.Split(' '))
            {
                // "m2" is a merged level 2 and "x1" an exploded level 1. Only one digit is read,
                // so levels go up to 9.
                list.add(new Triangle.CollectedTriangle(t[0] == 'x' ? Triangle.CollectedTriangle.Type.Exploded : Triangle.CollectedTriangle.Type.Merged, t[1] - '0', new TriangleSlot.ID(0)));
            }
            typeof(GamePlayManager).GetMethod("calculateScore", own).Invoke(GamePlayManager.instance, new object[] { list });
            return (GamePlayManager.ScorePrefs)typeof(GamePlayManager).GetField("m_LastScorePrefs", own).GetValue(GamePlayManager.instance);
        };
        Func<GamePlayManager.ScorePrefs, int[]> figures = p => new[] { p.m_Score, p.m_ComboMultiplier, p.m_Exploded ? 1 : 0, p.m_Merge1Count, p.m_Merge2Count, p.m_Merge3Count, p.m_Merge6Count };
        // 4 x 1 = 4, with no chain.
        Assert.Equal(new[] { 4, 1, 0, 1, 0, 0, 0 }, figures(score("m1 m1 m1 m1")));
        // (3 + 6 + 9) x 3 = 54. The chain 1, 2, 3 gives a multiplier of 1 + 1 + 1.
        Assert.Equal(new[] { 54, 3, 0, 1, 1, 1, 0 }, figures(score("m1 m1 m1 m2 m2 m2 m3 m3 m3")));
        // (18 + 21) x 3 + 1 x 3 = 120. The chain 6, 7 gives 2, and the explosion adds one.
        Assert.Equal(new[] { 120, 3, 1, 0, 0, 0, 1 }, figures(score("m6 m6 m6 m7 m7 m7 x1")));
    }

    // Game over only when no slot is free: a merge on the last free slot frees slots and the game goes on
    [Fact]
    public void MergeOnLastSlotIsNoGameOver()
    {
        Game.boot(before: () => Game.store(Game.full(1, 2, 12), new[] { 2 }));
        Game.play();
        // The level 2 piece lands among level 2 neighbours. 28 triangles become 25 with one level
        // 3, scoring 4 x 2 = 8.
        Game.put(12);
        Assert.Contains("Triangle 3 on slot 12", Game.board());
        Assert.Equal(25, Game.board().Count);
        Game.seesNot("Wow! Amazing!");
        Assert.NotEmpty(Game.piece());
        Assert.Equal(new[] { 8, 0 }, new[] { PlayerData.m_Score.Value, PlayerData.m_InitializeGame.Value });
    }

    // After a game over: the Rate-us question once 8 games are played with a score over 2000 (not an interstitial); an answer is kept
    [Fact]
    public void RateUsAfterEightGamesOver2000()
    {
        Game.boot(before: () =>
        {
            // A level 3 on the last free slot matches no neighbour, so the board is full and the
            // game is over.
            Game.store(Game.full(1, 2, 12), new[] { 3 });
            PlayerData.m_Score.Value = 2100;
            // This game makes the 8th played.
            PlayerData.m_PlayedGameCount.Value = 7;
            // An interstitial could show here, and the test checks that Rate Us comes instead.
            Chartboost.AdsAvailable = true;
        });
        Game.play();
        // Clearing here limits the interstitial check to this game's output.
        Game.Out.GetStringBuilder().Clear();
        Game.put(12);
        Host.wait(12);
        Game.sees("Rate Us!", "Sure, take me there");
        Assert.DoesNotContain("didCloseInterstitial", Game.Out.ToString());
        Game.click("No, thanks");
        Assert.Equal(1, PlayerData.m_RateUsStatus.Value);
    }

    // Pieces: a double only with two free touching slots; frequent board levels first; Garbage avoids the thrown levels
    [Fact]
    public void PieceGeneration()
    {
        // The fixed seed keeps the counts over 200 pieces stable.
        UnityEngine.Random.InitState(5);
        Func<int, int[], int[], List<Trianglemino.Descriptor>> make = (free, levels, thrown) => Enumerable.Range(0, 200)
            .Select(_ => new Trianglemino.Descriptor(Vector3.zero, 0, free, levels.ToList(), thrown.ToList())).ToList();
        Assert.All(make(1, new int[0], new int[0]), d => Assert.Equal(Trianglemino.Type.Simple, d.Type));
        List<Trianglemino.Descriptor> two = make(2, new int[0], new int[0]);
        Assert.Contains(two, d => d.Type == Trianglemino.Type.Double && d.Levels.Length == 2);
        Assert.Contains(two, d => d.Type == Trianglemino.Type.Simple);
        // With levels 1 and 2 thrown, only 3 is left.
        Assert.All(make(4, new int[0], new[] { 1, 2 }).SelectMany(d => d.Levels), l => Assert.Equal(3, l));
        List<int> frequent = make(1, new[] { 5 }, new int[0]).SelectMany(d => d.Levels).ToList();
        Assert.All(frequent, l => Assert.Contains(l, new[] { 1, 2, 3, 5 }));
        // More than 150 of the 200 pieces must take the board's level 5.
        Assert.True(frequent.Count(l => l == 5) > 150, "the board's level is not favoured");

        // After the put only slot 27 is free, so every new piece must be single. Six Garbage uses
        // cost 10 + 14 + 18 + 22 + 26 + 30 = 120.
        Game.boot(before: () => { Game.store(Game.full(1, 2, 12, 27), new[] { 3 }); PlayerData.m_Coins.Value = 1000; });
        Game.play();
        Game.put(12);
        for (int i = 0; i < 6; i++)
        {
            Assert.Single(Game.piece());
            Game.click("Garbage");
        }
    }

    // Prices: Undo with nothing to take back is free; Undo and Garbage rise by 4 a use; a new game sets them back to 10
    [Fact]
    public void PriceRises()
    {
        Game.boot(before: () => { Game.store(new Dictionary<int, int> { [11] = 1, [18] = 1 }, new[] { 1 }, new[] { 1 }, new[] { 3 }); PlayerData.m_Coins.Value = 1000; });
        Game.play();
        // Nothing has been placed yet, so this Undo costs nothing and leaves the price at 10.
        Game.click("Undo");
        Assert.Equal(new[] { 1000, 10 }, new[] { PlayerData.m_Coins.Value, PlayerData.m_UndoActionCurrentPrice.Value });
        for (int i = 0; i < 2; i++)
        {
            Game.put(12);
            Game.click("Undo");
            Game.click("Garbage");
        }
        Game.sees("18");
        // Undo and Garbage each cost 10 and then 14: 1000 - 48 = 952, and both prices end at 18.
        Assert.Equal(new[] { 1000 - 2 * (10 + 14), 18, 18 }, new[] { PlayerData.m_Coins.Value, PlayerData.m_UndoActionCurrentPrice.Value, PlayerData.m_GarbageActionCurrentPrice.Value });
        Game.click("Pause");
        Game.click("Retry");
        Game.click("Yes");
        Game.seesNot("18");
        // Erase is back at 10 too, though the test never used it.
        Assert.Equal(new[] { 10, 10, 10 }, new[] { PlayerData.m_UndoActionCurrentPrice.Value, PlayerData.m_EraseActionCurrentPrice.Value, PlayerData.m_GarbageActionCurrentPrice.Value });
    }

    // Facebook share for coins: at most once in 30 minutes, telling the minutes left
    [Fact]
    public void FacebookShareInterval()
    {
        Game.boot();
        // The share time is stored in PlayerFloatValue as whole seconds from this fixed start.
        int now = (int)(DateTime.UtcNow - new DateTime(2017, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        FacebookManager facebook = FacebookManager.instance;
        Assert.Equal(new[] { 1, 0 }, new[] { facebook.canShare() ? 1 : 0, facebook.waitMinutes() });
        PlayerPrefs.SetInt("PlayerFloatValue", now - 630);
        // 630 seconds is 10.5 minutes, which leaves 19.5 minutes, shown as 19.
        Assert.Equal(new[] { 0, 19 }, new[] { facebook.canShare() ? 1 : 0, facebook.waitMinutes() });
        // At exactly 1800 seconds sharing is allowed again.
        PlayerPrefs.SetInt("PlayerFloatValue", now - 1800);
        Assert.True(facebook.canShare());
    }

    // Notifications: every day at 7:02 and 16:02 (the afternoon one the coin pack), not within 40 minutes of that time
    [Fact]
    public void NotificationTimes()
    {
        Game.boot();
        DateTime now = DateTime.Now;
        foreach (int id in new[] { 0, 1 })
        {
            int hour = id == 0 ? 7 : 16;
            // At 6:30, for example, the morning time is 32 minutes away, so that notification is
            // not scheduled.
            bool due = Math.Abs((now.Date.AddHours(hour).AddMinutes(2) - now).TotalMinutes) >= 40;
            Assert.Equal(due, Notifier.Schedules.ContainsKey(id));
            if (due)
            {
                Notifier.Schedule schedule = Notifier.Schedules[id];
                Assert.Equal(new[] { hour, 2 }, new[] { schedule.Hour, schedule.Minute });
                Assert.Equal(id == 0 ? new[] { 3600, 5400 } : new[] { 3600, 5400, 7200 }, schedule.Repeats);
            }
        }
    }

    // The data version check keeps the data stored under this version (DataVersion covers another version)
    [Fact]
    public void DataVersionCheck()
    {
        Game.boot();
        PlayerData.m_Coins.Value = 999;
        GameDataStorage.SaveSerializedDataToFile("PlacedTriangles", "[]");
        PlayerData.checkDataVersion();
        // "gone" would come back only if the file had been removed.
        Assert.Equal("[]", GameDataStorage.LoadSerializedDataFromFile("PlacedTriangles", "gone"));
        Assert.Equal(999, PlayerData.m_Coins.Value);
    }

    // The undo list survives a restart: Garbage, Erase and a placement are taken back in turn
    [Fact]
    public void UndoListSurvivesReload()
    {
        Game.boot(before: () => { Game.store(new Dictionary<int, int> { [11] = 1, [18] = 2 }, new[] { 1 }, new[] { 2 }, new[] { 3 }); PlayerData.m_Coins.Value = 1000; });
        Game.play();
        Game.put(20);
        Game.click("Erase");
        // This tap erases the triangle on slot 18, which the second Undo brings back.
        Host.tap(0, 0.34f);
        Game.click("Garbage");
        // Booting without clear keeps the stored game and the undo list.
        Game.boot(clear: false);
        Game.play();
        Assert.Equal(new[] { "Triangle 1 on slot 11", "Triangle 1 on slot 20" }, Game.board());
        Assert.Equal(new[] { "Piece 3 (0.00, -3.20)" }, Game.piece());
        Game.click("Undo");
        Assert.Equal(new[] { "Piece 2 (0.00, -3.20)" }, Game.piece());
        Game.click("Undo");
        Assert.Equal(new[] { "Triangle 1 on slot 11", "Triangle 2 on slot 18", "Triangle 1 on slot 20" }, Game.board());
        Game.click("Undo");
        Assert.Equal(new[] { "Triangle 1 on slot 11", "Triangle 2 on slot 18" }, Game.board());
        Assert.Equal(new[] { "Piece 1 (0.00, -3.20)" }, Game.piece());
        Assert.Equal(970, PlayerData.m_Coins.Value);
    }
}
