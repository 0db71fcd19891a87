using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The game's sound (R.Audio), with clips from Resources: voice-overs "Audio/Voice/&lt;name&gt;", effects
/// "Audio/Sfx/&lt;id or SfxEnum name&gt;", music "Audio/Bgm/&lt;id&gt;".
/// </summary>
public class AudioManager : SingletonMono<AudioManager>
{
    private readonly List<AudioSource> _effects = new List<AudioSource>();
    private AudioSource _voice;
    private AudioSource _bgm;
    private Tween _bgmFade;
    private bool _isEffectsMute;

    /// <summary>
    /// The effects volume setting, 0 to 100 (PlayerPrefs "EffectsVolume", 100 when unset).
    /// </summary>
    public int EffectsVolume => PlayerPrefs.GetInt("EffectsVolume", 100);

    /// <summary>
    /// While true, effects are silent, those already playing too.
    /// </summary>
    public bool IsEffectsMute
    {
        get => _isEffectsMute;
        set
        {
            _isEffectsMute = value;
            foreach (var source in _effects) source.volume = EffectVolume;
        }
    }

    private float EffectVolume => _isEffectsMute ? 0f : EffectsVolume / 100f;

    private void Awake()
    {
        _voice = gameObject.AddComponent<AudioSource>();
        _bgm = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Plays a voice line; the coroutine ends when it has played (at once when the clip is missing), then
    /// calls onFinished.
    /// </summary>
    public Coroutine PlayVoiceOver(string name, System.Action onFinished = null)
    {
        return StartCoroutine(VoiceOver(name, onFinished));
    }

    private IEnumerator VoiceOver(string name, System.Action onFinished)
    {
        var clip = Resources.Load<AudioClip>("Audio/Voice/" + name);
        if (clip == null)
        {
            Debug.LogWarning("Voice-over not found: Audio/Voice/" + name);
        }
        else
        {
            _voice.clip = clip;
            _voice.Play();
            // A later line takes the voice source over and ends this one.
            while (_voice.isPlaying && _voice.clip == clip) yield return null;
        }
        onFinished?.Invoke();
    }

    public AudioSource PlayEffect(int id) => PlayEffect(id.ToString(), transform.position);
    public AudioSource PlayEffect(int id, Vector3 position) => PlayEffect(id.ToString(), position);
    public AudioSource PlayEffect(SfxEnum sfx) => PlayEffect(sfx.ToString(), transform.position);
    public AudioSource PlayEffect(SfxEnum sfx, Vector3 position) => PlayEffect(sfx.ToString(), position);

    /// <summary>
    /// Plays an effect on a source of its own: a free one of those made before, or a new one.
    /// </summary>
    private AudioSource PlayEffect(string name, Vector3 position)
    {
        var source = _effects.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = new GameObject("Effect").AddComponent<AudioSource>();
            source.transform.parent = transform;
            _effects.Add(source);
        }
        source.transform.position = position;
        source.clip = Resources.Load<AudioClip>("Audio/Sfx/" + name);
        source.loop = false;
        source.volume = EffectVolume;
        source.Play();
        return source;
    }

    public void PlayBGM(int id, bool loop)
    {
        _bgmFade?.Kill();
        _bgm.clip = Resources.Load<AudioClip>("Audio/Bgm/" + id);
        _bgm.loop = loop;
        _bgm.volume = 1f;
        _bgm.Play();
    }

    /// <summary>
    /// Stops the music, after a one-second fade-out when fade is true.
    /// </summary>
    public void StopBGM(bool fade = false)
    {
        _bgmFade?.Kill();
        if (fade)
        {
            _bgmFade = _bgm.DOFade(0f, 1f).OnComplete(() => _bgm.Stop());
        }
        else
        {
            _bgm.Stop();
        }
    }
}
