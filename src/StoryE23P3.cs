/*
 * Shows tutorial 3 with a tutorial video, then hides it one second after the video's coroutine
 * finishes.
 */
using System.Collections;
using UnityEngine;

public class StoryE23P3 : BaseBehaviour
{
    #region Unity lifecycle

    void Start()
    {
        StartCoroutine(Sequence0());
    }

    private void OnDestroy()
    {
        // Unless the application is quitting, hides tutorial 3 and disposes the video on
        // destruction.
        if (SingletonMono<UIController>.ApplicationIsQuitting == false)
        {
            R.Ui.Tutorial.Hide(3);
            R.Ui.Tutorial.DisposeVideo();
        }
    }

    #endregion

    #region Coroutine sequences

    IEnumerator Sequence0()
    {
        yield return R.Ui.Tutorial.Show(3);
        yield return R.Ui.Tutorial.PlayVideo("Movies/ps4/tutorial", "1.mp4");
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Tutorial.Hide(3);
    }
    #endregion
}
