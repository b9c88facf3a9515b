/*
 * Plays sound through two sources: a looping background track that replaces the previous clip, and
 * one-shot effects. The first instance to wake becomes the shared instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource musicSource;
    public AudioSource efxSource;

    private void Awake()
    {
        if (instance == null) instance = this;
    }

    public void PlayBackgroundMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PlaySingle(AudioClip clip)
    {
        efxSource.PlayOneShot(clip);
    }
}
