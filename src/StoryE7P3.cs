/*
 * Runs the final stretch of E7. On the first Start in a round it plays e7t7, and Update starts
 * P3Coroutine once that line ends, provided E7_P7 is still false. P3Coroutine shows volume-bar
 * animations and a guide between voice lines, then runs P4Coroutine. After StoryE7P2 has set
 * E7_P7, Start instead sets E7_P8 and plays e7t9, and Update runs P4Coroutine directly when that
 * ends. P4Coroutine plays language-specific effects, waits for two cup objects to be destroyed,
 * runs terminal scenes under a player freeze, records E7_Finish in save storage and save data, and
 * opens level select.
 */
using System.Collections;
using UnityEngine;

public class StoryE7P3 : BaseBehaviour
{
    [SerializeField] private GameObject copperCup;
    [SerializeField] private GameObject silverCup;
    /// <summary>
    /// Set from voice-over callbacks and polled each frame by Update, which starts the matching
    /// coroutine.
    /// </summary>
    private bool _e7p6Finished = false;
    private bool _e7p8Finished = false;
    /// <summary>
    /// Per-instance guards, so each coroutine starts only once even though Update checks every
    /// frame.
    /// </summary>
    private bool _e7p10 = false;
    private bool _e7p11 = false;
    [SerializeField]private SceneGate gate;
    [SerializeField] private GameObject guide;
    
    private bool _e7p6
    {
        get => RoundStorage.Get("E7_P6", false);
        set => RoundStorage.Set("E7_P6", value);
    }

    private bool _e7p7
    {
        get => RoundStorage.Get("E7_P7", false);
        set => RoundStorage.Set("E7_P7", value);
    }
    private bool _e7p8
    {
        get => RoundStorage.Get("E7_P8", false);
        set => RoundStorage.Set("E7_P8", value);
    }
    /// <summary>
    /// Write-only, and unlike the flags above it goes to SaveStorage, which StoryE7Switch reads.
    /// </summary>
    private bool e7Finish
    {
        set => SaveStorage.Set("E7_Finish", value);
    }

    /// <summary>
    /// Holds the most recent effect source from P4Coroutine, so OnDestroy can stop it if the object
    /// goes away mid-playback.
    /// </summary>
    private AudioSource _audioSource;

    void Start()
    {
        if (!_e7p6)
        {
            _e7p6 = true;
            R.Audio.PlayVoiceOver("e7t7", () => { _e7p6Finished = true; });
        }

        // E7_P7 comes from StoryE7P2 on the visit after E7_P6 was set; background music stops
        // before e7t9.
        if (_e7p7)
        {
            _e7p8 = true;
            R.Audio.StopBGM();
            R.Audio.PlayVoiceOver("e7t9", () => { _e7p8Finished = true; });
        }
    }

    private void Update()
    {
        // The !_e7p7 check keeps P3Coroutine off the e7t9 path, where Update goes straight to
        // P4Coroutine instead.
        if (!_e7p10 && _e7p6Finished && !_e7p7)
        {
            _e7p10 = true;
            StartCoroutine(P3Coroutine());
        }

        if (!_e7p11 && _e7p7 && _e7p8Finished)
        {
            _e7p11 = true;
            StartCoroutine(P4Coroutine());
        }
    }

    private void OnDestroy()
    {
        if (_audioSource != null)
        {
            _audioSource.Stop();
            _audioSource.clip = null;
        }
        // Hiding the volume UI here covers the case where P3Coroutine stops between Show and Hide.
        R.Ui.Volume.Hide();
    }

    IEnumerator P3Coroutine()
    {
        yield return new WaitForSeconds(3f);
        R.Audio.StopBGM();
        yield return R.Audio.PlayVoiceOver("e7t11");
        yield return R.Ui.Volume.Show(0.5f);
        yield return R.Ui.Volume.BarAnim(1f, 0.5f);
        yield return R.Ui.Volume.Hide();
        yield return R.Audio.PlayVoiceOver("e7t12");
        yield return R.Audio.PlayVoiceOver("e7t13");
        // e7t14 is started but not awaited, so the volume bar animation plays over it; the
        // voice-over is awaited only after Hide.
        var coroutine = R.Audio.PlayVoiceOver("e7t14");
        yield return R.Ui.Volume.Show(1f);
        yield return R.Ui.Volume.BarAnim(0.5f, 0.5f);
        yield return R.Ui.Volume.Hide();
        yield return coroutine;

        guide.SetActive(true);
        yield return new WaitForSeconds(1f);
        yield return R.Audio.PlayVoiceOver("e7t15");
        guide.SetActive(false);
        yield return new WaitForSeconds(1f);

        // P4 runs nested, so P3Coroutine ends only when P4Coroutine ends.
        yield return StartCoroutine(P4Coroutine());
    }

    IEnumerator P4Coroutine()
    {
        yield return R.Audio.PlayVoiceOver("e7t16");
        yield return new WaitForSeconds(5f);

        // These are the default effect IDs, replaced by the Chinese pair or the Japanese pair
        // depending on the audio language; Chinese is checked first.
        int audioId1 = 481;
        int audioId2 = 483;
        
        if (UIAudioLanguage.IsChinese)
        {
            audioId1 = 473;
            audioId2 = 475;
        }else if (UIAudioLanguage.IsJapanese)
        {
            audioId1 = 489;
            audioId2 = 491;
        }
        
        _audioSource = R.Audio.PlayEffect(audioId1);
        // Waits exactly the clip length, so this relies on PlayEffect returning a source with a
        // clip assigned.
        yield return  new WaitForSeconds(_audioSource.clip.length);
        
        yield return new WaitForSeconds(5f);
        
        _audioSource = R.Audio.PlayEffect(audioId2);
        yield return  new WaitForSeconds(_audioSource.clip.length);
        yield return new WaitForSeconds(30f);

        R.Trophy.AwardTrophy(Trophy.TrophyEnum.完成关卡7);
        
        gate.openType = SceneGate.OpenType.None;
        yield return R.Audio.PlayVoiceOver("e7t19");
        yield return R.Audio.PlayVoiceOver("e7t20");

        yield return R.Ui.Terminal.OpenWithAnim();
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e7s1);
        yield return R.Ui.Terminal.CloseWithAnim();

        copperCup.SetActive(true);
        // Polls each frame until the cup object is destroyed, since Unity's null comparison is
        // true for destroyed objects; the trophy is awarded only after that.
        while (copperCup != null)
        {
            yield return null;
        }
        
        R.Trophy.AwardTrophy(Trophy.TrophyEnum.铜杯);
        
        yield return R.Audio.PlayVoiceOver("e7t21");
        
        silverCup.SetActive(true);
        while (silverCup != null)
        {
            yield return null;
        }
        
        R.Trophy.AwardTrophy(Trophy.TrophyEnum.银杯);
        
        yield return R.Audio.PlayVoiceOver("e7t22");
        
        CameraFilterUtils.Create<CameraFilterPack_VHS_Tracking>();
        
        yield return R.Ui.Terminal.OpenWithAnim();
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e7s2);

        yield return R.Ui.Terminal.ShowProgressBar(0);
        // The bar animation toward 0.99 is not awaited, but the voice-over is; the bar is hidden
        // when e7t23 ends, whatever value it has reached.
        var voiceOver = R.Audio.PlayVoiceOver("e7t23");
        R.Ui.Terminal.SetProgressBarValueWithAnim(0.99f, 40f);
        yield return voiceOver;
        
        R.Ui.Terminal.HideProgressBar();
        R.Ui.Terminal.CloseWithoutAnim();
        
        // The player freeze lasts until FrozenResume near the end of this coroutine.
        WorldTime.Instance.TimeFrozenByFixedFrame(10, WorldTime.FrozenArgs.FrozenType.Player, false);
        R.Audio.StopBGM();

        yield return new WaitForSeconds(5f);

        yield return R.Ui.Terminal.OpenWithAnim(Color.green);
        // e7s3 is split on newlines and its first two lines are printed with a prompt between
        // them; a text with fewer than two lines would make the index throw.
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e7s3.Split('\n')[0]);
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e7s3.Split('\n')[1]);
        yield return R.Ui.Terminal.SetProgressBarValueWithAnim(1, 3);
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e7s4);

        // E7_Finish is stored twice: through SaveStorage, and as 1 in the save data's storage,
        // where the key is added if absent or overwritten if present.
        e7Finish = true;
        R.Trophy.AwardTrophy(Trophy.TrophyEnum.幸存者);
        yield return SaveManager.ModifySaveData(gameData =>
        {
            if (gameData.ThisSaveValidStorage.ContainsKey("E7_Finish"))
            {
                gameData.ThisSaveValidStorage["E7_Finish"] = 1;
            }
            else
            {
                gameData.ThisSaveValidStorage.Add("E7_Finish", 1);
            }
        });
        
        
        yield return R.Ui.Terminal.HideProgressBar();
        yield return R.Ui.Terminal.Clear();
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e7s5);
        yield return new WaitForSeconds(3f);
        // Alpha is set to 1 directly, so the screen is already black while the terminal closes.
        R.Ui.BlackScene.Alpha = 1;
        yield return R.Ui.Terminal.CloseWithAnim();
        yield return  new WaitForSeconds(3f);
        
        R.Ui.BlackScene.FadeTransparent();
        yield return R.Ui.Terminal.OpenWithAnim(Color.green);
        yield return R.Ui.Terminal.PrintShellPrompt();
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e7s6);
        yield return new WaitForSeconds(1f);
        
        R.Ui.BlackScene.FadeBlack(0.3f);
        yield return R.Ui.Terminal.CloseWithAnim();
        yield return  new WaitForSeconds(5f);
        
        // Filter removal, unfreeze and fade-in happen after the FadeBlack above, once the terminal
        // has closed.
        CameraFilterUtils.Remove<CameraFilterPack_VHS_Tracking>();
        WorldTime.Instance.FrozenResume();
        R.Ui.BlackScene.FadeTransparent();
        
        // Not awaited; the coroutine ends here.
        R.Ui.LevelSelect.OpenWithAnim();
    }
}
