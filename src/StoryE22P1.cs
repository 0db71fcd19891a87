/*
 * Runs the E22 sequence after the area's battle ends. It locks the exits and waits for the supply
 * box to break. It then grants flash level 2 with a tutorial video and stages a paused "email"
 * scene and a terminal map before opening the way right. Start removes this object and the supply
 * box when the player already has flash level 2.
 */
using System.Collections;
using UnityEngine;

public class StoryE22P1 : BaseBehaviour
{
    [SerializeField] private BattleZoneGate _battleZoneGateL;
    [SerializeField] private Texture _map;
    [SerializeField] private Texture _mapCn;

    [SerializeField] private SceneGate gate;
    [SerializeField] SupplyBoxAction supplyBox;

    /// <summary>
    /// Write-only here; StoryE22Guide reads the same key.
    /// </summary>
    private bool E22Email
    {
        set { RoundStorage.Set("E22_Email", value); }
    }

    private void OnEnable()
    {
        GameWorld.EventManager.RegisterEvent<GameWorld.BattleEventArgs>(Core.GameEvent.Battle, BattleOver,
            GameWorld.EventManager.ListenerQueue.Game);
    }


    private void OnDisable()
    {
        GameWorld.EventManager.UnregisterEvent<GameWorld.BattleEventArgs>(Core.GameEvent.Battle, BattleOver,
            GameWorld.EventManager.ListenerQueue.Game);
    }

    private void Start()
    {
        if (R.Player.Attribute.flashLevel >= 2)
        {
            Destroy(supplyBox.gameObject);
            Destroy(gameObject);
        }
    }

    #region Event Handle

    private bool BattleOver(string eventName, object sender, GameWorld.BattleEventArgs args)
    {
        if (args.Status == GameWorld.BattleEventArgs.BattleStatus.End)
        {
            StartCoroutine(P1Coroutine());
        }
        return true;
    }

    #endregion

    #region Coroutine

    private IEnumerator P1Coroutine()
    {
        // Setting the scene gate to None and raising the left battle gate keep the player in the
        // area until the end of the coroutine restores both.
        gate.openType = SceneGate.OpenType.None;
        _battleZoneGateL.Appear();

        /*
         * E22
         * Automatic Voice-over, subtitle.
         * 
         * Break the ammo box.
         */
        yield return R.Audio.PlayVoiceOver("e22t1");
        yield return supplyBox.WaitForBreak();

        /*
         * Earn Flash Shift LV 2.
         */
        yield return new WaitForSeconds(2f);
        // Input is resumed only if something has stopped it, so an already running input is left
        // alone.
        if (!InputSetting.IsWorking())
        {
            InputSetting.Resume();
        }
        R.Player.Attribute.flashLevel = 2;
        // Refills flash charges to the new maximum and clears the cooldown, then syncs the flash
        // UI to the full count.
        R.Player.Attribute.currentFlashTimes = R.Player.Attribute.flashTimes;
        R.Player.Attribute.FlashCd = 0;
        R.Ui.Flash.RecoverAll(R.Player.Attribute.flashTimes);

        
        yield return R.Audio.PlayVoiceOver("e22t2");
        
        // show flash2 tutorial
        R.Mode.EnterMode(Mode.AllMode.Story);
        yield return R.Ui.Tutorial.PlayVideo("Movies/ps4", "flash2.mp4");
        R.Mode.ExitMode(Mode.AllMode.Story);

        yield return new WaitForSeconds(3f);

        yield return R.Audio.PlayVoiceOver("e22t3");

        /*
            * On_Screen_Script
            * You receive an email.
        */
        WorldTime.Instance.TimeFrozenByFixedFrame(1, WorldTime.FrozenArgs.FrozenType.Player, false);
        // Pauses world time, switches to UI mode, blocks the pause menu, mutes effects and stops
        // the BGM under a TV artefact filter. The 3-second wait below uses the
        // time-scale-independent variant while world time is paused.
        WorldTime.Pause();
        R.Mode.EnterMode(Mode.AllMode.UI);
        R.Ui.Pause.Enabled = false;
        R.Audio.IsEffectsMute = true;
        R.Audio.StopBGM();
        CameraFilterUtils.Create<CameraFilterPack_TV_Artefact>();
        yield return WorldTime.WaitForSecondsIgnoreTimeScale(3f);
        R.Audio.IsEffectsMute = false;

        // Stored in RoundStorage for StoryE22Guide, which reads it in its Start.
        E22Email = true;
        yield return R.Ui.uiNotifacation.Show(I2.Loc.ScriptLocalization.Story.e22s1, 2f);
        R.Ui.uiNotifacation.FadeIn(I2.Loc.ScriptLocalization.mobile.e22s2);

        // Polls once per frame until any key is clicked, then plays a click sound and fades the
        // notification out.
        while (true)
        {
            if (Core.Input.AnyKey.OnClick)
            {
                R.Audio.PlayEffect(364);
                yield return R.Ui.uiNotifacation.FadeOut(0);
                break;
            }
            yield return null;
        }
        /*
            * Terminal
            * Open Map
        */
        yield return R.Ui.Terminal.OpenWithAnim(Color.white);
        
        WorldTime.Resume();

        yield return R.Ui.Terminal.Print(I2.Loc.ScriptLocalization.Story.e22s3);
        yield return R.Ui.Terminal.Println(I2.Loc.ScriptLocalization.Story.e22s4, 0.5f);
        // The current local date and time is formatted into the localized e22s5 line.
        yield return R.Ui.Terminal.Println(string.Format(I2.Loc.ScriptLocalization.mobile.e22s5, System.DateTime.Now));
        yield return R.Ui.Terminal.ShowTexture(UILanguage.IsChinese ? _mapCn : _map, 0.3f, 1f);

        // The first click enlarges the map to full screen and then ignores clicks for 1 second.
        // The second click shrinks it back to 0.3 and ends the loop.
        bool hasShowRawImage = false;
        while (true)
        {
            if (Core.Input.AnyKey.OnClick)
            {
                if (!hasShowRawImage)
                {
                    R.Ui.Terminal.SetTextureFullScreen();
                    hasShowRawImage = true;
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    R.Ui.Terminal.SetTextureSize(0.3f);
                    break;
                }
            }
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        yield return R.Ui.Terminal.CloseWithAnim();
        R.Ui.Terminal.HideTexture();
        // Reverses the earlier setup: time is unfrozen, the filter is removed, the scene gate
        // opens to the right, the battle gate is lowered, UI mode is left and the pause menu is
        // enabled again.
        SingletonMono<WorldTime>.Instance.FrozenResume();
        CameraFilterUtils.Remove<CameraFilterPack_TV_Artefact>();
        gate.openType = SceneGate.OpenType.Right;
        _battleZoneGateL.DisAppear();
        R.Mode.ExitMode(Mode.AllMode.UI);
        R.Ui.Pause.Enabled = true;
    }

    #endregion
}
