/*
 * Plays the terminal door scene. When the player starts left of this object, a coroutine opens the
 * doors and walks the player right with input stopped. It then closes the doors behind them and
 * shows tutorial 0 for 10 seconds. Starting on the right only turns the door collider on.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

/// <summary>
/// 关闭终端的门
/// </summary>
public class StoryE23P1 : BaseBehaviour {
    [SerializeField]
    private SkeletonAnimation _door;
    [SerializeField]
    private SkeletonAnimation _outerDoor;
    [SerializeField]
    private GameObject _doorCollider;

    #region Unity lifecycle

    private void Start() {
        bool isPlayerLeft = (R.Player.Transform.position.x < transform.position.x);
        if (isPlayerLeft) {
            StartCoroutine(Sequence0());
        }
        else
        {   
            _doorCollider.SetActive(true);
        }
    }

    /// <summary>
    /// Hides tutorial 0 in case the object is destroyed during its display; this is skipped while
    /// the application is quitting.
    /// </summary>
    private void OnDestroy() {
        if (SingletonMono<UIController>.ApplicationIsQuitting == false) {
            R.Ui.Tutorial.Hide(0);
        }
    }

    #endregion

    #region Coroutine sequences

    public IEnumerator Sequence0() {
        // The player's action controller may not exist yet on the first frame, so the sequence
        // waits for it.
        while (R.Player.ActionController == null) {
            yield return null;
        }
        _outerDoor.state.SetAnimation(0, "CloseToOpen", false);
        _door.state.SetAnimation(0, "CloseToOpen", false);

        R.Player.ActionController.ChangeState(PlayerAction.StateEnum.Idle);
        R.Player.ActionController.TurnRound(1);
        R.Player.ActionController.StartMove();
        InputSetting.Stop();
        yield return new WaitForSeconds(1.2f);
        R.Player.ActionController.StopMove();
        yield return new WaitForSeconds(0.3f);
        _doorCollider.SetActive(true);
        _outerDoor.state.SetAnimation(0, "OpenToClose", false);
        _door.state.SetAnimation(0, "OpenToClose", false);
        yield return new WaitForSeconds(1f);
        if (!InputSetting.IsWorking())
        {
            InputSetting.Resume();
        }
        R.Ui.Tutorial.Show(0);
        yield return new WaitForSeconds(10f);
        R.Ui.Tutorial.Hide(0);
    }

    #endregion
}
