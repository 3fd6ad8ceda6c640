using UnityEngine;

/// <summary>
/// Plays sound events by clip name on its AudioSource while sound is on in the settings.
/// </summary>
public class Audio : SingletonBehaviour<Audio>
{
    public AudioClip[] Clips;

    public void Event(string name)
    {
        if (!GameProgress.Instance.Settings.Sound)
        {
            return;
        }

        foreach (AudioClip clip in Clips)
        {
            if (clip.name == name)
            {
                AudioSource source = GetComponent<AudioSource>();
                source.clip = clip;
                source.Play();
                return;
            }
        }
    }
}
