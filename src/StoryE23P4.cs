/*
 * Drives a battle tutorial from battle events registered while the object is enabled. A Begin
 * event starts a sequence that shows the localized break-armor text with a video, then tutorial 4
 * for 5 seconds. An End event hides both. Start is empty, so nothing runs until a battle begins.
 */
using System;
using System.Collections;
using GameWorld;
using I2.Loc;
using UnityEngine;

public class StoryE23P4 : BaseBehaviour
{
    #region Unity lifecycle

    void Start()
    {
    }

    private void OnDestroy()
    {
        // Hides the text and numbered tutorials and disposes the video, except while the
        // application is quitting.
        if (SingletonMono<UIController>.ApplicationIsQuitting == false)
        {
            R.Ui.Tutorial.Hide();
            R.Ui.Tutorial.Hide(4);
            R.Ui.Tutorial.DisposeVideo();
        }
    }

    #endregion

    #region Register or Unregister Event

    private void OnEnable()
    {
        EventManager.RegisterEvent<BattleEventArgs>(Core.GameEvent.Battle, OnBattle, EventManager.ListenerQueue.Game);
    }

    private void OnDisable()
    {
        EventManager.UnregisterEvent<BattleEventArgs>(Core.GameEvent.Battle, OnBattle,
                                                      EventManager.ListenerQueue.Game);
    }

    #endregion

    /// <summary>
    /// Any status other than Begin or End throws ArgumentOutOfRangeException, and each Begin starts
    /// another run of Sequence0.
    /// </summary>
    bool OnBattle(string eventName, object sender, BattleEventArgs battleEventArgs)
    {
        switch (battleEventArgs.Status)
        {
            case BattleEventArgs.BattleStatus.Begin:
                StartCoroutine(Sequence0());
                break;
            case BattleEventArgs.BattleStatus.End:
                R.Ui.Tutorial.Hide();
                R.Ui.Tutorial.Hide(4);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return true;
    }

    #region Coroutine sequences

    IEnumerator Sequence0()
    {
        yield return R.Ui.Tutorial.Show(ScriptLocalization.ui_tutorial.breakAmmor);
        yield return R.Ui.Tutorial.PlayVideo("Movies/ps4/tutorial", "2.mp4");
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Tutorial.Hide();
        yield return R.Ui.Tutorial.Show(4);
        yield return new WaitForSeconds(5);
        yield return R.Ui.Tutorial.Hide(4);
    }
    #endregion
}
