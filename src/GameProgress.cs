/*
 * Awake loads the tables, then the saved progress and settings, falling back to defaults when a
 * file is missing. It then builds the Economy over them and runs the listeners that were waiting
 * for this. On quit, both progress and settings are written back as JSON.
 * AddInitializationCompleteListener runs a listener at once if Awake has finished, or right after
 * it otherwise.
 */
using System;
using System.Collections.Generic;
using BT.GameShared;

/// <summary>
/// Loads the game data, the player's progress and settings at start and saves them on quit.
/// </summary>
public class GameProgress : SingletonPersistentBehaviour<GameProgress>
{
    private const string PROGRESS_FILE = "progress.json";
    private const string SETTINGS_FILE = "settings.json";

    public static PlayerData Current = new PlayerData();
    public static UIEvent OnAvatarUpdated = new UIEvent();

    public Settings Settings;

    private bool m_initialized;
    private List<Action> m_initializationListeners = new List<Action>();

    void Awake()
    {
        GameData.Instance.Load();
        // Engine keeps this same PlayerData object, so changes made through the Engine are in
        // Current when it is saved on quit.
        Current = JsonUtil.Load<PlayerData>(PROGRESS_FILE) ?? new PlayerData();
        Settings = JsonUtil.Load<Settings>(SETTINGS_FILE) ?? new Settings();
        Economy.Initialize(GameData.Instance.Data, Current);
        OnAvatarUpdated.Invoke();

        m_initialized = true;
        foreach (Action listener in m_initializationListeners)
        {
            listener();
        }
        m_initializationListeners.Clear();
    }

    public void AddInitializationCompleteListener(Action listener)
    {
        if (m_initialized)
        {
            listener();
        }
        else
        {
            m_initializationListeners.Add(listener);
        }
    }

    void OnApplicationQuit()
    {
        JsonUtil.Save(Current, PROGRESS_FILE);
        JsonUtil.Save(Settings, SETTINGS_FILE);
    }
}
