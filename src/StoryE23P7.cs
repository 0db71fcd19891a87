/*
 * Shows the localized combo-attack tip for 5 seconds, waits 2 seconds, then shows tutorial 6 for 5
 * seconds, starting from Start.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class StoryE23P7 : BaseBehaviour
{
    #region Unity lifecycle

    void Start()
    {
        StartCoroutine(Sequence0());
    }

    private void OnDestroy()
    {
        // Hides both if the object is destroyed mid-sequence, except during application quit.
        if (SingletonMono<UIController>.ApplicationIsQuitting == false)
        {
            R.Ui.Tutorial.Hide();
            R.Ui.Tutorial.Hide(6);
        }
    }
    #endregion

    #region Coroutine sequences

    IEnumerator Sequence0()
    {
        yield return R.Ui.Tutorial.Show(ScriptLocalization.ui_tutorial.moreComboMoreAttack);

        yield return new WaitForSeconds(5);
        yield return R.Ui.Tutorial.Hide();
        yield return new WaitForSeconds(2);
        yield return R.Ui.Tutorial.Show(6);
        yield return new WaitForSeconds(5);
        yield return R.Ui.Tutorial.Hide(6);
    }
    #endregion
}
