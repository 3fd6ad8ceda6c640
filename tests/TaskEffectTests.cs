/*
 * Tests the task overlay driven by TaskTester and the rising icon popups spawned by EffectTester.
 * The first test builds the overlay hierarchy by hand and reads the tester's private tracker
 * through reflection to learn the current task id. It then follows one task from progress to claim
 * to the next task. The second test steps frames of 0.25 s to time the popup interval, its
 * movement and its removal.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TaskEffectTests : SceneTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TaskTesterShowsProgressClaimsAndBringsANewTask(bool testerWakesFirst)
    {
        // Children wake in order, so the tester wakes before or after the overlay.
        GameObject scene = Root("Scene");
        // With testerWakesFirst, the tester sits on First, ahead of TaskOverlay; otherwise a
        // Tester child is created after it.
        GameObject first = Child(scene, "First"), root = Child(scene, "TaskOverlay");
        GameObject testerGO = testerWakesFirst ? first : Child(scene, "Tester");
        TaskOverlay overlay = root.AddComponent<TaskOverlay>();
        overlay.Content = Child(root, "Content");
        overlay.DescriptionText = Child(overlay.Content, "Description").AddComponent<TextMeshProUGUI>();
        overlay.RewardText = Child(overlay.Content, "Reward").AddComponent<TextMeshProUGUI>();
        overlay.ClaimButton = Child(overlay.Content, "Claim").AddComponent<Button>();
        Progressbar bar = overlay.Progress = Child(overlay.Content, "Bar").AddComponent<Progressbar>();
        bar.m_mask = Child(bar.gameObject, "Mask").transform as RectTransform;
        Child(bar.m_mask.gameObject, "Fill");
        bar.m_text = Child(bar.gameObject, "Status").AddComponent<Text>();
        TaskTester tester = testerGO.AddComponent<TaskTester>();
        scene.SetActive(true);
        // m_test is private, so reflection is used to read the tracker and its numeric Config.Id.
        FieldInfo task = typeof(TaskTester).GetField("m_test", BindingFlags.NonPublic | BindingFlags.Instance);
        int id = int.Parse(((TestTaskTracker)task.GetValue(tester)).Config.Id);

        Frames(2);
        Assert.True(overlay.TestMode);
        Assert.True(overlay.Content.activeSelf);
        Assert.Equal("Test task", overlay.DescriptionText.text);
        // The reward text uses thousands separators and lists each reward type.
        Assert.Equal("+1,000,000 cash, +10,000 customers, +10 hard currency, +5 spins", overlay.RewardText.text);

        tester.TaskValue = 5;
        Frames(2);
        // TaskValue 5 against a target of 10 gives a bar value of 0.5 and the status 5/10. The
        // claim button stays disabled until the target is met.
        Assert.Equal(0.5f, bar.Value);
        Assert.Equal("5/10", bar.m_text.text);
        Assert.False(overlay.ClaimButton.interactable);

        tester.TaskValue = 10;
        Frames(2);
        Assert.Equal("10/10", bar.Status);
        Assert.True(overlay.ClaimButton.interactable);

        // Claiming hides the content at once. Seven frames of 0.5 s (3.5 s) later it is still
        // hidden, and after two more (4.5 s) the next task, with an id one higher, is shown.
        overlay.ClaimButton.onClick.Invoke();
        Assert.False(overlay.Content.activeSelf);
        Frames(7, 0.5f);
        Assert.False(overlay.Content.activeSelf);
        Frames(2, 0.5f);
        Assert.True(overlay.Content.activeSelf);
        Assert.Equal(id + 1, int.Parse(((TestTaskTracker)task.GetValue(tester)).Config.Id));
    }

    [Fact]
    public void EffectTesterPopsARisingIconEveryFourSeconds()
    {
        GameObject prefab = Root("Popup");
        prefab.AddComponent<Image>();
        Child(prefab, "Text").AddComponent<TextMeshProUGUI>();
        GameObject root = Root("Effects");
        EffectContainer container = root.AddComponent<EffectContainer>();
        container.IconPopupPrefab = prefab;
        container.Icons = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        root.SetActive(true);
        Root("Tester").AddComponent<EffectTester>().gameObject.SetActive(true);

        // Sixteen frames of 0.25 s make 4 s with no popup yet; the 17th frame, at 4.25 s, spawns
        // the first one.
        Frames(16, 0.25f);
        Assert.Equal(0, root.transform.childCount);
        Frames(1, 0.25f);
        GameObject popup = root.transform.GetChild(0).gameObject;
        // The popup uses the HardCurrency icon and the text +10, starts at x 300 with y between
        // 500 and 599, and rises on the next frame.
        Assert.Same(container.Icons[(int)TopBar.IconType.HardCurrency], popup.GetComponent<Image>().sprite);
        Assert.Equal("+10", popup.GetComponentInChildren<TextMeshProUGUI>().text);
        Vector2 start = (popup.transform as RectTransform).anchoredPosition;
        Assert.Equal(300f, start.x);
        Assert.InRange(start.y, 500f, 599f);

        Frames(1, 0.25f);
        Assert.True((popup.transform as RectTransform).anchoredPosition.y > start.y);
        // One second later the popup is destroyed. Eleven frames after that, 16 frames or 4 s
        // after the first spawn, a second popup appears.
        Frames(4, 0.25f);
        Assert.True(popup == null);
        Assert.Equal(0, root.transform.childCount);
        Frames(11, 0.25f);
        Assert.Equal(1, root.transform.childCount);
    }
}
