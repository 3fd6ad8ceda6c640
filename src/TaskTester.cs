/*
 * Drives the task overlay with one fake task for testing. TestTaskTracker is a fixed task that
 * completes once Value reaches 10 and calls a supplied callback when its reward is claimed.
 * TaskTester puts the overlay in test mode and gives it the tracker and a reward table. On each
 * claim it clears the list and builds a fresh task four seconds later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BT.GameShared;

public class TestTaskTracker : ITaskTracker
{
    /// <summary>
    /// Static, so each new tracker gets the next id as a string: "1", "2" and so on.
    /// </summary>
    static int m_nextId = 1;

    public int TaskValue;
    public Action ClaimCallback;

    public TestTaskTracker()
    {
        Config = new TaskConfiguration()
        {
            Description = "Test task",
            Id = "" + m_nextId++,
            Reward = "REWARD_1",
            Type = TaskType.Get_X_Customers,
            X = 10,
            Y = 20,
            Category = TaskCategory.ScheduledHard
        };
    }

    public TaskConfiguration Config { get; private set; }

    public bool IsComplete()
    {
        // Complete once Value reaches X; with X = 10, a Value of 10 or more counts.
        return Value >= Config.X;
    }

    public long Value { get; set; }

    public long GetMaxValue()
    {
        return Config.X;
    }

    public TaskData Data
    {
        get;
        private set;
    }

    public void ClaimReward()
    {
        ClaimCallback();
    }
}

public class TaskTester : MonoBehaviour
{
    private TaskOverlay m_ovr;
    private TestTaskTracker m_test;

    public int TaskValue;

    private void Awake()
    {
        m_ovr = SingletonBehaviour<TaskOverlay>.Instance;
        m_ovr.TestMode = true;

        SetupTasks();
    }

    private void SetupTasks()
    {
        m_test = new TestTaskTracker();
        // On claim, empties the overlay, then reruns this method by name after 4 seconds, so
        // renaming SetupTasks would break the cycle.
        m_test.ClaimCallback = () =>
        {
            m_ovr.SetTestTaskList(null, null);
            Invoke("SetupTasks", 4);
        };

        var taskList = new List<ITaskTracker>();
        taskList.Add(m_test);

        var rewards = new Dictionary<string, RewardConfigurationRow>();
        var row = new RewardConfigurationRow()
        {
            Name = "REWARD_1",
            Cash=1000000,
            Customers=10000,
            HardCurrency=10,
            InnovationTokens=0,
            Spins=5
        };
        rewards[row.Name] = row;

        m_ovr.SetTestTaskList(taskList, rewards);

        m_ovr.InitializeTaskDetails();
    }

    private void Update()
    {
        // Copies the inspector field each frame, so editing TaskValue drives the task's progress
        // live.
        m_test.Value = TaskValue;
    }
}
