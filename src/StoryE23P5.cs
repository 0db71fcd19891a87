/*
 * Starts from Start: shows tutorial 5 with a video and hides it a second later. After another
 * second it shows the localized crystal-attack tip for 5 seconds.
 */
using System.Collections;
using GameWorld;
using I2.Loc;
using UnityEngine;

public class StoryE23P5 : BaseBehaviour
{
    #region Unity lifecycle

    void Start()
    {
        StartCoroutine(Sequence0());
    }

    private void OnDestroy()
    {
        // Clears both tutorial forms and the video if destroyed early, except while the
        // application quits.
        if (SingletonMono<UIController>.ApplicationIsQuitting == false)
        {
            R.Ui.Tutorial.Hide(5);
            R.Ui.Tutorial.Hide();
            R.Ui.Tutorial.DisposeVideo();
        }
    }
    #endregion

    #region Coroutine sequences

    IEnumerator Sequence0()
    {
        yield return R.Ui.Tutorial.Show(5);
        yield return R.Ui.Tutorial.PlayVideo("Movies/ps4/tutorial", "3.mp4");
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Tutorial.Hide(5);
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Tutorial.Show(ScriptLocalization.ui_tutorial.moreCrytalMoreAttack);
        yield return new WaitForSeconds(5);
        yield return R.Ui.Tutorial.Hide();
    }
    #endregion
}
