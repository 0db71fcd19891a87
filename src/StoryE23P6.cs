/*
 * Shows a jump tutorial once, when the player first comes within one unit horizontally, hiding it
 * after five seconds or on destroy.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class StoryE23P6 : BaseBehaviour
{
    private bool isFirst = true;

    private void Update()
    {
        if (isFirst)
        {
            if (Mathf.Abs(R.Player.Transform.position.x - transform.position.x) < 1)
            {
                // Cleared before starting, so the sequence starts only once.
                isFirst = false;
                StartCoroutine(Sequence0());
            }
        }
    }
    
    private void OnDestroy()
    {
        // Skips UI access while the application quits.
        if (SingletonMono<UIController>.ApplicationIsQuitting) return;
        R.Ui.Tutorial.Hide();
    }

    IEnumerator Sequence0()
    {
        yield return R.Ui.Tutorial.Show(ScriptLocalization.mobile_tutorial.jumpAcross);
        yield return new WaitForSeconds(5);
        yield return R.Ui.Tutorial.Hide();
    }
}
