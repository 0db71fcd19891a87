/*
 * Plays named sound effects, each through its own child AudioSource built in Awake and found by
 * name in sfxTable. PlaySfx scales the requested volume by the effects setting and plays either
 * now or after a coroutine delay. Looping sounds can fade in, one-shots overlap on their source,
 * and StopSfx fades a source to silence with DOTween before stopping it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

[Serializable]
public class SoundMgr : MonoBehaviour
{
    private static SoundMgr _instance;

    public static SoundMgr Instance
    {
        get
        {
            // Falls back to a scene search the first time, then reuses the cached component.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundMgr)) as SoundMgr;
            }
            return _instance;
        }
    }

    public AudioSet[] sfxs;

    // sfx name to sfx table
    private Dictionary<string, AudioSet> sfxTable = new Dictionary<string, AudioSet>();

    void Awake()
    {
        for (int i = 0; i < sfxs.Length; ++i)
        {
            GameObject obj = new GameObject("audiosource_sfx");
            obj.transform.parent = transform;
            AudioSource source = obj.AddComponent<AudioSource>();
            source.clip = sfxs[i].clip;

            // Names must be unique: Dictionary.Add throws on a repeated name, which ends this loop
            // and leaves later entries without a source.
            sfxs[i].audioSource = source;

            // add to table
            sfxTable.Add(sfxs[i].name, sfxs[i]);

        }
    }

    void _playSfx(string name, float volume, bool loop, float fadeinTime = 0f)
    {
        // Unknown names are ignored without error.
        if (!sfxTable.ContainsKey(name))
            return;
        AudioSource source = sfxTable[name].audioSource;
        if (source != null)
        {
            // A fade-out still running from StopSfx would otherwise silence and stop this play.
            source.DOKill();
            source.loop = loop;
            if (loop)
            {
                if (fadeinTime != 0f)
                {
                    source.volume = 0f;
                    source.Play();
                    source.DOFade(volume, fadeinTime);
                }
                else
                {
                    source.volume = volume;
                    source.Play();
                }
            }
            else
            {
                source.volume = volume;
                // One-shots play the set's clip and can overlap; setting source.volume also
                // changes any that are still sounding on this source.
                source.PlayOneShot(sfxTable[name].clip);
            }
        }
    }

    IEnumerator _playSfxAfterTime(string name, float volume, bool loop, float waitTime, float fadeinTime = 0f)
    {
        yield return new WaitForSeconds(waitTime);
        _playSfx(name, volume, loop, fadeinTime);
    }

    /// <summary>
    /// 播放特效音乐
    /// </summary>
    /// <param name="name"></param>
    /// <param name="volume"></param>
    /// <param name="loop"></param>
    public void PlaySfx(string name, float volume = 1f, bool loop = false, float waitTime = 0f, float fadeinTime = 0f)
    {
        // Scaling happens now, before any delay; volume 0.8 with EffectsVolume 50 plays at 0.4.
        volume *= R.Audio.EffectsVolume / 100f;

        if (waitTime > 0f)
        {
            // StopSfx does not cancel a delayed play, so it can still start after a stop.
            StartCoroutine(_playSfxAfterTime(name, volume, loop, waitTime, fadeinTime));
        }
        else
        {
            _playSfx(name, volume, loop, fadeinTime);
        }

    }

    /// <summary>
    /// 停止特效音乐
    /// </summary>
    /// <param name="name"></param>
    public void StopSfx(string name, float fadeoutTime = 0f)
    {
        if (!sfxTable.ContainsKey(name))
            return;
        AudioSource source = sfxTable[name].audioSource;
        if (source != null)
        {
            // Stop runs only after the fade ends and leaves the volume at 0. Every play path kills
            // the fade and sets the volume again.
            source.DOFade(0f, fadeoutTime).OnComplete(() => 
                {
                    source.Stop();
                });

        }

    }
}
