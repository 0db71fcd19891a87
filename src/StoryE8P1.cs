/*
 * Plays an automatic E8 intro. One second after Start it hides the UI, stops the music and adds a
 * compression camera filter. It then plays e8t1, prints a terminal line, and fills a progress bar.
 * Finally it closes the terminal, removes the filter and enters _gate2. OnDestroy also removes the
 * filter, so the filter does not outlive this object if the sequence stops early.
 */
using System.Collections;
using UnityEngine;

public class StoryE8P1 : BaseBehaviour
{
    [SerializeField] private SceneGate _gate2;

    private void Start()
    {
        StartCoroutine(Sequence0());
    }

    private void OnDestroy()
    {
        CameraFilterUtils.Remove<CameraFilterPack_TV_CompressionFX>();
    }

    IEnumerator Sequence0()
    {
        yield return new WaitForSeconds(1f);
        R.Ui.HideUI(false);
        R.Audio.StopBGM();
        CameraFilterUtils.Create<CameraFilterPack_TV_CompressionFX>();
        
        yield return R.Audio.PlayVoiceOver("e8t1");
        yield return R.Ui.Terminal.OpenWithAnim(Color.green);
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e8s1, 0.1f);
        
        yield return R.Ui.Terminal.ShowProgressBar(0);
        
        yield return R.Ui.Terminal.SetProgressBarValueWithAnim(1, 3);

        yield return new WaitForSeconds(1f);
        R.Ui.Terminal.HideProgressBar();
        yield return R.Ui.Terminal.CloseWithoutAnim();

        CameraFilterUtils.Remove<CameraFilterPack_TV_CompressionFX>();

        // Entering the gate is the last step, after the terminal has closed and the filter is
        // gone.
        _gate2.Enter(false);
    }
}
