/*
 * Holds development switches set in the Inspector. Outside the Editor, Awake overwrites each one
 * with its field initializer's value, so builds run with local assets, local server, test engine
 * and no-network off.
 */
using UnityEngine;


public class EnvironmentSettings : SingletonBehaviour<EnvironmentSettings>
{
    public const string LOCAL_ASSETS = "Environment/Local Assets";
    public const string LOCAL_SERVER = "Environment/Local Server";
    public const string INTERNAL_ENGINE = "Environment/Internal test engine";
    public const string FOO = "fo3";

    public bool LocalAssets = false;
    public bool LocalServer = false;
    public bool InternalTestEngine = false;
    public bool NoNetwork = false;
    public bool ShowWelcomePopup = true;
    public bool ServerAuthority = true;

    private void Awake()
    {
        // Reset all settings to their default value when not in Editor mode
        if (!Application.isEditor)
            {
                LocalAssets = false;
                LocalServer = false;
                InternalTestEngine = false;
                NoNetwork = false;
                ShowWelcomePopup = true;
                ServerAuthority = true;
            }
    }
}
