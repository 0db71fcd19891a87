/*
 * Plays a one-time opening cutscene for this scene. It moves the player to this object's position,
 * runs a chain of toasts, and blacks out the screen while a trophy is awarded. It then prints a
 * terminal line and finally opens the level-select screen. A round-scoped flag, which defaults to
 * true, limits it to one run per round, and Sequence0 enters Story mode at its start and exits it
 * before the UI is shown again.
 */
using System.Collections;
using UnityEngine;

public class StoryE6 : BaseBehaviour
{
    private static bool IsFirstE6
    {
        get => RoundStorage.Get("E6_p10", true);
        set => RoundStorage.Set("E6_p10", value);
    }

    private void Start()
    {
        if (IsFirstE6)
        {
            // The flag is cleared before the coroutine starts, so a later Start in the same round
            // skips the sequence even if this run never finished.
            IsFirstE6 = false;
            StartCoroutine(Sequence0());
        }
    }

    private IEnumerator Sequence0()
    {
        R.Mode.EnterMode(Mode.AllMode.Story);
        R.Ui.HideUI(false);
        R.Player.SetPosition(transform.position);
        R.Camera.Controller.CameraResetPostionAfterSwitchScene();
        
        yield return new WaitForSeconds(2f);
        R.Camera.Controller.CameraZoom(R.Camera.Transform.position, 13f, -10f);
        
        yield return R.Ui.Toast.Show(I2.Loc.ScriptLocalization.Story.e6s10, 40, 3f, false);
        yield return R.Ui.Toast.Show(I2.Loc.ScriptLocalization.Story.e6s11, 40, 3f, false);
        yield return R.Ui.Toast.Show(I2.Loc.ScriptLocalization.Story.e6s12, 40, 3f, false);
        yield return R.Ui.Toast.Show(I2.Loc.ScriptLocalization.Story.e6s13, 40, 4f, false);
        
        // The mask stays black until the terminal's open animation has completed.
        FullScreenColorMaskController.Instance.color = Color.black;
        yield return new WaitForSeconds(2f);
        R.Audio.PlayEffect(458);
        
        R.Ui.Toast.Appear(I2.Loc.ScriptLocalization.Story.e6s14, 80, false);
        R.Trophy.AwardTrophy(Trophy.TrophyEnum.开局一个箱);
        
        yield return new WaitForSeconds(5f);
        yield return R.Ui.Terminal.OpenWithAnim();
        FullScreenColorMaskController.Instance.color = Color.clear;
        R.Ui.Toast.Disappear();
        
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e6s15, 0.1f);
        yield return new WaitForSeconds(3f);
        // The fade to black covers the terminal closing, the exit from Story mode and the UI
        // returning; the fade then lifts before level select opens.
        R.Ui.BlackScene.FadeBlack(0.3f, false);
        yield return R.Ui.Terminal.CloseWithAnim();
        
        R.Mode.ExitMode(Mode.AllMode.Story);
        yield return R.Ui.ShowUI(false);
        R.Ui.BlackScene.FadeTransparent(0.3f, false);
        
        yield return R.Ui.LevelSelect.OpenWithAnim(true, true);
    }
}
