/*
 * Shows tutorial 1 for 5 seconds, waits 2 seconds, then shows tutorial 2 for 10 seconds, all
 * started from Start.
 */
using System.Collections;
using UnityEngine;

public class StoryE23P2 : BaseBehaviour
{
    #region Unity lifecycle

    void Start()
    {
        StartCoroutine(Sequence0());
    }

    private void OnDestroy()
    {
        // Hides both tutorials if the object is destroyed mid-sequence, except while the
        // application is quitting.
        if (SingletonMono<UIController>.ApplicationIsQuitting == false)
        {
            R.Ui.Tutorial.Hide(1);
            R.Ui.Tutorial.Hide(2);
        }
    }

    #endregion

    #region Coroutine sequences

    IEnumerator Sequence0()
    {
        yield return R.Ui.Tutorial.Show(1);
        yield return new WaitForSeconds(5);
        yield return R.Ui.Tutorial.Hide(1);
        yield return new WaitForSeconds(2);
        yield return R.Ui.Tutorial.Show(2);
        yield return new WaitForSeconds(10);
        yield return R.Ui.Tutorial.Hide(2);
    }
    #endregion
}
