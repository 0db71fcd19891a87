/*
 * Runs once per instance, when the player enters the trigger. It blocks input and plays a voice
 * line under a filter. Then it shows a red terminal with two prompts and a 3-second progress bar.
 * Last it turns the player and sends them through _gateToShi before resuming input.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class StoryE11P3 : BaseBehaviour
{
    [SerializeField] private SceneGate _gateToShi;
    private bool _shiTrigger = false;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player"))
        {
            return;
        }

        // The flag is set before the coroutine starts, so later entries, during or after the
        // sequence, are ignored.
        if (_shiTrigger)
        {
            return;
        }

        _shiTrigger = true;
        StartCoroutine(Sequence0());
    }

    private IEnumerator Sequence0()
    {
        InputSetting.Stop();
        CameraFilterUtils.Create<CameraFilterPack_TV_PlanetMars>();
        yield return R.Audio.PlayVoiceOver("e11t6");
        CameraFilterUtils.Remove<CameraFilterPack_TV_PlanetMars>();
        yield return R.Ui.Terminal.OpenWithAnim(Color.red);
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e11s1);
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e11s2);
        yield return R.Ui.Terminal.ShowProgressBar(0f);
        yield return R.Ui.Terminal.SetProgressBarValueWithAnim(1f,3f);
        yield return R.Ui.Terminal.HideProgressBar();
        yield return R.Ui.Terminal.CloseWithAnim();

        // Turning and entering the gate happen while input is still stopped, so the player cannot
        // act in between.
        R.Player.ActionController.TurnRound(1);
        _gateToShi.Enter(false);

        InputSetting.Resume();
    }
}
