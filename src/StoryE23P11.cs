/*
 * Runs the opening terminal cutscene. Start subscribes to the level-select start button, hides the
 * UI, enters Story mode and launches Sequence0. Sequence0 loops an error sound under a TV filter
 * until any key, prints a failed repair in the terminal and ends by opening level select. Pressing
 * the start button there runs Sequence1, which fills the progress bar, fades in from black, starts
 * the BGM and leaves Story mode.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class StoryE23P11 : BaseBehaviour
{
    [SerializeField] private SpriteRenderer _blackMask;

    [SerializeField] private GameObject _errorBoom;
    [SerializeField] private Texture _repairError;
    [SerializeField] private Texture _repairError_cn;
    [SerializeField] private Texture _repairError_cn_tw;

    #region Unity lifecycle

    private void Awake()
    {
        // The mask starts opaque black and stays up until Sequence1 hides it behind the fully
        // black scene.
        _blackMask.color = Color.black;
        
    }

    private void Start()
    {
        R.Ui.LevelSelect.StartButtonClickEvent += StartButtonClickEvent;
        R.Ui.HideUI(true);
        R.Mode.EnterMode(Mode.AllMode.Story);
        StartCoroutine(Sequence0());
    }

    #endregion

    #region Coroutine sequences

    private IEnumerator Sequence0()
    {
        R.Ui.Pause.Enabled = false;
        CameraFilterUtils.Create<CameraFilterPack_TV_80>(R.Ui.CameraGO);
        _errorBoom.SetActive(true);
        // The effect is looped so it repeats until the key press below stops it.
        AudioSource audiosource = R.Audio.PlayEffect(362);
        audiosource.loop = true;
        while (!Core.Input.AnyKey.OnClick)
        {
            yield return null;
        }
        audiosource.loop = false;
        audiosource.Stop();
        _errorBoom.SetActive(false);
        CameraFilterUtils.Remove<CameraFilterPack_TV_80>(R.Ui.CameraGO);
        R.Ui.Pause.Enabled = true;
        yield return R.Ui.Terminal.OpenWithAnim();

        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e23s1);

        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e23s1);
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e23s1);

        yield return R.Ui.Terminal.PrintlnInstantly(string.Empty);
        yield return new WaitForSeconds(0.5f);
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e23s2);
        yield return R.Ui.Terminal.ShowProgressBar(0);

        // Stops at 0.99 over 3 seconds; the bar reaches 1 only in Sequence1.
        yield return R.Ui.Terminal.SetProgressBarValueWithAnim(0.99f, 3);

        // Simplified and traditional Chinese each get their own error image; every other language
        // uses the default.
        if (UILanguage.IsSimplifiedChinese)
            yield return R.Ui.Terminal.ShowTexture(_repairError_cn, 1, 1);
        else if (UILanguage.IsTraditionalChinese)
            yield return R.Ui.Terminal.ShowTexture(_repairError_cn_tw, 1, 1);
        else
            yield return R.Ui.Terminal.ShowTexture(_repairError, 1, 1);

        while (!Core.Input.AnyKey.OnClick)
        {
            yield return null;
        }

        yield return R.Ui.Terminal.HideTexture();
        yield return R.Ui.Terminal.HideProgressBar();
        yield return R.Ui.Terminal.Println(string.Empty);
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e23s3);

        yield return new WaitForSeconds(1f);

        yield return R.Ui.Terminal.Clear();


        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e23s4, 0.5f);
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Terminal.CloseWithoutAnim();

        // Sequence0 ends here with level select open; the cutscene continues only through
        // StartButtonClickEvent.
        yield return R.Ui.LevelSelect.OpenWithAnim(false, false);
    }

    private IEnumerator Sequence1()
    {
        yield return R.Ui.LevelSelect.CloseWithAnim();

        yield return R.Ui.Terminal.OpenWithoutAnim();

        yield return R.Ui.Terminal.ShowProgressBar(0);

        yield return R.Ui.Terminal.SetProgressBarValueWithAnim(1, 3);

        yield return R.Ui.Terminal.HideProgressBar();

        yield return R.Ui.Terminal.CloseWithAnim();

        // The black scene is set fully opaque before the mask is hidden, then fades clear over 3
        // seconds.
        R.Ui.BlackScene.Alpha = 1;
        _blackMask.gameObject.SetActive(false);
        R.Audio.PlayBGM(277, true);
        yield return R.Ui.BlackScene.FadeTransparent(3);

        R.Mode.ExitMode(Mode.AllMode.Story);
    }

    #endregion

    #region Event Handle

    private void StartButtonClickEvent(object sender, System.EventArgs args)
    {
        StartCoroutine(Sequence1());
        // Unsubscribes after the first click so later start presses do not rerun Sequence1.
        R.Ui.LevelSelect.StartButtonClickEvent -= StartButtonClickEvent;
    }

    #endregion
}
