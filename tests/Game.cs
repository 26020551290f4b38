// Test helpers: boot the game through the host on one data folder, store a game to resume, play pieces, read the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using com.sylato.notification_library;
using Facebook.Unity;
using GoogleMobileAds.Api;
using GooglePlayGames;
using Revmob;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    // GameDataStorage fixes its folder once per process: every test uses this one
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), "metrio-tests");

    // What the game printed (sounds, links, Play Games screens) and logged since the last boot
    public static StringWriter Out = new StringWriter();

    // The host's set-up on Dir; clear wipes the data of an installed app (and the device's notifications and
    // Play Games record), the tutorial stays off unless asked; before runs just before the start
    public static void boot(bool clear = true, bool tutorial = false, Action before = null)
    {
        // The host is set up on Dir before the data is cleared, so the clearing acts on the same
        // folder the game will load from.
        Host.setUp(Dir);
        if (clear)
        {
            PlayerData.clearData();
            // The stored version is set to the current one so that the version check at start
            // finds current data.
            PlayerPrefs.SetInt("DataVersion", PlayerData.m_DataVersion);
            // 0 lets the tutorial run and -1 keeps it off.
            PlayerData.m_TutorialStatus.Value = tutorial ? 0 : -1;
            freshAchievements();
            // Ids 0 and 1 are the morning and afternoon notifications the game schedules.
            Notifier device = new Notifier(null);
            for (int id = 0; id < 2; id++)
            {
                device.stop(id);
                device.setTouched(id, false);
            }
            // Dropping the cached s_Instance means the next Play Games use starts with no record
            // from an earlier test.
            typeof(PlayGamesPlatform).GetField("s_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        // Purchases and ads are switched off on every boot. Tests that want them on set them in
        // before, which runs after this line so its settings stick.
        UnityPurchasing.ApprovePurchases = AdRequest.AdsAvailable = Chartboost.AdsAvailable = RevMob.AdsAvailable = false;
        FB.AppRequestRecipients.Clear();
        // A fixed seed makes the pieces repeat from run to run. A before can reseed.
        UnityEngine.Random.InitState(1);
        if (before != null)
        {
            before();
        }
        // Output is captured only from here on, so whatever before prints is left out of Out.
        Out = new StringWriter();
        Console.SetOut(Out);
        Console.SetError(Out);
        Host.start();
    }

    // The achievement lists are cached in statics and their defaults get unlocked in place
    private static void freshAchievements()
    {
        FieldInfo loaded = typeof(PlayerData<List<AchievementManager.Achievement>>).GetField("m_Loaded", BindingFlags.Instance | BindingFlags.NonPublic);
        FieldInfo completed = typeof(AchievementManager.Achievement).GetField("m_Completed", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (FieldInfo f in typeof(PlayerData).GetFields().Where(f => f.FieldType == loaded.DeclaringType))
        {
            object list = f.GetValue(null);
            // The cached Achievement objects are reused, so their completed flags are reset in
            // place.
            foreach (AchievementManager.Achievement a in ((PlayerData<List<AchievementManager.Achievement>>)list).Value)
            {
                completed.SetValue(a, false);
            }
            // Marking the list as not loaded makes its next Value read it afresh.
            loaded.SetValue(list, false);
        }
    }

    // A game in progress as the game stores it: level by slot, then the pieces to come (two levels: a double)
    public static void store(Dictionary<int, int> board, params int[][] pieces)
    {
        // Marks the stored game as one to resume rather than start anew.
        PlayerData.m_InitializeGame.Value = 0;
        // The board {7: 2} is written as [{"m_Level":2,"m_Id":{"Value":7}}], and an empty board as
        // [].
        GameDataStorage.SaveSerializedDataToFile("PlacedTriangles",
            "[" + string.Join(",", board.Select(t => "{\"m_Level\":" + t.Value + ",\"m_Id\":{\"Value\":" + t.Key + "}}")) + "]");
        PlayerData<List<Trianglemino.Descriptor>> stack = new PlayerData<List<Trianglemino.Descriptor>>("TriangleMinoStack", null);
        stack.Value = pieces.Select(levels =>
        {
            // This is the waiting piece's place, matching the drag start in put and the (0.00,
            // -3.20) in piece().
            Trianglemino.Descriptor d = new Trianglemino.Descriptor(new Vector3(0, -3.2f, -2), 0, 0, null, null);
            // Two levels make a Double. Any other count makes a Simple.
            d.created(levels.Length == 2 ? Trianglemino.Type.Double : Trianglemino.Type.Simple, levels);
            return d;
        }).ToList();
        stack.save();
    }

    // A full board but the free slots: level up on the up slots (even ids), down on the others, so no two touching alike
    public static Dictionary<int, int> full(int up, int down, params int[] free)
    {
        // Ids 0 to 30 without 6, 15 and 22 leave 28 slots. For example, full(1, 2, 12) holds 27
        // triangles.
        return Enumerable.Range(0, 31).Where(id => id != 6 && id != 15 && id != 22 && !free.Contains(id))
            .ToDictionary(id => id, id => id % 2 == 0 ? up : down);
    }

    public static void play()
    {
        click("Play");
    }

    public static void click(string label, float wait = 1)
    {
        // The failure message dumps the screen so the missing button can be seen among what was
        // shown.
        Assert.True(Host.click(label), "no button to press: " + label + "\n" + string.Join("\n", Host.screen()));
        Host.wait(wait);
    }

    public static void sees(params string[] texts)
    {
        List<string> screen = Host.screen();
        foreach (string text in texts)
        {
            Assert.True(screen.Contains("text " + text), "not on screen: " + text + "\n" + string.Join("\n", screen));
        }
    }

    public static void seesNot(string text)
    {
        Assert.DoesNotContain("text " + text, Host.screen());
    }

    // The triangles on the board, e.g. "Triangle 2 on slot 12"
    public static List<string> board()
    {
        // Every triangle line must carry " (" or Substring throws.
        return meshes("Triangle ").Select(l => l.Substring(0, l.IndexOf(" ("))).ToList();
    }

    // The piece's triangles with their positions, e.g. "Piece 1 (0.00, -3.20)"
    public static List<string> piece()
    {
        return meshes("Piece ");
    }

    private static List<string> meshes(string label)
    {
        return Host.screen().Where(l => l.StartsWith("mesh " + label)).Select(l => l.Substring(5)).ToList();
    }

    public static Vector2 slot(int id)
    {
        // The " (" after the id keeps slot 1 from matching slot 12. First throws if the slot is
        // not on screen.
        string line = Host.screen().First(l => l.StartsWith("mesh Slot " + id + " ("));
        // "Slot 12 (1.50, -0.25)" gives 1.50 and -0.25. The invariant culture keeps the decimal
        // point in any locale.
        string[] xy = line.Substring(line.IndexOf('(') + 1).TrimEnd(')').Split(", ");
        return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
    }

    // Drags the waiting piece onto the middle of these slots, then lets the merges play out
    public static void put(params int[] ids)
    {
        // One id aims at that slot's centre, and two ids at their midpoint, for a double.
        Host.drag(0, -3.2f, ids.Average(id => slot(id).x), ids.Average(id => slot(id).y));
        Host.wait(1.5f);
    }
}
