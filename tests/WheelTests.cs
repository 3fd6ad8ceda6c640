/*
 * Builds the spinner screen by hand for each test: six sectors, each with a steal variant, a swipe
 * handler on a camera, a sliding trainee, the doubler button with its yes/no purchase popup, an
 * Audio source and a PopupFactory. The constructor gives the player one spin and wires every
 * reference while the roots are inactive. It then activates them together and steps one frame so
 * startup has run before any test. The tests drive the wheel with simulated swipes, button clicks
 * and taps, then check the won sector, the spin count, the trainee position, the sector texts and
 * the doubler state.
 */
using System;
using BT.GameShared;
using Tmp = TMPro.TextMeshProUGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The wheel as the scene holds it, with the doubler, its popup, Audio and PopupFactory.
public class WheelTests : SceneTest
{
    /// <summary>
    /// These references are set once by the constructor and used directly by the tests.
    /// </summary>
    readonly Spinner m_spinner;
    readonly SwipeToSpin m_swipe;
    readonly TraineeAnimator m_trainee;
    readonly SpinnerDoubler m_doubler;

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// Creates a child marker at the given height. The trainee's moving item and hidden position
    /// sit at -100, and its showing position at 0.
    /// </summary>
    static RectTransform At(GameObject parent, float y)
    {
        var t = (RectTransform)Child(parent, "At" + y).transform;
        t.anchoredPosition = new Vector2(0f, y);
        return t;
    }

    public WheelTests()
    {
        StartGameProgress();
        GameProgress.Current.Spins = 1;
        GameObject root = Root("Spinner");
        m_spinner = root.AddComponent<Spinner>();
        m_spinner.DoublerSign = Child(root, "Sign");
        m_spinner.SpinButton = Add<Button>(root, "SpinButton");
        GameObject hub = Child(root, "Hub");
        // Six sectors: AssertWheelOnTheOneWonSector takes each one to cover 60 degrees.
        m_spinner.Sectors = new SpinnerSector[6];
        for (int i = 0; i < 6; i++)
        {
            SpinnerSector s = m_spinner.Sectors[i] = Add<SpinnerSector>(hub, "Sector" + i);
            GameObject g = s.gameObject;
            (s.Icon, s.Value, s.Background) = (Add<Image>(g, "Icon"), Add<Tmp>(g, "Value"), Add<SpriteRenderer>(g, "Background"));
            s.TextShuffler = s.Value.gameObject.AddComponent<TextShuffler>();
            s.PaperBackground = Child(g, "Paper");
            // Paper starts off, so the test can see which sectors turn it on from their config.
            s.PaperBackground.SetActive(false);
            s.Highlight = Add<SpriteRenderer>(g, "Highlight").gameObject;
            // Distinct sprite objects let Assert.Same tell which one a sector shows.
            StealSector steal = Add<StealSector>(g, "Steal");
            (steal.Icon, steal.Background, steal.HighlightedBackground) = (new Sprite(), new Sprite(), new Sprite());
        }
        m_swipe = m_spinner.SwipeToSpin = Add<SwipeToSpin>(Add<Camera>(root, "Camera").gameObject, "Swipe");
        Add<Tmp>(m_swipe.gameObject, "DebugText");
        m_swipe.Hub = hub;
        m_swipe.HubCenter = Add<Image>(hub, "Center");
        // Equal minimum and maximum fix every spin at 1 s, which the frame counts below rely on.
        m_swipe.SpinningTimeMin = m_swipe.SpinningTimeMax = 1f;
        m_trainee = m_spinner.TraineeAnimator = Add<TraineeAnimator>(root, "Trainee");
        GameObject t = m_trainee.gameObject;
        (m_trainee.MovingItem, m_trainee.HiddenPosition, m_trainee.ShowingPosition) = (At(t, -100f), At(t, -100f), At(t, 0f));
        // A 0.5 s slide takes five frames of 0.1 s; the tests step six frames before expecting the
        // trainee in place.
        m_trainee.Duration = 0.5f;

        GameObject popup = Root("Popup");
        YesNoPopup yesNo = popup.AddComponent<YesNoPopup>();
        (yesNo.TitleText, yesNo.YesText, yesNo.NoText) = (Add<Tmp>(popup, "Title"), Add<Tmp>(popup, "YesText"), Add<Tmp>(popup, "NoText"));
        (yesNo.YesButton, yesNo.NoButton, yesNo.CancelButton) = (Add<Button>(popup, "Yes"), Add<Button>(popup, "No"), Add<Button>(popup, "Cancel"));
        GameObject d = Add<Button>(root, "Doubler").gameObject;
        m_doubler = d.AddComponent<SpinnerDoubler>();
        (m_doubler.Active, m_doubler.Inactive, m_doubler.TimerText) = (Child(d, "Active"), Child(d, "Inactive"), Add<Tmp>(d, "Timer"));
        m_doubler.DoublerPurchasePopup = yesNo;

        GameObject audio = Root("Audio");
        audio.AddComponent<AudioSource>();
        // This clip name is the one the doubler test expects to be playing after a click.
        audio.AddComponent<Audio>().Clips = new[] { new AudioClip { name = "ui/general/ui_select" } };
        GameObject popups = Root("Popups");
        // The shop is an inactive root. The doubler test counts PopupFactory's children to see
        // whether the shop was opened.
        popups.AddComponent<PopupFactory>().IapShopPopup = Root("Shop");
        foreach (GameObject go in new[] { root, popup, audio, popups })
        {
            go.SetActive(true);
        }
        // One frame runs startup, so the sectors show their config before any test acts.
        Frames(1);
    }

    float TraineeY
    {
        get { return m_trainee.MovingItem.anchoredPosition.y; }
    }

    /// <summary>
    /// Drags from (100, 0) to the point on the same 100-unit circle turned by the given degrees.
    /// For example, 90 gives (0, 100), a quarter turn in one drag event.
    /// </summary>
    void Swipe(float degrees)
    {
        Input.mousePosition = new Vector3(100f, 0f, 0f);
        m_swipe.OnBeginDrag(null);
        float r = degrees * Mathf.Deg2Rad;
        m_swipe.OnDrag(new PointerEventData { position = new Vector2(100f * Mathf.Cos(r), 100f * Mathf.Sin(r)) });
        m_swipe.OnEndDrag(null);
    }

    void AssertWheelOnTheOneWonSector()
    {
        // Exactly one sector must be highlighted, and the hub must be within half a degree of -60
        // times its index; sector 2, for example, rests at -120 degrees.
        Assert.Single(m_spinner.Sectors, s => s.IsHighlighted());
        int won = Array.FindIndex(m_spinner.Sectors, s => s.IsHighlighted());
        Assert.InRange(Mathf.DeltaAngle(m_swipe.Hub.transform.eulerAngles.z, -won * 60f), -0.5f, 0.5f);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FastSwipeOrSpinButtonSpinsToTheWonSector(bool swipe)
    {
        if (swipe)
        {
            Swipe(90f);
        }
        else
        {
            m_spinner.SpinButton.onClick.Invoke();
        }
        // 55 frames are 5.5 s, enough for the 1 s spin. The single spin is used and the trainee
        // ends at its shown position 0.
        Frames(55);
        AssertWheelOnTheOneWonSector();
        Assert.Equal(0, GameProgress.Current.Spins);
        Assert.Equal(0f, TraineeY, 3);
    }

    [Fact]
    public void SpinLocksTheButtonAndSwipeUntilItEnds()
    {
        GameProgress.Current.Spins = 2;
        // A drag is begun before the button is pressed. During the spin the button is disabled and
        // the later swipe starts nothing, so only one of the two spins is used.
        Input.mousePosition = new Vector3(100f, 0f, 0f);
        m_swipe.OnBeginDrag(null);
        m_spinner.SpinButton.onClick.Invoke();
        Frames(5);
        Assert.False(m_spinner.SpinButton.interactable);
        Swipe(90f);
        Frames(50);
        Assert.Equal(1, GameProgress.Current.Spins);
        AssertWheelOnTheOneWonSector();
        Assert.True(m_spinner.SpinButton.interactable);
    }

    [Fact]
    public void SpinStartsWhereTheWheelIs()
    {
        // The spin is started directly. Checking frame by frame at 60 fps, the first visible turn
        // must be between 1 and 100 degrees, so the wheel moves on from its current angle.
        m_swipe.StartSpinning(300f);
        float moved = 0f;
        for (int i = 0; i < 5 && moved == 0f; i++)
        {
            Frames(1, 1f / 60f);
            moved = Mathf.DeltaAngle(0f, m_swipe.Hub.transform.eulerAngles.z);
        }
        Assert.InRange(moved, 1f, 100f);
    }

    [Fact]
    public void SlowSwipeCoastsWithoutSpinning()
    {
        // A 5 degree drag turns the hub without starting a spin. After 2 s it has coasted to
        // between 20 and 180 degrees, no spin is used and no sector is won.
        Swipe(5f);
        Frames(20);
        Assert.InRange(m_swipe.Hub.transform.eulerAngles.z, 20f, 180f);
        Assert.Equal(1, GameProgress.Current.Spins);
        Assert.DoesNotContain(m_spinner.Sectors, s => s.IsHighlighted());
    }

    [Fact]
    public void TapHighlightsTheTouchedSector()
    {
        // 120 degrees counterclockwise from up on screen is 60 on a hub turned by 60: sector 1.
        m_swipe.Hub.transform.Rotate(new Vector3(0f, 0f, 60f));
        // The tap lies at radius 100 from the centre, and only sector 1 is expected to light up.
        m_swipe.OnPointerClick(new PointerEventData { position = new Vector2(-86.6f, -50f) });
        Assert.Equal(new[] { false, true, false, false, false, false }, Array.ConvertAll(m_spinner.Sectors, s => s.IsHighlighted()));
    }

    [Fact]
    public void SectorShowsItsConfigShufflesAndBlinks()
    {
        SpinnerSector[] s = m_spinner.Sectors;
        StealSector steal = s[0].GetComponentInChildren<StealSector>();
        // Sector 0 shows 100, its paper background and the steal sprites, while sector 3 shows no
        // value and no paper.
        Assert.Equal(new[] { "100", "+1", "" }, new[] { s[0].Value.text, s[1].Value.text, s[3].Value.text });
        Assert.Equal(new[] { true, false }, new[] { s[0].PaperBackground.activeSelf, s[3].PaperBackground.activeSelf });
        Assert.Same(steal.Background, s[0].Background.sprite);
        Assert.Same(steal.Icon, s[0].Icon.sprite);

        UnityEngine.Random.InitState(1);
        // With a 0.5 s shuffle, the sector first shows a random four-digit number other than 2500.
        // After 7 frames (0.7 s) the real value 2500 stands.
        s[0].SetConfig(new SpinnerDataRow { Sector = "Customer", Value = 2500f }, 0.5f);
        Assert.Matches("^[0-9]{4}$", s[0].Value.text);
        Assert.NotEqual("2500", s[0].Value.text);
        Frames(7);
        Assert.Equal("2500", s[0].Value.text);

        s[0].SetHighLight(true);
        // Blink turns the lit highlight off at once. After four frames (0.4 s) it is back on and
        // the sector still counts as highlighted.
        s[0].Blink(0f, 0.3f, 0.3f, 0f, 0f);
        Assert.False(s[0].Highlight.activeSelf);
        Frames(4);
        Assert.True(s[0].Highlight.activeSelf && s[0].IsHighlighted());
    }

    [Fact]
    public void StealRewardShowsTheTrainee()
    {
        // Triggering the Steal reward slides the trainee into view within 0.6 s.
        m_spinner.Sectors[3].TriggerReward("Steal");
        Frames(6);
        Assert.Equal(0f, TraineeY, 3);
    }

    [Fact]
    public void TraineeSlidesAndPermanentHideBlocksShow()
    {
        // Show(false) runs the 0.5 s slide: after 0.3 s the trainee is partway, and after 0.6 s it
        // is at 0.
        m_trainee.Show(false);
        Frames(3);
        Assert.InRange(TraineeY, -99f, -1f);
        Frames(3);
        Assert.Equal(0f, TraineeY, 3);
        // After Hide(true, true), Show(false) leaves the trainee at -100, while Show(true) brings
        // it back to 0.
        m_trainee.Hide(true, true);
        Frames(6);
        m_trainee.Show(false);
        Frames(6);
        Assert.Equal(-100f, TraineeY, 3);
        m_trainee.Show(true);
        Frames(6);
        Assert.Equal(0f, TraineeY, 3);
    }

    YesNoPopup OpenDoublerPopup()
    {
        m_doubler.OnClick();
        // The popup is instantiated from the Popup root, so it is found by Unity's (Clone) name
        // suffix.
        return GameObject.Find("Popup(Clone)").GetComponent<YesNoPopup>();
    }

    [Fact]
    public void DoublerIsBoughtWithCashOrHardCurrencyElseTheShopOpens()
    {
        PlayerData p = GameProgress.Current;
        p.Cash = 500;
        // With 500 cash against a price of 1,000, the cash button is disabled. Pressing No, priced
        // at 10 hard currency, opens the shop as one new child under PopupFactory.
        YesNoPopup popup = OpenDoublerPopup();
        AudioSource audio = Audio.Instance.GetComponent<AudioSource>();
        Assert.True(audio.isPlaying && audio.clip.name == "ui/general/ui_select");
        Assert.Equal(new[] { "1,000", "10" }, new[] { popup.YesText.text, popup.NoText.text });
        Assert.False(popup.YesButton.interactable);
        popup.NoButton.onClick.Invoke();
        // Unity's bool conversion is false for a destroyed object, so this checks that the popup
        // closed.
        Assert.False(popup);
        Assert.Equal(1, PopupFactory.Instance.transform.childCount);

        p.Cash = 5000;
        popup = OpenDoublerPopup();
        popup.YesButton.onClick.Invoke();
        // The activation is moved 100 s into the past. Within 1.1 s the doubler shows Active,
        // raises the sign to 658 and counts the timer down.
        p.SpinnerDoublerActivated -= 100;
        Frames(11);
        Assert.True(m_doubler.Active.activeSelf && !m_doubler.Inactive.activeSelf);
        Assert.Equal(658f, m_spinner.DoublerSign.transform.localPosition.y, 2);
        Assert.Contains(m_doubler.TimerText.text, new[] { "00:58:20", "00:58:19" });
        // The doubler is disabled and enabled again; the checks that follow show it still reacts
        // to the cleared activation.
        m_doubler.gameObject.SetActive(false);
        Frames(5);
        m_doubler.gameObject.SetActive(true);

        // An activation of 0 means no doubler: after 1.1 s Inactive shows and the sign is back at
        // 0. Then 10 hard currency buys the doubler through No, leaving 0 and a non-zero
        // activation time.
        p.SpinnerDoublerActivated = 0;
        Frames(11);
        Assert.True(!m_doubler.Active.activeSelf && m_doubler.Inactive.activeSelf);
        Assert.Equal(0f, m_spinner.DoublerSign.transform.localPosition.y, 2);
        p.HardCurrency = 10;
        OpenDoublerPopup().NoButton.onClick.Invoke();
        Assert.Equal(0, p.HardCurrency);
        Assert.NotEqual(0, p.SpinnerDoublerActivated);
    }
}
