using BT.GameShared;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the first task of its list: the description and reward, the progress on a Progressbar and
/// a claim button that becomes usable once the task is complete. With no tasks the content is
/// hidden.
/// </summary>
public class TaskOverlay : SingletonBehaviour<TaskOverlay>
{
    public GameObject Content;
    public TextMeshProUGUI DescriptionText;
    public TextMeshProUGUI RewardText;
    public Progressbar Progress;
    public Button ClaimButton;

    // Set by TaskTester: the list comes from SetTestTaskList instead of the game's task system.
    public bool TestMode;

    List<ITaskTracker> m_tasks;
    Dictionary<string, RewardConfigurationRow> m_rewards;

    void Awake()
    {
        ClaimButton.onClick.AddListener(OnClaimClicked);
        // TaskTester may have woken first and set its list already.
        Content.SetActive(CurrentTask != null);
    }

    public void SetTestTaskList(List<ITaskTracker> tasks, Dictionary<string, RewardConfigurationRow> rewards)
    {
        // Null tasks clear the overlay.
        m_tasks = tasks;
        m_rewards = rewards;
        Content.SetActive(CurrentTask != null);
    }

    ITaskTracker CurrentTask
    {
        get
        {
            return m_tasks != null && m_tasks.Count > 0 ? m_tasks[0] : null;
        }
    }

    public void InitializeTaskDetails()
    {
        ITaskTracker task = CurrentTask;
        if (task == null)
        {
            return;
        }

        DescriptionText.text = task.Config.Description;
        RewardText.text = RewardDescription(m_rewards[task.Config.Reward]);
    }

    // Lists the non-zero amounts, e.g. "+1,000 cash, +5 spins".
    static string RewardDescription(RewardConfigurationRow reward)
    {
        var parts = new List<string>();
        if (reward.Cash != 0)
        {
            parts.Add("+" + Format.Money(reward.Cash) + " cash");
        }
        if (reward.Customers != 0)
        {
            parts.Add("+" + Format.Customers(reward.Customers) + " customers");
        }
        if (reward.HardCurrency != 0)
        {
            parts.Add("+" + reward.HardCurrency + " hard currency");
        }
        if (reward.InnovationTokens != 0)
        {
            parts.Add("+" + reward.InnovationTokens + " innovation tokens");
        }
        if (reward.Spins != 0)
        {
            parts.Add("+" + reward.Spins + " spins");
        }
        return string.Join(", ", parts);
    }

    void Update()
    {
        ITaskTracker task = CurrentTask;
        if (task == null)
        {
            return;
        }

        long max = task.GetMaxValue();
        Progress.Value = max > 0 ? (float)task.Value / max : 0;
        Progress.Status = task.Value + "/" + max;
        ClaimButton.interactable = task.IsComplete();
    }

    public void OnClaimClicked()
    {
        ITaskTracker task = CurrentTask;
        if (task != null)
        {
            task.ClaimReward();
        }
    }
}
