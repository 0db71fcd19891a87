/*
 * Shows tutorial 7 once per save when the player comes within 1 unit horizontally of this object.
 * It also records in SaveStorage that the level select system has been entered.
 */
using System.Collections;
using UnityEngine;

public class StoryE23P8 : BaseBehaviour
{
    #region Fields

    /// <summary>
    /// Defaults to true, so the check runs until the first trigger stores false.
    /// </summary>
    private static bool IsFirstE23P8 {
        get { return SaveStorage.Get("E23_p8", true); }
        set { SaveStorage.Set("E23_p8", value); }
    }

    private bool HasEnteredLevelSelectSystem
    {
        get { return SaveStorage.Get("HasEnteredLevelSelectSystem", false); }
        set { SaveStorage.Set("HasEnteredLevelSelectSystem", value); }
    }

    #endregion

    #region Unity lifecycle

    void Update()
    {
        if (IsFirstE23P8)
        {
            if (Mathf.Abs(R.Player.Transform.position.x - transform.position.x) < 1f)
            {
                // The flag is cleared before starting so later frames do not trigger again. The
                // object is kept across scene loads so the 5-second display and its OnDestroy hide
                // still run.
                IsFirstE23P8 = false;
                DontDestroyOnLoad(gameObject);
                StartCoroutine(Sequence0());
            }
        }
    }

    private void OnDestroy()
    {
        if (SingletonMono<UIController>.ApplicationIsQuitting == false)
        {
            R.Ui.Tutorial.Hide(7);
        }
    }

    #endregion

    #region Coroutine sequences

    IEnumerator Sequence0()
    {
        HasEnteredLevelSelectSystem = true;
        yield return R.Ui.Tutorial.Show(7);
        yield return new WaitForSeconds(5);
        Destroy(gameObject);
    }
    #endregion
}
