/*
 * A cutscene starts the first time an object tagged Player enters this object's trigger collider,
 * and then runs as a single coroutine. In order, it shows captions, fades, two video clips (each
 * followed by a cross and an animation), a crossfade between two figures, star reveals, a terminal
 * message and a trophy, and ends by opening level select. Each step moves on when the yielded
 * voice-over, tween, video or timed wait completes. A new PlayVideo is made for each clip and
 * disposed after it; OnDestroy disposes any that is still held.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using UnityEngine;
[RequireComponent (typeof (BoxCollider2D))]
public class StoryE8P2 : BaseBehaviour {
    [SerializeField]
    private Renderer _videoRenderer;
    [SerializeField]
    private TextMesh _textMesh;
    [SerializeField]
    private SpriteRenderer _background;
    [SerializeField]
    private TextMesh _cross;
    [SerializeField]
    private Animation _animation;
    [SerializeField]
    private SpriteRenderer _fatMan;
    [SerializeField]
    private SpriteRenderer _thinMan;
    [SerializeField]
    private SpriteRenderer[] _Stars;
    [SerializeField]
    private GameObject _valdemexIcon;
    private PlayVideo _playVideo;
    /// <summary>
    /// Cleared on the first Player entry, so the sequence runs only once per instance even if the
    /// player leaves and enters again.
    /// </summary>
    private bool isFirst = true;

    private void Start () {
        // Marking the collider as a trigger makes Unity call OnTriggerEnter2D instead of resolving
        // a physical collision; RequireComponent ensures the collider exists.
        GetComponent<BoxCollider2D> ().isTrigger = true;
    }

    private void OnDestroy () {
        Destroy (_videoRenderer);
        // _playVideo stays null until the sequence reaches the first clip, so an object destroyed
        // earlier has nothing to dispose.
        if (_playVideo != null) {
            _playVideo.Dispose ();
        }
    }

    public void OnTriggerEnter2D (Collider2D collision) {
        if (isFirst && collision.CompareTag ("Player")) {
            isFirst = false;
            StartCoroutine (Sequence0 ());
        }
    }

    private IEnumerator Sequence0 () {
        _textMesh.text = ScriptLocalization.Story.e8s2;
        _textMesh.gameObject.SetActive (true);
        yield return R.Audio.PlayVoiceOver ("e8t4");
        yield return R.Audio.PlayVoiceOver ("e8t5");
        _textMesh.gameObject.SetActive (false);
        _background.gameObject.SetActive (true);
        _background.color = Color.clear;
        // This tween is not awaited, so the background fades in over one second while voice-over
        // e8t6 plays.
        _background.DOColor (Color.white, 1.0f);
        yield return R.Audio.PlayVoiceOver ("e8t6");
        // The fade-out runs alongside the video start, and OnComplete hides the background once
        // the one-second fade ends.
        _background.DOColor (Color.clear, 1.0f).OnComplete (() => _background.gameObject.SetActive (false));
        _videoRenderer.gameObject.SetActive (true);
        _playVideo = PlayVideo.CreateVideo (_videoRenderer);
        // The video starts before the voice-over is awaited, so both play together; the code waits
        // for the voice-over and then for the video.
        Coroutine coroutine = _playVideo.Play ("Movies/ps4/E8", "video0.mp4");
        yield return R.Audio.PlayVoiceOver ("e8t7");
        yield return coroutine;
        _videoRenderer.gameObject.SetActive (false);
        _playVideo.Dispose ();
        _cross.gameObject.SetActive (true);
        R.Audio.PlayEffect (145);
        yield return R.Audio.PlayVoiceOver ("e8t8");
        _cross.gameObject.SetActive (false);
        _animation.gameObject.SetActive (true);
        _animation.Play ();
        // Animation.Play cannot be yielded on, so the coroutine waits for the clip's length
        // instead.
        yield return new WaitForSeconds (_animation.clip.length);
        _animation.gameObject.SetActive (false);
        _videoRenderer.gameObject.SetActive (true);
        // The earlier PlayVideo was disposed, so a fresh one is created for the second clip.
        _playVideo = PlayVideo.CreateVideo (_videoRenderer);
        coroutine = _playVideo.Play ("Movies/ps4/E8", "video1.mp4");
        yield return R.Audio.PlayVoiceOver ("e8t9");
        yield return coroutine;
        _videoRenderer.gameObject.SetActive (false);
        _playVideo.Dispose ();
        _cross.gameObject.SetActive (true);
        R.Audio.PlayEffect (145);
        yield return R.Audio.PlayVoiceOver ("e8t10");
        _cross.gameObject.SetActive (false);
        _animation.gameObject.SetActive (true);
        _animation.Play ();
        yield return new WaitForSeconds (_animation.clip.length);
        _animation.gameObject.SetActive (false);
        _textMesh.text = ScriptLocalization.Story.e8s3;
        _textMesh.gameObject.SetActive (true);
        yield return R.Audio.PlayVoiceOver ("e8t11");
        _textMesh.gameObject.SetActive (false);
        _fatMan.gameObject.SetActive (true);
        _thinMan.gameObject.SetActive (true);
        _thinMan.color = Color.clear;
        // Over five seconds the fat figure fades out as the thin one fades in; both are hidden
        // when e8t12 ends, even if the tweens have not finished.
        _fatMan.DOColor (Color.clear, 5.0f);
        _thinMan.DOColor (Color.white, 5.0f);
        yield return R.Audio.PlayVoiceOver ("e8t12");
        _fatMan.gameObject.SetActive (false);
        _thinMan.gameObject.SetActive (false);
        // Stars appear one after another, each waiting on its own 0.5 s fade; three stars take
        // about 1.5 s. An empty array skips the loop.
        for (int i = 0; i < _Stars.Length; i++) {
            _Stars[i].gameObject.SetActive (true);
            _Stars[i].color = Color.clear;
            R.Audio.PlayEffect (459);
            yield return _Stars[i].DOColor (Color.white, 0.5f).WaitForCompletion ();
        }
        yield return R.Audio.PlayVoiceOver ("e8t13");
        // All fade-outs start together, and the 0.5 s wait that follows matches the length of each
        // tween.
        for (int i = 0; i < _Stars.Length; i++) {
            _Stars[i].DOColor (Color.clear, 0.5f);
        }
        yield return new WaitForSeconds (0.5f);
        _valdemexIcon.SetActive (true);
        yield return R.Audio.PlayVoiceOver ("e8t14");
        yield return R.Audio.PlayVoiceOver ("e8t15");
        _valdemexIcon.SetActive (false);
        R.Ui.BlackScene.FadeBlack ();
        yield return R.Audio.PlayVoiceOver ("e8t16");
        yield return new WaitForSeconds (5.0f);
        R.Ui.BlackScene.FadeTransparent ();
        yield return R.Ui.Terminal.OpenWithAnim();
        yield return R.Ui.Terminal.Println (ScriptLocalization.Story.e8s4);
        R.Trophy.AwardTrophy (10);
        yield return new WaitForSeconds (3.0f);
        yield return R.Ui.Terminal.CloseWithAnim ();
        R.Ui.ShowUI (false);
        R.Ui.LevelSelect.OpenWithAnim (true, true);
    }
}
