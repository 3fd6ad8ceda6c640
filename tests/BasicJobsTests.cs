/*
 * Tests small standalone parts of the game: the queued-change event types, the client/server data
 * comparer, the debug overlay, environment settings, image tinting, list shuffling, the splash
 * scene load and the eased progress bar. Each test builds an inactive root with the SceneTest
 * helpers and wires its components before activating it, so their startup code sees complete
 * references. It then steps frames with Frames and checks the visible state. The base class
 * destroys the roots after each test, and the tests run one at a time because they share the
 * global player loop, the log callback and the active scene.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BasicJobsTests : SceneTest
{
    [Fact]
    public void UIEventQueuesChangesMadeWhileRaised()
    {
        var ev = new UIEvent();
        var calls = new List<string>();
        System.Action late = () => calls.Add("late");
        System.Action once = null;
        // once removes itself and adds late while the event is being raised. The expected list
        // shows that neither change affects the running Invoke, because late is not called in the
        // first round. Both changes are in place for the second round.
        once = () => { calls.Add("once"); ev -= once; ev += late; };
        ev += once;

        ev.Invoke();
        ev.Invoke();

        Assert.Equal(new[] { "once", "late" }, calls);
    }

    [Fact]
    public void UIEventOfTPassesItsArgumentAndQueuesChanges()
    {
        var ev = new UIEvent<int>();
        var calls = new List<int>();
        System.Action<int> late = v => calls.Add(-v);
        System.Action<int> once = null;
        // Adding and then removing late inside the same raise must cancel out. The expected result
        // is only 1, so Invoke(2) reaches neither handler, which means the queued changes are
        // applied in order.
        once = v => { calls.Add(v); ev -= once; ev += late; ev -= late; };
        ev += once;

        ev.Invoke(1);
        ev.Invoke(2);

        Assert.Equal(new[] { 1 }, calls);
    }

    [Fact]
    public void DataComparerStartLogsTheSampleDifferences()
    {
        string logged = null;
        // Only the last message is kept, so the assertion checks the final log line written while
        // DataComparer starts.
        Application.LogCallback capture = (text, stack, type) => logged = text;
        Application.logMessageReceived += capture;
        GameObject go = Root("Comparer");
        go.AddComponent<DataComparer>();
        go.SetActive(true);
        // One frame lets Start run on the newly active object.
        Frames(1);
        Application.logMessageReceived -= capture;

        // Each differing list element appears on its own line, as its list name and index, with
        // the client and server values joined by <>.
        Assert.Equal("Diff between client&server:\nLista[0].:abba<>xyzzy\nLista[1].:dabba<>xxxxx\nListb[0].:1<>2\n", logged);

        var a = new DataComparer.TestClass { A = "1", Lista = new List<string> { "x", "y" } };
        var b = new DataComparer.TestClass { A = "2", Lista = new List<string> { "x" } };
        bool equal;
        // When the list lengths differ, the expected text gives the counts in brackets, [2]<>[1],
        // instead of per-element lines, and the shared "x" is not listed.
        Assert.Equal("A:1<>2\nLista:[2]<>[1]\n", DataComparer.DifferenceToString(DataComparer.DetailedCompare(a, b), out equal));
        Assert.False(equal);
    }

    [Fact]
    public void DebugOverlayShowsTextOnlyWhileEnabled()
    {
        GameObject go = Root("Overlay");
        DebugOverlay overlay = go.AddComponent<DebugOverlay>();
        overlay.Text = go.AddComponent<TextMeshProUGUI>();
        overlay.Display = Child(go, "Display");
        // Setting Enabled before activation is not enough: after one frame Display is still
        // expected to be hidden until Enable is called.
        overlay.Enabled = true;
        go.SetActive(true);
        Frames(1);

        Assert.False(overlay.Display.activeSelf);
        // Text added before Enable is dropped, which is why the final text holds only a and b.
        overlay.AddText("dropped");
        overlay.Enable();
        overlay.SetText("a");
        overlay.AddText("b");

        Assert.True(overlay.Display.activeSelf);
        // SetText replaces the text, and AddText appends on a new line.
        Assert.Equal("a\nb", overlay.Text.text);
    }

    [Fact]
    public void EnvironmentSettingsResetInAPlayerBuild()
    {
        GameObject go = Root("Environment");
        EnvironmentSettings settings = go.AddComponent<EnvironmentSettings>();
        // Both values are set to the opposite of their expected result. No frame is stepped, so
        // the reset must happen during activation itself.
        settings.LocalServer = true;
        settings.ShowWelcomePopup = false;
        go.SetActive(true);

        Assert.False(settings.LocalServer);
        Assert.True(settings.ShowWelcomePopup);
    }

    [Fact]
    public void ImageColorControllerAppliesItsColorOnChange()
    {
        GameObject go = Root("Tinted");
        Image image = go.AddComponent<Image>();
        image.color = new Color(1, 0, 0);
        ImageColorController controller = go.AddComponent<ImageColorController>();
        go.SetActive(true);

        // The controller picks up the image's existing red on activation, but a later change to
        // Color reaches the image only after a frame.
        Assert.Equal(new Color(1, 0, 0), controller.Color);
        controller.Color = new Color(0, 0, 1);
        Frames(1);
        Assert.Equal(new Color(0, 0, 1), image.color);
    }

    [Fact]
    public void ShuffleKeepsTheItemsInAnotherOrder()
    {
        // A fixed seed makes the shuffle repeatable, so the NotEqual check cannot fail by chance.
        Random.InitState(7);
        var list = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        list.Shuffle();

        Assert.NotEqual(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, list);
        // Sorting back to 0 to 9 proves that the shuffle only reorders, with no item lost or
        // duplicated.
        list.Sort();
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, list);
    }

    [Fact]
    public void SplashLoadsMainKeepingPersistentObjects()
    {
        GameObject kept = Root("Kept");
        // Kept is marked to survive scene loads, while the Splash root belongs to the old scene
        // and is expected to go with it.
        Object.DontDestroyOnLoad(kept);
        GameObject go = Root("Splash");
        go.SetActive(true);
        go.AddComponent<Splash>().LoadMainScene();
        // Two frames give the load time to finish. Unity's overloaded equality makes a destroyed
        // object compare equal to null.
        Frames(2);

        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.True(go == null);
        Assert.True(kept != null);
    }

    [Fact]
    public void ProgressbarEasesTheMaskTowardValue()
    {
        GameObject go = Root("Bar");
        (go.transform as RectTransform).sizeDelta = new Vector2(200, 20);
        Progressbar bar = go.AddComponent<Progressbar>();
        bar.m_text = go.AddComponent<Text>();
        GameObject mask = Child(go, "Mask");
        bar.m_mask = mask.transform as RectTransform;
        Child(mask, "Fill");
        // A Value of 0.5 on a 200-wide bar targets a 100-wide mask. After one frame the mask is
        // only partway (1 to 99), and after 30 more frames it has eased to 100 within one decimal
        // place.
        bar.Value = 0.5f;
        bar.Status = "5/10";
        go.SetActive(true);

        Frames(1);
        float early = bar.m_mask.sizeDelta.x;
        Frames(30);

        Assert.InRange(early, 1f, 99f);
        Assert.Equal(100f, bar.m_mask.sizeDelta.x, 1);
        // The fill under the mask keeps the bar's full 200 width, so the mask crops it rather than
        // shrinking it.
        Assert.Equal(200f, (mask.transform.GetChild(0) as RectTransform).sizeDelta.x);
        Assert.Equal("5/10", bar.m_text.text);
    }
}
