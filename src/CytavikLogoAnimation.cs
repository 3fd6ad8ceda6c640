/*
 * Plays a logo animation loaded at runtime from a per-platform asset bundle in streaming assets,
 * then raises OnAnimationEnd and destroys the object two levels up. Start is a coroutine: if the
 * VideoShown setting is false it ends at once. Otherwise it loads the bundle, builds an Image,
 * Animator and AudioSource on this object, waits for the animation to begin, plays the sound if
 * allowed, and ends after four seconds of animation time.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CytavikLogoAnimation : MonoBehaviour
{
    public AudioClip m_audio;

    [SerializeField] private UnityEvent m_onAnimationEnd = new UnityEvent();
    public UnityEvent OnAnimationEnd { get { return m_onAnimationEnd; } set { m_onAnimationEnd = value; } }

    /// <summary>
    /// Picks the bundle file suffix: all desktop players and editors share "PC", Android and iOS
    /// get their own, and any other platform uses its enum name.
    /// </summary>
    static string BundlePlatformSuffix
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android: return "Android";
                case RuntimePlatform.IPhonePlayer: return "iOS";
                case RuntimePlatform.OSXEditor: return "PC";
                case RuntimePlatform.OSXPlayer: return "PC";
                case RuntimePlatform.WindowsPlayer: return "PC";
                case RuntimePlatform.WindowsEditor: return "PC";
                case RuntimePlatform.LinuxPlayer: return "PC";
                default: return Application.platform.ToString();
            }
        }
    }

    IEnumerator Start()
    {
        if (!SingletonPersistentBehaviour<GameProgress>.Instance.Settings.VideoShown)
        {
            end();
            yield break;
        }

        var url = Path.Combine(Application.streamingAssetsPath, "CytavikLogoAnimation-" + BundlePlatformSuffix + ".unity3d");

        AssetBundle bundle;
        // Paths with a scheme, such as Android streaming assets inside the package, cannot be read
        // with File and go through WWW; plain paths are read from disk.
        if (url.Contains("://"))
        {
            var www = new WWW(url);
            yield return www;
            bundle = www.assetBundle;
            www.Dispose();
        }
        else
        {
            var bundleData = File.ReadAllBytes(url);
            bundle = AssetBundle.LoadFromMemory(bundleData);
        }

        gameObject.AddComponent<Image>();
        var anim = gameObject.AddComponent<Animator>();
        anim.runtimeAnimatorController = bundle.mainAsset as RuntimeAnimatorController;
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = m_audio;
        // Unload(false) frees the bundle but keeps the controller already assigned, so the
        // animation still plays.
        bundle.Unload(false);

        // normalizedTime stays 0 until the Animator has started, so the sound waits for the first
        // frame of the animation.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime == 0)
        {
            yield return null;
        }

        // Sound plays if the setting is on, and also if GameProgress or its settings are missing.
        if (!SingletonPersistentBehaviour<GameProgress>.Instance || SingletonPersistentBehaviour<GameProgress>.Instance.Settings == null || SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Sound)
        {
            GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("EffectsVolume", 1.0f);
            GetComponent<AudioSource>().Play();
        }
        // normalizedTime times length gives seconds played; a 2-second clip at normalizedTime 2.0
        // gives 4 and ends the wait.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime*anim.GetCurrentAnimatorStateInfo(0).length < 4)
        {
            yield return null;
        }

        end();
    }

    void end()
    {
        m_onAnimationEnd.Invoke();
        // Raises the event before destroying the grandparent object, which also destroys this
        // component.
        Destroy(transform.parent.parent.gameObject);
    }
}
