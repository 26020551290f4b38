/*
 * Loads every AudioClip under a Resources folder in Awake and plays them by name through one
 * AudioSource. The mute flag is read from PlayerData in Awake and written back by mute(), so it
 * carries over between sessions.
 */
using UnityEngine;

public class Sound
{
    string m_Name;
    AudioClip m_AudioClip;
}

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    AudioSource m_AudioSource;

    public static AudioManager instance = null;

    AudioClip[] soundClips;
    AudioClip[] musicClips;
    public string m_SoundDirectory = "Sounds";
    public string m_MusicDirectory = "Sounds";

    void Awake()
    {
        instance = this;
        m_AudioSource = GetComponent<AudioSource>();
        m_AudioSource.playOnAwake = false;

        if (PlayerData.m_Mute.Value > 0)
        {
            m_AudioSource.mute = true;
        }

        // load sounds
        soundClips = Resources.LoadAll<AudioClip>(m_SoundDirectory);

        if (soundClips != null)
        {
            Debug.LogFormat("{0} sounds are loaded", soundClips.Length);
        }
        else
        {
            Debug.LogErrorFormat("There is no sound in {0} directory", m_SoundDirectory);
        }
    }

    /// <summary>
    /// Linear search by clip name. The first match is played with PlayOneShot, so overlapping
    /// sounds don't cut each other off. A name with no match only logs an error.
    /// </summary>
    public void playSound(string name)
    {
        foreach (AudioClip clip in soundClips)
        {
            if (clip.name == name)
            {
                m_AudioSource.PlayOneShot(clip);

                return;
            }
        }
        Debug.LogErrorFormat("Sound not found: {0}", name);
    }

    public bool isMuted()
    {
        return m_AudioSource.mute;
    }

    public void mute(bool mute)
    {
        m_AudioSource.mute = mute;
        // Stored as 1 or 0; Awake treats any value above zero as muted.
        PlayerData.m_Mute.Value = mute ? 1 : 0;
    }
}
