using UnityEngine;

/// <summary>
/// One entry of SoundMgr's effect table; SoundMgr gives it its AudioSource.
/// </summary>
[System.Serializable]
public class AudioSet
{
    public string name;
    public AudioClip clip;
    public AudioSource audioSource;
}
