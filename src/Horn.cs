using UnityEngine;

// A custom clip takes the place of the car's own until Reset.
public class Horn : MonoBehaviour
{
    public AudioClip hornClip;

    private AudioClip customClip;

    public void PlayHorn()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = customClip ? customClip : hornClip;
        source.Play();
    }

    public void StopHorn()
    {
        GetComponent<AudioSource>().Stop();
    }

    public void SetCustomHorn(AudioClip clip)
    {
        customClip = clip;
    }

    public void Reset()
    {
        customClip = null;
    }
}
