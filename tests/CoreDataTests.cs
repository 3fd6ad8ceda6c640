/*
 * Tests the data and persistence core: the logo animation timing, local notification scheduling,
 * saving and reloading GameProgress, CSV parsing into typed rows through DataTable, loading the
 * game tables and the doubler and spin rules. Tests that need player state first start a
 * GameProgress with StartGameProgress, which makes GameProgress.Current, its Settings and the
 * Economy and GameData singletons available. Log output is captured through
 * Application.logMessageReceived to observe platform calls and parse failures. The handler is
 * removed again afterwards so later tests do not collect stray messages.
 */
using System.Collections.Generic;
using System.Globalization;
using BT.GameShared;
using UnityEngine;
using Xunit;

public class CoreDataTests : SceneTest
{
    /// <summary>
    /// Other is marked Fallback. The parse test expects unknown enum text such as Nope to become
    /// Other instead of failing the row.
    /// </summary>
    public enum Kind { A, B, [Fallback] Other }

    /// <summary>
    /// The fields cover every column type the parser is tested on. The CSV column Unknown has no
    /// matching field, yet rows still parse.
    /// </summary>
    public class Row : BaseRow
    {
        public int I; public int? NI; public uint U; public long L; public ulong UL; public float F; public double D;
        public string S; public Kind K; public Kind? NK; public string[] SA; public Kind[] KA; public List<float> LF;
        public List<int> LI; public int[] IA; public Vector2 V; public bool B; public Color C;
        /// <summary>
        /// Set by PostProcess to the number of rows kept. The test expects 2, which shows the hook
        /// sees the table after bad lines are dropped.
        /// </summary>
        public static int Processed;

        public static void PostProcess(DataTable<Row> table) { Processed = table.Data.Count; }
    }

    /// <summary>
    /// Builds the hierarchy Splash/Canvas/Logo with the animation and records each OnAnimationEnd
    /// call as an entry in ended. VideoShown is stored in the settings before activation so the
    /// animation reads it at startup.
    /// </summary>
    CytavikLogoAnimation Logo(bool videoShown, out GameObject root, out List<bool> ended)
    {
        StartGameProgress().Settings.VideoShown = videoShown;
        root = Root("Splash");
        var logo = Child(Child(root, "Canvas"), "Logo").AddComponent<CytavikLogoAnimation>();
        logo.m_audio = new AudioClip();
        var calls = ended = new List<bool>();
        logo.OnAnimationEnd.AddListener(() => calls.Add(true));
        root.SetActive(true);
        return logo;
    }

    [Fact]
    public void LogoSkipsAtOnceWhenVideoWasShown()
    {
        // With VideoShown false, the animation ends within two frames and destroys the whole
        // Splash root.
        Logo(false, out GameObject root, out List<bool> ended);
        Frames(2);
        Assert.Single(ended);
        Assert.True(root == null);
    }

    [Fact]
    public void LogoPlaysFourSecondsWithSound()
    {
        // At 0.1 s per frame, 30 frames is 3 s and the sound is still playing. 15 more frames
        // bring the total to 4.5 s, past the end: the listener has fired once and the root is
        // gone.
        var logo = Logo(true, out GameObject root, out List<bool> ended);
        Frames(30);
        Assert.Empty(ended);
        Assert.True(logo.GetComponent<AudioSource>().isPlaying);
        Frames(15);
        Assert.Single(ended);
        Assert.True(root == null);
    }

    [Fact]
    public void NotificationsAreSetAndAllResetThroughTheIndexInSettings()
    {
        Settings settings = StartGameProgress().Settings;
        var log = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        try
        {
            GameObject go = Root("Notifications");
            // Each SetNotification takes the next index from the settings, starting at 1, and
            // converts seconds to milliseconds. The second call therefore uses index 2 and 90000
            // ms, leaving the saved index at 3.
            go.AddComponent<LocalNotifications>().SetNotification(60, "Title", "One");
            go.GetComponent<LocalNotifications>().SetNotification(90, "Title", "Two");
            Assert.Equal(3, settings.AndroidNotificationIndex);
            Assert.Contains(log, l => l.Contains("UnityNotificationManager.SetNotification(2, 90000, Title, Two"));

            // A new instance starts at index 1, so the saved index tells it what to cancel.
            log.Clear();
            // Both earlier indices, 1 and 2, are cancelled, and the saved index goes back to 1.
            Root("Later").AddComponent<LocalNotifications>().ResetAllNotifications();
            Assert.Equal(1, settings.AndroidNotificationIndex);
            Assert.Equal(2, log.FindAll(l => l.Contains("CancelNotification(")).Count);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
        }
    }

    [Fact]
    public void ProgressIsSavedOnQuitAndLoadedOnNextStart()
    {
        GameProgress first = StartGameProgress();
        // This value is beyond the 32-bit range, so it checks that Cash round-trips through the
        // save as a BigInt.
        GameProgress.Current.Cash = 123456789012L;
        first.Settings.Sound = false;
        // Quit writes the save. The first object is then destroyed so the next GameProgress must
        // load from the same save folder.
        Application.Quit();
        Object.Destroy(first.gameObject);
        Frames(1);

        GameObject go = Root("GameProgress");
        var progress = go.AddComponent<GameProgress>();
        var calls = new List<int>();
        // A listener added before activation waits for initialization to finish, while one added
        // afterwards runs at once. The result is 1 then 2, with nothing called before activation.
        progress.AddInitializationCompleteListener(() => calls.Add(1));
        Assert.Empty(calls);
        go.SetActive(true);
        progress.AddInitializationCompleteListener(() => calls.Add(2));
        Assert.Equal(new[] { 1, 2 }, calls);

        Assert.Equal((BigInt)123456789012L, GameProgress.Current.Cash);
        Assert.False(progress.Settings.Sound);
        // The loaded progress is also the player that the Economy engine works on.
        Assert.Same(GameProgress.Current, Economy.Engine.Player);
    }

    [Fact]
    public void DataTableParsesEveryFieldTypeAndDropsBadLines()
    {
        // Row 2 holds the awkward values: 12.75 in an int column, a quoted string with a comma,
        // doubled quotes and a newline, an unknown enum, empty items in ;-separated lists, and an
        // RGBA hex colour. The lines with I = x, L = y and V = 7 each fail one cell and are
        // dropped, and the blank line is skipped.
        string csv = "I,NI,U,L,UL,F,D,S,K,NK,SA,KA,LF,LI,IA,V,B,C,Unknown\r\n"
            + "12.75,,7,-3.9,9,1.5,2.5,\"a,\"\"b\"\"\nc\",Nope,B,x;;y,A;B,1;2,1;;2,3;4,1.5;2;9,TRUE,FF8800FF,z\r\n"
            + "x,,1,1,1,1,1,s,A,A,,,,,,,0,00000000,\n\n"
            + "-1,5,0,,0,0,0,,B,B,,,,,,,0,FFFFFFFF,\n"
            + "1,,1,y,1,1,1,s,A,A,,,,,,,0,00000000,\n"
            + "1,,1,1,1,1,1,s,A,A,,,,,,7,0,00000000,\n";
        var log = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A German culture uses a comma as its decimal separator. Switching to it checks that 1.5
        // and 2.5 are still read with a dot.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        List<Row> rows;
        try
        {
            rows = new DataTable<Row>(csv).Data;
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal(2, rows.Count);
        Assert.Equal(2, Row.Processed);
        Assert.Contains(log, l => l.Contains("column \"I\" failed on row 3"));
        Assert.Contains(log, l => l.Contains("column \"L\" failed"));
        Assert.Contains(log, l => l.Contains("column \"V\" failed"));
        Row r = rows[0];
        // 12.75 and -3.9 are truncated toward zero to 12 and -3, and the empty NI stays null.
        Assert.Equal((12, (int?)null, 7u, -3L, 9ul, 1.5f, 2.5), (r.I, r.NI, r.U, r.L, r.UL, r.F, r.D));
        Assert.Equal("a,\"b\"\nc", r.S);
        // Nope falls back to Other, and TRUE parses as true.
        Assert.Equal((Kind.Other, (Kind?)Kind.B, true), (r.K, r.NK, r.B));
        // String arrays keep the empty item between ;; whereas LI drops it, so 1;;2 becomes 1, 2.
        Assert.Equal(new[] { "x", "", "y" }, r.SA);
        Assert.Equal(new[] { Kind.A, Kind.B }, r.KA);
        Assert.Equal(new List<float> { 1, 2 }, r.LF);
        Assert.Equal(new List<int> { 1, 2 }, r.LI);
        Assert.Equal(new[] { 3, 4 }, r.IA);
        Assert.Equal((1.5f, 2f), (r.V.x, r.V.y));
        // FF8800FF is read as RGBA bytes divided by 255: red 1, green 0x88/255, blue 0, alpha 1.
        Assert.Equal((1f, 0x88 / 255f, 0f, 1f), (r.C.r, r.C.g, r.C.b, r.C.a));
        // Empty cells give default values: L is 0, S is null and SA is an empty array.
        Assert.Equal((5, 0L, (string)null, 0), (rows[1].NI, rows[1].L, rows[1].S, rows[1].SA.Length));
    }

    [Fact]
    public void GameTablesLoadFromResources()
    {
        StartGameProgress();
        EconomyData data = GameData.Instance.Data;
        Assert.Equal(6, data.Spinner.Count);
        Assert.True(data.GameConfiguration.DoublerDuration > 0);
        SYRIVO.GameShared.Area area = Economy.Model.GetAreaWithCode(1);
        Assert.Equal(("Old Town", "Bakery"), (area.Name, area.Businesses[0].Name));
    }

    [Fact]
    public void DoublerPurchasesAndSpinsFollowTheRules()
    {
        StartGameProgress();
        PlayerData player = GameProgress.Current;
        SpinnerLogic spinner = Economy.Spinner;
        GameConfigurationRow config = GameData.Instance.Data.GameConfiguration;
        // Cash one below the cost is refused. Adding the missing 1 makes the exact cost enough,
        // and the purchase leaves 0.
        player.Cash = config.DoublerCashCost - 1;
        player.HardCurrency = config.DoublerHardCurrencyCost;
        player.Spins = 1;

        Assert.False(spinner.PurchaseDoublerWithCash());
        player.Cash += 1;
        long before = Economy.Engine.EpochSeconds;
        Assert.True(spinner.PurchaseDoublerWithCash());
        Assert.Equal((BigInt)0, player.Cash);
        Assert.InRange(player.SpinnerDoublerActivated, before, Economy.Engine.EpochSeconds);
        // A second purchase while the doubler is active is refused, even with enough hard
        // currency.
        Assert.False(spinner.PurchaseDoublerWithHardCurrency());

        // Bought one duration ago: expired, so the spin clears it.
        player.SpinnerDoublerActivated -= config.DoublerDuration;
        // The spin returns a sector index from 0 to 5, uses the only spin and clears the expired
        // activation to 0. With no spins left, Spin returns -1.
        Assert.InRange(spinner.Spin(), 0, 5);
        Assert.Equal((0, 0L), (player.Spins, player.SpinnerDoublerActivated));
        Assert.Equal(-1, spinner.Spin());

        // Hard currency is checked the same way: one short fails, and the exact cost succeeds and
        // leaves 0.
        player.HardCurrency -= 1;
        Assert.False(spinner.PurchaseDoublerWithHardCurrency());
        player.HardCurrency += 1;
        Assert.True(spinner.PurchaseDoublerWithHardCurrency());
        Assert.Equal(0, player.HardCurrency);
    }
}
