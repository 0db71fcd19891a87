/*
 * Runs a scripted choice scene that starts once the player comes within one unit horizontally of
 * this object. It locks the area, shows a localized question with two answer labels and waits for
 * L2 or R2. Each question stage polls the triggers every frame and starts the next stage itself.
 * R2 moves on through P4, P5 and P6_1 to P6_2. L2, or either trigger during P6_1, ends in P7 or
 * P8, which lift the lock. The shared P6Break flag tells a watcher coroutine whether P6_1 can
 * still be cut short.
 */
using System.Collections;
using DG.Tweening;
using ExtensionMethods;
using I2.Loc;
using UnityEngine;

public class StoryE10P3 : BaseBehaviour
{
    [SerializeField] private SceneGate gate1;
    [SerializeField] private SceneGate gate2;
    [SerializeField] private BoxCollider2D gateCollider;
    [SerializeField] private TextMesh text_Main;
    [SerializeField] private TextMesh text_Yes;
    [SerializeField] private TextMesh text_No;
    [SerializeField] private GameObject pig;
    [SerializeField] private BattleZoneGate _gateL;
    [SerializeField] private BattleZoneGate _gateR;
    [SerializeField] private GameObject _airWall1;
    [SerializeField] private GameObject _airWall2;
    
    /// <summary>
    /// Set on the first frame the player is in range, so the scene starts only once per instance.
    /// </summary>
    private bool _trigger = false;
    /// <summary>
    /// True while P6_1Coroutine is in its part that can be cut short; P6BreakCoroutine watches for
    /// L2 or R2 only while this stays true.
    /// </summary>
    private bool P6Break = false;

    private void Update()
    {
        if (!_trigger)
        {
            // Only the x distance counts, so a player at any height within 1 unit on x starts the
            // scene.
            if (Mathf.Abs(R.Player.Transform.position.x - transform.position.x) < 1f)
            {
                _trigger = true;
                StartCoroutine(P3Coroutine());
            }
        }
    }

    private void OnDestroy()
    {
        // Hides the mobile L2/R2 buttons when this object goes away, whichever stage was showing
        // them.
        MobileInputPlayer.Instance.HideL2R2(true);
    }

    /// <summary>
    /// Sets the text only when it differs, then tweens alpha from 0 to 1 over time seconds and ends
    /// when the tween completes; the fade starts from 0 even if the text was already visible.
    /// </summary>
    private IEnumerator ShowTextWithContent(TextMesh text, string content,float time)
    {
        if (text.text != content)
        {
            text.text = content;
        }
        
        yield return DOTween.To(
            a => { text.color = text.color.SetAlpha(a); }
            , 0, 1, time).WaitForCompletion();
    }

    /// <summary>
    /// Fades alpha from 1 to 0 over one second; callers start it without waiting, so the three
    /// texts fade out together.
    /// </summary>
    private IEnumerator HideText(TextMesh text)
    {
        yield return DOTween.To(
            a => { text.color = text.color.SetAlpha(a); }
            , 1, 0, 1).WaitForCompletion();
    }
    
    private IEnumerator P3Coroutine()
    {
        // Locks the area: both scene gates stop opening, the battle-zone gates and air walls
        // appear and gateCollider is turned off; P7Coroutine and P8Coroutine undo all of this
        // except gate1, which stays at None.
        gate1.openType = SceneGate.OpenType.None;
        gate2.openType = SceneGate.OpenType.None;
        
        _gateL.Appear();
        _gateR.Appear();
        
        _airWall1.SetActive(true);
        _airWall2.SetActive(true);
        gateCollider.enabled = false;
        
        // The voice starts here but is awaited only after the texts are shown, so speech and fades
        // overlap.
        YieldInstruction t3 = R.Audio.PlayVoiceOver("e10t3");
        yield return StartCoroutine(ShowTextWithContent(text_Main,ScriptLocalization.Story.e10s2,2f));
        StartCoroutine(ShowTextWithContent(text_Yes,ScriptLocalization.Story.e10s3,1f));
        StartCoroutine(ShowTextWithContent(text_No,ScriptLocalization.Story.e10s4,1f));
        // 1.2 seconds covers the two 1-second answer fades started just above.
        yield return new WaitForSeconds(1.2f);
        yield return t3;

        MobileInputPlayer.Instance.ShowL2R2(ScriptLocalization.Story.e10s3, ScriptLocalization.Story.e10s4);
        
        
        // Polls once per frame; R2 is checked first, so if both triggers go down on the same frame
        // R2 wins.
        while (true)
        {
            if (Core.Input.Game.R2.OnPressed)
            {
                StartCoroutine(P4Coroutine());
                break;
            }
            else if (Core.Input.Game.L2.OnPressed)
            {
                StartCoroutine(P7Coroutine());
                break;
            }
            yield return null;
        }
    }

    private IEnumerator P4Coroutine()
    {
        StartCoroutine(HideText(text_Main));
        StartCoroutine(HideText(text_Yes));
        StartCoroutine(HideText(text_No));
        MobileInputPlayer.Instance.HideL2R2(true);
        // The voice line plays in full with the texts hidden before the same question is asked
        // again.
        yield return R.Audio.PlayVoiceOver("e10t4");
        yield return StartCoroutine(ShowTextWithContent(text_Main,ScriptLocalization.Story.e10s2,2f));
        StartCoroutine(ShowTextWithContent(text_Yes,ScriptLocalization.Story.e10s3,1f));
        StartCoroutine(ShowTextWithContent(text_No,ScriptLocalization.Story.e10s4,1f));
        // Here the mobile buttons appear before the 1.2-second wait, but presses are still only
        // read after it.
        MobileInputPlayer.Instance.ShowL2R2(ScriptLocalization.Story.e10s3, ScriptLocalization.Story.e10s4);
        yield return new WaitForSeconds(1.2f);
        
        while (true)
        {
            if (Core.Input.Game.R2.OnPressed)
            {
                StartCoroutine(P5Coroutine());
                break;
            }
            else if (Core.Input.Game.L2.OnPressed)
            {
                StartCoroutine(P7Coroutine());
                break;
            }
            yield return null;
        }
    }
    private IEnumerator P5Coroutine()
    {
        // The VHS rewind filter and a 1-second shake run alongside the start of e10t5; the filter
        // is removed after one second, before the voice is awaited.
        YieldInstruction t5 = R.Audio.PlayVoiceOver("e10t5");
        CameraFilterUtils.Create<CameraFilterPack_TV_VHS_Rewind>();
        R.Camera.Controller.CameraShake(1f,0.2f, CameraController.ShakeTypeEnum.Rect);
        StartCoroutine(HideText(text_Main));
        StartCoroutine(HideText(text_Yes));
        StartCoroutine(HideText(text_No));
        MobileInputPlayer.Instance.HideL2R2(true);
        yield return new WaitForSeconds(1);
        CameraFilterUtils.Remove<CameraFilterPack_TV_VHS_Rewind>();
        yield return t5;
        YieldInstruction t6 = R.Audio.PlayVoiceOver("e10t6");
        // e10s5 fades in over 1 second, stays for 1 second and fades out over 1 second, and only
        // then is e10t6 awaited.
        yield return StartCoroutine(ShowTextWithContent(text_Main,ScriptLocalization.Story.e10s5,1));
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(HideText(text_Main));
        yield return t6;
        yield return R.Audio.PlayVoiceOver("e10t7");
        
        StopCoroutine("P4L2Coroutine");
        yield return StartCoroutine(ShowTextWithContent(text_Main,ScriptLocalization.Story.e10s2,2f));
        StartCoroutine(ShowTextWithContent(text_Yes,ScriptLocalization.Story.e10s3,1f));
        StartCoroutine(ShowTextWithContent(text_No,ScriptLocalization.Story.e10s4,1f));
        MobileInputPlayer.Instance.ShowL2R2(ScriptLocalization.Story.e10s3, ScriptLocalization.Story.e10s4);
        yield return new WaitForSeconds(1.2f);
        
        while (true)
        {
            if (Core.Input.Game.R2.OnPressed)
            {
                // Started by name so that P6BreakCoroutine can stop it with
                // StopCoroutine("P6_1Coroutine"); Unity stops a coroutine by string only when it
                // was started by string.
                StartCoroutine("P6_1Coroutine");
                break;
            }
            else if (Core.Input.Game.L2.OnPressed)
            {
                StartCoroutine(P8Coroutine());
                break;
            }
            yield return null;
        }
    }

    private IEnumerator P6_1Coroutine()
    {
        // The flag must be raised before the watcher starts, or its loop would end at once.
        P6Break = true; 
        StartCoroutine(P6BreakCoroutine());
        YieldInstruction t8 = R.Audio.PlayVoiceOver("e10t8");

        CameraFilterUtils.Create<CameraFilterPack_TV_VHS_Rewind>();
        R.Camera.Controller.CameraShake(1f,0.2f, CameraController.ShakeTypeEnum.Rect);
        R.Audio.PlayEffect(SfxEnum.sfx_bell,text_Main.transform.position);
        StartCoroutine(HideText(text_Main));
        StartCoroutine(HideText(text_Yes));
        StartCoroutine(HideText(text_No));
        MobileInputPlayer.Instance.HideL2R2(true);
        // The rewind filter is created and removed in the same frame here, while P5Coroutine keeps
        // it on for a second.
        CameraFilterUtils.Remove<CameraFilterPack_TV_VHS_Rewind>();

        yield return t8;
        
        
        YieldInstruction t23 = R.Audio.PlayVoiceOver("e10t23");
        yield return StartCoroutine(ShowTextWithContent(text_Main,ScriptLocalization.Story.e10s6,1));
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(HideText(text_Main));
        yield return t23;

        
        yield return R.Ui.Terminal.OpenWithAnim(Color.white);
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e10s7);
        
        YieldInstruction t9 = R.Audio.PlayVoiceOver("e10t9");
        // The terminal bar goes from 0 to 1 over 2 seconds while e10t9 plays.
        yield return R.Ui.Terminal.ShowProgressBar(0f);
        yield return R.Ui.Terminal.SetProgressBarValueWithAnim(1f,2f);
        yield return R.Ui.Terminal.HideProgressBar();
        yield return R.Ui.Terminal.CloseWithAnim();

        yield return StartCoroutine(ShowTextWithContent(text_Main,ScriptLocalization.Story.e10s10, 2f));
        // Both answer texts and both mobile labels show the same string, e10s9, at a smaller
        // character size of 0.07.
        text_Yes.characterSize = 0.07f;
        text_No.characterSize = 0.07f;
        StartCoroutine(ShowTextWithContent(text_Yes,ScriptLocalization.Story.e10s9,1f));
        StartCoroutine(ShowTextWithContent(text_No,ScriptLocalization.Story.e10s9,1f));
        MobileInputPlayer.Instance.ShowL2R2(ScriptLocalization.Story.e10s9, ScriptLocalization.Story.e10s9);
        yield return new WaitForSeconds(1.2f);

        yield return t9;
        // The waits add up to 10 + 15 + 30 + 20 = 75 seconds plus five voice lines; during all of
        // it any L2 or R2 press makes P6BreakCoroutine stop this coroutine and run P8Coroutine.
        yield return R.Audio.PlayVoiceOver("e10t10");
        yield return new WaitForSeconds(10);
        yield return R.Audio.PlayVoiceOver("e10t11");
        yield return new WaitForSeconds(15);
        yield return R.Audio.PlayVoiceOver("e10t12");
        yield return new WaitForSeconds(30);
        yield return R.Audio.PlayVoiceOver("e10t13");
        yield return new WaitForSeconds(20);
        yield return R.Audio.PlayVoiceOver("e10t14");

        // Clearing the flag ends the watcher's loop, so from P6_2Coroutine on no trigger press
        // changes the outcome.
        P6Break = false;
        StartCoroutine(P6_2Coroutine());
    }
    
    private IEnumerator P6_2Coroutine()
    {
        // Reads no input at all; the scene plays through to the level select on its own.
        yield return new WaitForSeconds(20);
        yield return R.Audio.PlayVoiceOver("e10t15");
        yield return new WaitForSeconds(10);
        yield return R.Ui.Terminal.OpenWithAnim();
        yield return R.Audio.PlayVoiceOver("e10t16");
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e10s11);
        yield return R.Audio.PlayVoiceOver("e10t17");
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e10s12);
        yield return R.Audio.PlayVoiceOver("e10t18");
        YieldInstruction t19 = R.Audio.PlayVoiceOver("e10t19");
        yield return R.Ui.Terminal.ShowProgressBar(0f);
        yield return R.Ui.Terminal.SetProgressBarValueWithAnim(1f,2f);
        yield return new WaitForSeconds(1f);
        yield return R.Ui.Terminal.HideProgressBar();
        yield return R.Ui.Terminal.CloseWithAnim();
        
        yield return t19;
        
        // The compression filter stays on from here until the screen goes black.
        CameraFilterUtils.Create<CameraFilterPack_TV_CompressionFX>();
        yield return StartCoroutine(ShowTextWithContent(text_Main,ScriptLocalization.Story.e10s13, 1f));
        
        yield return R.Audio.PlayVoiceOver("e10t20");
        // All three texts and both mobile labels show the same string, e10s13.
        StartCoroutine(ShowTextWithContent(text_Yes,ScriptLocalization.Story.e10s13,1f));
        StartCoroutine(ShowTextWithContent(text_No,ScriptLocalization.Story.e10s13,1f));
        MobileInputPlayer.Instance.ShowL2R2(ScriptLocalization.Story.e10s13, ScriptLocalization.Story.e10s13);

        yield return R.Audio.PlayVoiceOver("e10t21");
        
        yield return R.Audio.PlayVoiceOver("e10t22");
        
        
        
        // The pig is shown for 3 seconds, then destroyed while the screen is black.
        pig.SetActive(true);
        yield return new WaitForSeconds(3);
        
        
        R.Ui.BlackScene.Alpha = 1;
        CameraFilterUtils.Remove<CameraFilterPack_TV_CompressionFX>();
        Destroy(pig);
        R.Audio.StopBGM(true);
        // Freezes the player through WorldTime for the 5-second black pause and the terminal
        // message; FrozenResume releases it before the level select opens.
        SingletonMono<WorldTime>.Instance.TimeFrozenByFixedFrame(1, WorldTime.FrozenArgs.FrozenType.Player,false);
        yield return new WaitForSeconds(5);
        R.Trophy.AwardTrophy(13);
        R.Ui.BlackScene.Alpha = 0;
        yield return R.Ui.Terminal.OpenWithAnim();
        yield return R.Ui.Terminal.Print(ScriptLocalization.Story.e10s15);
        yield return new WaitForSeconds(3);
        yield return R.Ui.Terminal.CloseWithAnim();
        SingletonMono<WorldTime>.Instance.FrozenResume();
        R.Ui.LevelSelect.OpenWithAnim(true,true);

    }

    private IEnumerator P6BreakCoroutine()
    {
        // Yields before the first check, so the R2 press that started P6_1Coroutine in this frame
        // is not read again.
        while (P6Break)
        {
            yield return null;
            if (Core.Input.Game.L2.OnPressed || Core.Input.Game.R2.OnPressed)
            {
                // Works only because P6_1Coroutine was started by name; P6Break stays true
                // afterwards, but this loop has already ended.
                StopCoroutine("P6_1Coroutine");
                StartCoroutine(P8Coroutine());
                break;
            }
        }
    }

    /// <summary>
    /// L2 outcome from P3 or P4: bell, hide the question and the mobile buttons, play e10t24, then
    /// reopen the area by undoing every lock from P3Coroutine except gate1.
    /// </summary>
    private IEnumerator P7Coroutine()
    {
        R.Audio.PlayEffect(SfxEnum.sfx_bell,text_Main.transform.position);
        StartCoroutine(HideText(text_Main));
        StartCoroutine(HideText(text_Yes));
        StartCoroutine(HideText(text_No));
        MobileInputPlayer.Instance.HideL2R2(true);
        yield return R.Audio.PlayVoiceOver("e10t24");
        gateCollider.enabled = true;
        _gateL.DisAppear();
        _gateR.DisAppear();
        _airWall1.SetActive(false);
        _airWall2.SetActive(false);
        gate2.openType = SceneGate.OpenType.Left;
    }

    /// <summary>
    /// Same as P7Coroutine except for voice line e10t25; reached by L2 in P5Coroutine or by either
    /// trigger during P6_1Coroutine.
    /// </summary>
    private IEnumerator P8Coroutine()
    {
        R.Audio.PlayEffect(SfxEnum.sfx_bell,text_Main.transform.position);
        StartCoroutine(HideText(text_Main));
        StartCoroutine(HideText(text_Yes));
        StartCoroutine(HideText(text_No));
        MobileInputPlayer.Instance.HideL2R2(true);
        yield return R.Audio.PlayVoiceOver("e10t25");
        gateCollider.enabled = true;
        _gateL.DisAppear();
        _gateR.DisAppear();
        _airWall1.SetActive(false);
        _airWall2.SetActive(false);
        gate2.openType = SceneGate.OpenType.Left;
    }
}
