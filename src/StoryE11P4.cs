/*
 * Plays a one-time story sequence when the player enters this trigger: voice-overs, a video on a
 * mesh, a scripted terminal with a progress bar, then entry through a scene gate. OnDestroy
 * releases the video resources if the object goes away.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class StoryE11P4 : BaseBehaviour
{
    [SerializeField]
    SceneGate _gate2;
    [SerializeField]
    MeshRenderer _videoRenderer;

    /// <summary>
    /// Cleared on first player contact, so re-entering the trigger never restarts the sequence.
    /// </summary>
    bool isFirst = true;
    PlayVideo _playVideo;

    void Start()
    {
        GetComponent<BoxCollider2D>().isTrigger = true;
        // Kept hidden until the video starts.
        _videoRenderer.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Destroy(_videoRenderer);
        if (_playVideo != null)
        {
            _playVideo.Dispose();
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (isFirst && collision.CompareTag("Player"))
        {
            isFirst = false;

            StartCoroutine(Sequence0());
        }
    }

    IEnumerator Sequence0()
    {
        yield return R.Audio.PlayVoiceOver("e11t7");
        yield return R.Audio.PlayVoiceOver("e11t8");

        _videoRenderer.gameObject.SetActive(true);
        _playVideo = PlayVideo.CreateVideo(_videoRenderer);
        // The handle is held rather than awaited, so voice-over e11t23 plays over the video; the
        // yield after it waits for the video to end.
        var video = _playVideo.Play("Movies/ps4", "koi.mp4", false);
        yield return R.Audio.PlayVoiceOver("e11t23");
        yield return video;
        yield return R.Audio.PlayVoiceOver("e11t9");
        // Waits for the effect clip's full length before continuing.
        yield return new WaitForSeconds(R.Audio.PlayEffect(457).clip.length);
        yield return R.Audio.PlayVoiceOver("e11t11");
        Destroy(_videoRenderer);
        _playVideo.Dispose();

        yield return R.Ui.Terminal.OpenWithAnim(Color.white);
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e11s3, 0.1f);
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Terminal.Print(I2.Loc.ScriptLocalization.Story.e11s2, 0.1f);
        yield return R.Ui.Terminal.ShowProgressBar(0f);
        yield return R.Ui.Terminal.SetProgressBarValueWithAnim(1f, 3f);
        yield return R.Ui.Terminal.HideProgressBar();
        yield return R.Ui.Terminal.CloseWithAnim();

        _gate2.Enter(false);
    }
}
