/*
 * Tests the story scripts of episodes E11 to E23 and a few shared behaviours, with each test run
 * in its own fresh load through Fresh, its objects built in code and time advanced with Host.Run,
 * Host.Frame and Tap. Scene, Trigger, Gate and Zone add components and set their private fields
 * while the object is still inactive, then switch it on; StoryRoom supplies the player and camera
 * for scenes the player walks into. Results are read back from the UI under R, saved storage,
 * PlayerPrefs and the captured Logs, where Unvoiced lists the voice lines that had no clip. Hints
 * turns the tutorial panel into one string, so a run of timed checks can be compared as a single
 * array; Answer, Ends and Raise drive the question prompt, coroutines and freeze events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameWorld;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Frozen = WorldTime.FrozenArgs.FrozenType;

public class StoryE11ToE23Tests : Play
{
    /// <summary>
    /// The two answer keys tapped by Answer for the E23P16 question; Yes and No are only names
    /// these tests give them.
    /// </summary>
    private const KeyCode Yes = KeyCode.JoystickButton6, No = KeyCode.JoystickButton7;

    [Fact]
    public void E11P2SendsThePlayerBackThreeTimesThenLetsThemPass()
    {
        // Outside the fresh load, Fresh runs this same method inside it and returns true, so the
        // rest only ever runs in the fresh copy; every test below starts the same way.
        if (Fresh()) return;
        var player = StoryRoom(-5);
        var point = Obj("Point", -8).transform;
        // The trigger sits at x 0 and the send-back point at x -8, so a player sent back is read
        // at -8 and one let through stays at 0.
        Trigger<StoryE11P2>(0, 0, s => Set(s, "_point1", point));
        var at = new List<float>();
        // Each pass walks the player in at 0 and out to -5. The move out matters because the next
        // move in has to count as a fresh entry.
        for (int i = 0; i < 5; i++)
        {
            player.transform.position = Vector3.zero;
            Host.Run(0.1f);
            at.Add(player.transform.position.x);
            player.transform.position = new Vector3(-5, 0, 0);
            Host.Run(0.1f);
        }
        // Five entries: the first three send the player back to -8 and the last two leave it at 0.
        Assert.Equal(new float[] { -8, -8, -8, 0, 0 }, at);
        // No voice clips were put in Resources, so each line asked for shows up as a warning; four
        // lines are expected over the five entries.
        Assert.Equal(new[] { "e11t2", "e11t3", "e11t4", "e11t5" }, Unvoiced());
        Assert.Equal(6, RoundStorage.Get("E11_p2_times", 0));
    }

    [Fact]
    public void E11P3RepairsOnTheRedTerminalThenSendsThePlayerToShi()
    {
        if (Fresh()) return;
        // Only e11t6 gets a clip; the test after this one leaves it out to check the warning path.
        Voices("e11t6");
        var player = E11P3();
        // After 0.5 s the Mars filter is on and input is off. After 3.5 s in all, the filter is
        // gone and the terminal is open in red; after 8.5 s it has printed both lines and closed.
        Host.Run(0.5f);
        Assert.NotNull(Camera.main.GetComponent<CameraFilterPack_TV_PlanetMars>());
        Assert.False(InputSetting.IsWorking() || R.Ui.Terminal.IsOpen);
        Host.Run(3f);
        Assert.Null(Camera.main.GetComponent<CameraFilterPack_TV_PlanetMars>());
        Assert.True(R.Ui.Terminal.IsOpen && R.Ui.Terminal.TextColor == Color.red);
        Host.Run(5f);
        Assert.Equal("$ e11s1\n$ e11s2\n", R.Ui.Terminal.Text);
        Assert.False(R.Ui.Terminal.IsOpen || R.Ui.Terminal.IsProgressBarShown);
        // E11P3 turns the player to scale x -1, so a positive x here shows the scene faced the
        // player back round before handing over control.
        Assert.True(player.transform.localScale.x > 0 && InputSetting.IsWorking());
        Assert.Equal("Shi", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AMissingVoiceLineIsWarnedAndTheSceneGoesOn()
    {
        if (Fresh()) return;
        E11P3();
        Host.Run(0.1f);
        Assert.Contains("Warning: Voice-over not found: Audio/Voice/e11t6", Logs);
        Assert.True(R.Ui.Terminal.IsOpen);
    }

    /// <summary>
    /// Builds the E11P3 room and returns the player already moved into the trigger. The move comes
    /// after setup, so the entry falls in the first run of time.
    /// </summary>
    private static GameObject E11P3()
    {
        var player = StoryRoom(-5);
        player.transform.localScale = new Vector3(-1, 1, 1);
        var gate = Gate("Shi");
        Trigger<StoryE11P3>(0, 0, s => Set(s, "_gateToShi", gate));
        player.transform.position = Vector3.zero;
        return player;
    }

    [Fact]
    public void E11P4PlaysTheVideoBetweenItsLinesThenLeavesThroughTheTerminal()
    {
        if (Fresh()) return;
        StoryRoom(-5);
        Clip("Audio/Sfx/457", 1f);
        var screen = Add<MeshRenderer>(On(Obj("Screen", 20)));
        var gate = Gate("E11P5");
        Trigger<StoryE11P4>(0, 0, s => { Set(s, "_gate2", gate); Set(s, "_videoRenderer", screen); });
        // One frame before the player arrives, so the check below sees the screen switched off at
        // start.
        Host.Frame();
        Assert.False(screen.gameObject.activeSelf);
        R.Player.SetPosition(Vector3.zero);
        Host.Run(0.2f);
        var video = screen.GetComponent<MediaPlayer>();
        Assert.Equal("Movies/ps4/koi.mp4", video.m_VideoPath);
        // The one-second test clip for sfx 457 and the empty video path let the video report
        // finished within 0.2 s.
        Assert.True(video.Control.IsFinished() && screen.gameObject.activeSelf);
        Assert.Equal(new[] { "e11t7", "e11t8", "e11t23", "e11t9" }, Unvoiced());
        Host.Run(1f);
        Assert.Equal("e11t11", Unvoiced().Last());
        // Unity's == reports destroyed objects as null, so this checks that the screen and its
        // player were destroyed.
        Assert.True(screen == null && video == null && R.Ui.Terminal.IsOpen);
        Host.Run(6f);
        Assert.Equal("$ e11s3\ne11s2", R.Ui.Terminal.Text);
        Assert.Equal("E11P5", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void E11P5HandsTheRoomToShiUntilItGoes()
    {
        if (Fresh()) return;
        var player = StoryRoom();
        // Windy and the player start active so the test can see E11P5 hide them while Shi has the
        // room and show them again once it goes.
        var windy = On(Obj("Windy"));
        var shi = Obj("Shi");
        var p5 = Scene<StoryE11P5>("_shi", shi);
        Host.Frame();
        Assert.True(shi.activeSelf && R.Mode.IsInShiMode() && MobileInputPlayer.Instance.IsShiLayout);
        Assert.False(R.Ui.IsHudShown || player.activeSelf || windy.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Trophy/14"));
        Assert.Equal(new[] { "e11t15" }, Unvoiced());
        // Destroying only the StoryE11P5 component is enough to end Shi's turn; 0.05 s later the
        // room is restored and the Shi object is gone.
        Object.Destroy(p5);
        Host.Run(0.05f);
        Assert.True(player.activeSelf && windy.activeSelf && shi == null);
        Assert.False(MobileInputPlayer.Instance.IsShiLayout);
    }

    [Fact]
    public void E11P6AnswersShiDeathsOnlyAtTheirCounts()
    {
        if (Fresh()) return;
        Clip("Audio/Sfx/sfx_howl_long", 1f);
        Clip("Audio/Sfx/sfx_pop_bubble", 1f);
        // Shi mode, hidden UI and a black screen are set up front, because the ending after the
        // tenth death must undo all three.
        R.Mode.EnterMode(Mode.AllMode.Shi);
        R.Ui.HideUI();
        R.Ui.BlackScene.Alpha = 1;
        // Four deaths give three voice lines, so not every count is answered.
        for (int i = 0; i < 4; i++) StoryE11P6.OnShiPlayerDie();
        Assert.Equal(new[] { "e11t16", "e11t17", "e11t18" }, Unvoiced());
        // The fifth death plays the howl, and the bubble pop follows between 0.5 s and 1.2 s
        // later.
        StoryE11P6.OnShiPlayerDie();
        Host.Run(0.5f);
        Assert.True(Playing("sfx_howl_long") && !Playing("sfx_pop_bubble"));
        Host.Run(0.7f);
        Assert.True(Playing("sfx_pop_bubble"));
        // Deaths six to ten add three more lines, then end Shi's part: 100 coins, screen back to
        // clear, HUD and input on, and a level select that can close and shows levels.
        for (int i = 0; i < 5; i++) StoryE11P6.OnShiPlayerDie();
        Host.Run(0.5f);
        Assert.Equal(new[] { "e11t16", "e11t17", "e11t18", "e11t19", "e11t20", "e11t21" }, Unvoiced());
        Assert.Equal(100, R.Equipment.CoinNum);
        Assert.Equal(0f, R.Ui.BlackScene.Alpha);
        Assert.False(R.Mode.IsInShiMode());
        Assert.True(R.Ui.IsHudShown && InputSetting.IsWorking() && R.Ui.LevelSelect.IsOpen && R.Ui.LevelSelect.CanClose && R.Ui.LevelSelect.ShowLevels);
    }

    /// <summary>
    /// Searches every AudioSource under R.Audio, including its own, for a playing clip with that
    /// name.
    /// </summary>
    private static bool Playing(string clip) =>
        R.Audio.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);

    [Fact]
    public void E22GuideShowsTheWayByTheEmailAndTheRightHintAfterABattle()
    {
        if (Fresh()) return;
        // Two guides are built, one before and one after the E22_Email flag is set, each given a
        // frame to start.
        var before = Guide();
        Host.Frame();
        RoundStorage.Set("E22_Email", true);
        var after = Guide();
        Host.Frame();
        // Without the email only Down shows; with it, Up and TopRight show. Right starts inactive
        // in both.
        Assert.Equal(new[] { true, false, false, false }, before.Select(g => g.activeSelf));
        Assert.Equal(new[] { false, true, false, true }, after.Select(g => g.activeSelf));
        // A battle hides Right in both guides, and its end shows Right in both, whatever the email
        // flag.
        Battle(BattleEventArgs.BattleStatus.Begin);
        Assert.False(before[2].activeSelf || after[2].activeSelf);
        Battle(BattleEventArgs.BattleStatus.End);
        Assert.True(before[2].activeSelf && after[2].activeSelf);
    }

    private static GameObject[] Guide()
    {
        // Right is left inactive so that only the battle's end can be what turns it on.
        var g = new[] { On(Obj("Down")), On(Obj("Up")), Obj("Right"), On(Obj("TopRight")) };
        Scene<StoryE22Guide>("guideDown", g[0], "guideUp", g[1], "guideRight", g[2], "guideTopRight", g[3]);
        return g;
    }

    [Fact]
    public void E22P1GrantsFlashShiftTwoThenShowsTheEmailAndTheMap()
    {
        if (Fresh()) return;
        StoryRoom();
        var zone = Zone();
        var gate = Gate("E23");
        gate.openType = SceneGate.OpenType.Right;
        var box = Add<SupplyBoxAction>(On(Obj("Box", 30)));
        var map = new Texture2D(4, 4);
        Scene<StoryE22P1>("_battleZoneGateL", zone, "_map", map, "_mapCn", new Texture2D(4, 4), "gate", gate, "supplyBox", box);
        var ui = R.Ui;
        var term = ui.Terminal;
        // No flash charges and a 5 s cooldown, so the refill after the level-up can be seen as 1
        // charge and 0 cooldown.
        R.Player.Attribute.currentFlashTimes = 0;
        R.Player.Attribute.FlashCd = 5;
        Host.Frame();
        // The end of a battle starts E22P1: it shuts the gate and enables the zone's collider, and
        // by 5 s flash level is 1.
        Battle(BattleEventArgs.BattleStatus.End);
        Host.Run(5f);
        Assert.Equal(SceneGate.OpenType.None, gate.openType);
        Assert.True(zone.GetComponent<Collider2D>().enabled);
        Assert.Equal(1, R.Player.Attribute.flashLevel);
        // Breaking the supply box raises flash level to 2 and starts the flash2 tutorial video.
        box.Break();
        Host.Run(2.1f);
        Assert.Equal(2, R.Player.Attribute.flashLevel);
        Assert.Equal(1, R.Player.Attribute.currentFlashTimes);
        Assert.Equal(0f, R.Player.Attribute.FlashCd);
        Assert.Equal(1, ui.Flash.Count);
        Assert.Equal("Movies/ps4/flash2.mp4", ui.Tutorial.VideoRenderer.GetComponent<MediaPlayer>().m_VideoPath);
        Host.Run(3.2f);
        // The email interrupt freezes time, mutes effects, disables pause and adds the artefact
        // filter; E22_Email is only set once the mail is shown.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(R.Audio.IsEffectsMute && !ui.Pause.Enabled && Camera.main.GetComponent<CameraFilterPack_TV_Artefact>() != null);
        Assert.False(RoundStorage.Get("E22_Email", false));
        Host.Run(5.5f);
        Assert.True(RoundStorage.Get("E22_Email", false) && ui.uiNotifacation.IsShown && !R.Audio.IsEffectsMute);
        Assert.Equal("e22s2", ui.uiNotifacation.Text);
        // Space dismisses the notification; 6.5 s later time runs again and the terminal shows the
        // text and the map.
        Tap(KeyCode.Space);
        Host.Run(6.5f);
        Assert.False(ui.uiNotifacation.IsShown);
        Assert.Equal(1f, Time.timeScale);
        Assert.StartsWith("e22s3e22s4\ne22s5 ", term.Text);
        Assert.True(term.Texture == map && term.TextureSize == 0.3f);
        // Each Space toggles the map between 0.3 and full size; the 1.1 s wait sits between the
        // two taps.
        Tap(KeyCode.Space);
        Assert.Equal(1f, term.TextureSize);
        Host.Run(1.1f);
        Tap(KeyCode.Space);
        Assert.Equal(0.3f, term.TextureSize);
        Host.Run(1f);
        // Closing the terminal undoes the setup: zone collider off, map and filter cleared, gate
        // open to the right, pause back on.
        Assert.False(term.IsOpen || zone.GetComponent<Collider2D>().enabled);
        Assert.Null(term.Texture);
        Assert.Null(Camera.main.GetComponent<CameraFilterPack_TV_Artefact>());
        Assert.Equal(SceneGate.OpenType.Right, gate.openType);
        Assert.True(ui.Pause.Enabled);
        Assert.Equal(new[] { "e22t1", "e22t2", "e22t3" }, Unvoiced());
    }

    [Fact]
    public void E22TriggersRemoveThemselvesOnceFlashShiftIsTwo()
    {
        if (Fresh()) return;
        // This voice-over starts while flash level is below 2 and is kept. The two E22 scripts
        // made after the level is set remove themselves, and E22P1 takes its supply box with it.
        var kept = Scene<StoryE22VoiceOver>();
        Host.Frame();
        R.Player.Attribute.flashLevel = 2;
        var gone = Scene<StoryE22VoiceOver>();
        var box = Add<SupplyBoxAction>(On(Obj("Box")));
        var p1 = Scene<StoryE22P1>("supplyBox", box);
        Host.Frame();
        Assert.True(kept != null && gone == null && box == null && p1 == null);
    }

    [Fact]
    public void E23P1WalksThePlayerInAndShutsTheDoor()
    {
        if (Fresh()) return;
        var player = StoryRoom(-5);
        // A local helper; each call makes a separate active door with its own SkeletonAnimation.
        SkeletonAnimation Door() => Add<SkeletonAnimation>(On(Obj("Door")));
        var door = Door();
        var outer = Door();
        var shut = Door();
        var wall = Obj("Wall", 40);
        var shutWall = Obj("Wall", 40);
        Scene<StoryE23P1>("_door", door, "_outerDoor", outer, "_doorCollider", wall);
        // A second E23P1 moved to x -10, sharing one door as inner and outer. The test expects it
        // to leave its door unplayed and its wall active.
        Scene<StoryE23P1>("_door", shut, "_outerDoor", shut, "_doorCollider", shutWall).transform.position = new Vector3(-10, 0, 0);
        Host.Run(1f);
        Assert.Equal("CloseToOpen", door.state.GetCurrent(0).Animation.Name);
        Assert.Equal("CloseToOpen", outer.state.GetCurrent(0).Animation.Name);
        Assert.False(InputSetting.IsWorking() || wall.activeSelf);
        Assert.True(shutWall.activeSelf && shut.state.GetCurrent(0) == null);
        Host.Run(0.6f);
        // After 1.6 s the scripted walk has brought the player to between -1.6 and -1.2, and the
        // doors are closing.
        Assert.InRange(player.transform.position.x, -1.6f, -1.2f);
        Assert.True(wall.activeSelf);
        Assert.Equal("OpenToClose", door.state.GetCurrent(0).Animation.Name);
        Assert.Equal("OpenToClose", outer.state.GetCurrent(0).Animation.Name);
        // Hint 0 is up 1.2 s later with input back; after 10.5 s more it has gone.
        Assert.Equal("0|", Hints(1.2f));
        Assert.True(InputSetting.IsWorking());
        Assert.Equal("|", Hints(10.5f));
    }

    [Fact]
    public void E23P2ShowsHintOneThenHintTwo()
    {
        if (Fresh()) return;
        Scene<StoryE23P2>();
        // Array elements are evaluated left to right, so these calls run one after another at 1,
        // 6.5, 9 and 19 s in all.
        Assert.Equal(new[] { "1|", "|", "2|", "|" }, new[] { Hints(1f), Hints(5.5f), Hints(2.5f), Hints(10f) });
    }

    [Fact]
    public void E23P3ShowsHintThreeWhileItsVideoPlays()
    {
        if (Fresh()) return;
        Scene<StoryE23P3>();
        Assert.Equal("3|", Hints(0.5f));
        Assert.Equal("Movies/ps4/tutorial/1.mp4", R.Ui.Tutorial.VideoRenderer.GetComponent<MediaPlayer>().m_VideoPath);
        Assert.Equal("|", Hints(1f));
    }

    [Fact]
    public void E23P4TeachesBreakingAmmoWhenABattleBeginsUntilItEnds()
    {
        if (Fresh()) return;
        Scene<StoryE23P4>();
        Assert.Equal("|", Hints(1f));
        Battle(BattleEventArgs.BattleStatus.Begin);
        // A battle's begin first shows the breakAmmor text with no numbered hint, then hint 4 from
        // 2 s; the end of the battle clears it within 0.1 s.
        Assert.Equal("|breakAmmor", Hints(0.5f));
        Assert.Equal("Movies/ps4/tutorial/2.mp4", R.Ui.Tutorial.VideoRenderer.GetComponent<MediaPlayer>().m_VideoPath);
        Assert.Equal("4|", Hints(1.5f));
        Battle(BattleEventArgs.BattleStatus.End);
        Assert.Equal("|", Hints(0.1f));
    }

    [Fact]
    public void E23P5ShowsHintFiveWithItsVideoThenTheCrystalHint()
    {
        if (Fresh()) return;
        Scene<StoryE23P5>();
        // Checked at 0.5, 3 and 8.5 s in all: hint 5, then the crystal text, then nothing.
        Assert.Equal(new[] { "5|", "|moreCrytalMoreAttack", "|" }, new[] { Hints(0.5f), Hints(2.5f), Hints(5.5f) });
        Assert.Equal("Movies/ps4/tutorial/3.mp4", R.Ui.Tutorial.VideoRenderer.GetComponent<MediaPlayer>().m_VideoPath);
    }

    [Fact]
    public void E23P6ShowsTheJumpHintOnceWhenThePlayerComesNear()
    {
        if (Fresh()) return;
        var player = StoryRoom(-5);
        Scene<StoryE23P6>();
        // The player starts at -5, too far for the hint. At 0.5 it shows; after walking away it
        // clears, and coming back does not show it again.
        var seen = new List<string> { Hints(1f) };
        player.transform.position = new Vector3(0.5f, 0, 0);
        seen.Add(Hints(1f));
        player.transform.position = new Vector3(-5, 0, 0);
        seen.Add(Hints(5f));
        player.transform.position = Vector3.zero;
        seen.Add(Hints(1f));
        Assert.Equal(new[] { "|", "|jumpAcross", "|", "|" }, seen);
    }

    [Fact]
    public void E23P7ShowsTheComboHintThenHintSix()
    {
        if (Fresh()) return;
        Scene<StoryE23P7>();
        Assert.Equal(new[] { "|moreComboMoreAttack", "|", "6|", "|" }, new[] { Hints(1f), Hints(5.5f), Hints(2.5f), Hints(5f) });
    }

    [Fact]
    public void E23P8ShowsTheLevelSelectHintOncePerSaveAcrossTheSceneLoad()
    {
        if (Fresh()) return;
        var player = StoryRoom(-5);
        var p8 = Scene<StoryE23P8>();
        Assert.Equal("|", Hints(0.5f));
        player.transform.position = new Vector3(0.5f, 0, 0);
        Assert.Equal("7|", Hints(0.5f));
        // Showing hint 7 saves the E23_p8 flag as false and marks the level select as entered.
        Assert.False(SaveStorage.Get("E23_p8", true));
        Assert.True(SaveStorage.Get("HasEnteredLevelSelectSystem", false));
        // StoryE23P8 outlives the scene load: the hint is still up 1 s later, and within 4 s more
        // both the hint and the script are gone.
        SceneManager.LoadScene("E24");
        Assert.Equal("7|", Hints(1f));
        Assert.True(p8 != null);
        Assert.Equal("|", Hints(4f));
        Assert.True(p8 == null);
        StoryRoom();
        // A new room and a new StoryE23P8 in the same save show nothing, because the saved flag is
        // read.
        Scene<StoryE23P8>();
        Assert.Equal("|", Hints(1f));
    }

    [Fact]
    public void E23HintsHideWhenTheirSceneGoesButNotWhileTheGameQuits()
    {
        if (Fresh()) return;
        // P7, P2, P3 and P5 at once give hints 1, 3 and 5 plus the combo text. Destroying each in
        // turn removes just its own part: P7 the text, then 1, 3 and 5.
        var scenes = Hinters();
        var seen = new List<string> { Hints(0.5f) };
        foreach (var scene in scenes)
        {
            Object.Destroy(scene);
            seen.Add(Hints(0.05f));
        }
        Assert.Equal(new[] { "1,3,5|moreComboMoreAttack", "1,3,5|", "3,5|", "5|", "|" }, seen);
        Hinters();
        Hints(0.5f);
        var t = R.Ui.Tutorial;
        // Ending the whole scene, as when the game quits, leaves the hints and text as they were
        // and logs no exception.
        Host.EndScene();
        Assert.Equal("1,3,5", string.Join(",", t.ShownHints.OrderBy(i => i)));
        Assert.NotNull(t.Text);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    private static Component[] Hinters() =>
        new Component[] { Scene<StoryE23P7>(), Scene<StoryE23P2>(), Scene<StoryE23P3>(), Scene<StoryE23P5>() };

    [Fact]
    public void E23P11RepairsTheSystemThenFadesIntoPlayFromLevelSelect()
    {
        if (Fresh()) return;
        StoryRoom();
        var mask = Add<SpriteRenderer>(On(Obj("Mask")));
        var boom = Obj("Boom");
        var error = new Texture2D(4, 4);
        Scene<StoryE23P11>("_blackMask", mask, "_errorBoom", boom, "_repairError", error, "_repairError_cn", new Texture2D(4, 4), "_repairError_cn_tw", new Texture2D(4, 4));
        // StoryE23P11 blacks out the mask as soon as it is switched on.
        Assert.Equal(Color.black, mask.color);
        var ui = R.Ui;
        var term = ui.Terminal;
        Host.Run(1f);
        Assert.True(boom.activeSelf && ui.CameraGO.GetComponent<CameraFilterPack_TV_80>() != null);
        Assert.False(ui.Pause.Enabled || ui.IsHudShown || term.IsOpen);
        // Space ends the error: the boom and the TV filter go, pause comes back and the terminal
        // opens.
        Tap(KeyCode.Space);
        Assert.False(boom.activeSelf);
        Assert.Null(ui.CameraGO.GetComponent<CameraFilterPack_TV_80>());
        Assert.True(ui.Pause.Enabled && term.IsOpen);
        Host.Run(8f);
        Assert.Equal("e23s1\ne23s1\ne23s1\n\n$ e23s2\n", term.Text);
        // The repair screen shows the error texture at full size with the bar held at 0.99 until
        // the next Space.
        Assert.True(term.Texture == error && term.TextureSize == 1f && term.ProgressBarValue == 0.99f);
        Tap(KeyCode.Space);
        Host.Run(8f);
        Assert.Equal("e23s4\n", term.Text);
        // After the repair the level select is open but can neither close nor show levels, so the
        // start button is the only way on.
        Assert.False(term.IsOpen || term.IsProgressBarShown || ui.LevelSelect.CanClose || ui.LevelSelect.ShowLevels);
        Assert.True(ui.LevelSelect.IsOpen && mask.gameObject.activeSelf);
        ui.LevelSelect.OnStartButtonClick();
        Host.Run(2f);
        Assert.True(term.IsOpen && !ui.LevelSelect.IsOpen);
        Host.Run(5f);
        Assert.False(term.IsOpen || mask.gameObject.activeSelf);
        Assert.Equal(0f, ui.BlackScene.Alpha);
        // A second start click does not reopen the terminal, so the fade into play only runs once.
        ui.LevelSelect.OnStartButtonClick();
        Host.Run(1f);
        Assert.False(term.IsOpen);
    }

    [Fact]
    public void E23P16AsksThePlayerThenSavesStandardOnYesAndEntersTheStage()
    {
        if (Fresh()) return;
        // Difficulty starts at 0, so the 1 saved in the GameData JSON can only come from the
        // answers.
        R.GameData.Difficulty = 0;
        var (q, zone, wall) = E23P16();
        Host.Run(1.2f);
        var pad = MobileInputPlayer.Instance;
        Assert.Equal("e23s8\nanonymous", q.text);
        Assert.Equal(40, q.fontSize);
        Assert.True(pad.IsL2R2Shown && pad.L2Label == "e23s14" && pad.R2Label == "e23s15");
        Assert.True(zone.GetComponent<Collider2D>().enabled && wall.activeSelf);
        Answer(Yes);
        Assert.Equal("e23s10", q.text);
        Answer(Yes);
        Answer(Yes);
        Host.Run(1.1f);
        Assert.Equal("e23s12", q.text);
        Assert.Contains("\"Difficulty\":1", PlayerPrefs.GetString("GameData"));
        Host.Run(1.2f);
        Assert.False(zone.GetComponent<Collider2D>().enabled || wall.activeSelf || pad.IsL2R2Shown || R.Ui.Pause.Enabled);
        // For a moment no scene is active between leaving this room and loading Stage 3.3 s later.
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Host.Run(3.3f);
        Assert.True(UIStartController.IsEnterWithVoice && R.Ui.Pause.Enabled);
        // Any log other than a warning, such as an exception, fails the test.
        Assert.Equal(new string[0], Logs.Where(l => !l.StartsWith("Warning")));
        Assert.Equal("Stage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void E23P16SavesTheDifficultyTheLastAnswersChoose()
    {
        if (Fresh()) return;
        R.GameData.Difficulty = 0;
        var q = E23P16().q;
        // No, No, No, Yes saves difficulty 1 with line e23s12, and No, Yes, No, No saves 0 with
        // e23s13.
        Answer(No);
        Assert.Equal("e23s9", q.text);
        Answer(No);
        Answer(No);
        Answer(Yes);
        Host.Run(1.1f);
        Assert.Equal("e23s12", q.text);
        Assert.Contains("\"Difficulty\":1", PlayerPrefs.GetString("GameData"));
        // Lets the first question finish before a second room is built in the same play.
        Host.Run(4.5f);
        q = E23P16().q;
        Answer(No);
        Answer(Yes);
        Answer(No);
        Answer(No);
        Host.Run(1.1f);
        Assert.Equal("e23s13", q.text);
        Assert.Contains("\"Difficulty\":0", PlayerPrefs.GetString("GameData"));
    }

    /// <summary>
    /// Builds the E23P16 room with its texts, gates and walls off to the right, then moves the
    /// player into the trigger at 0 and returns the pieces the tests check.
    /// </summary>
    private static (TextMesh q, BattleZoneGate zone, GameObject wall) E23P16()
    {
        var player = StoryRoom(-5);
        TextMesh Text() => Add<TextMesh>(On(Obj("Text", 70)));
        var q = Text();
        var zone = Zone();
        var wall = Obj("AirWall", 80);
        Trigger<StoryE23P16>(0, 0, s =>
        {
            Set(s, "_question", q);
            Set(s, "_yes", Text());
            Set(s, "_no", Text());
            Set(s, "_gate", Gate("Stage"));
            Set(s, "_gateL", zone);
            Set(s, "_gateR", Zone());
            Set(s, "_airWall1", wall);
            Set(s, "_airWall2", Obj("AirWall", 80));
        });
        player.transform.position = Vector3.zero;
        return (q, zone, wall);
    }

    /// <summary>
    /// Waits for the L2/R2 prompt, taps the key, then waits for the prompt to hide. Each wait stops
    /// after 900 frames, so a prompt that never changes makes a later assert fail instead of the
    /// test hanging.
    /// </summary>
    private static void Answer(KeyCode key)
    {
        var pad = MobileInputPlayer.Instance;
        for (int i = 0; i < 900 && !pad.IsL2R2Shown; i++) Host.Frame();
        Tap(key);
        for (int i = 0; i < 900 && pad.IsL2R2Shown; i++) Host.Frame();
    }

    [Fact]
    public void BattleAnimatorFollowsTheBattleWhileEnabled()
    {
        if (Fresh()) return;
        var tools = Scene<BattleAnimatorControlTools>();
        // The Animator is read from the object the script is on; Scene adds nothing else.
        var a = tools.GetComponent<Animator>();
        Battle(BattleEventArgs.BattleStatus.Begin);
        Assert.True(a.GetBool("BattleBegin") && a.GetBool("IsInBattle"));
        Battle(BattleEventArgs.BattleStatus.End);
        Assert.True(a.GetBool("BattleEnd"));
        Assert.False(a.GetBool("IsInBattle"));
        // Once the script is disabled, a battle's begin no longer sets IsInBattle.
        tools.enabled = false;
        Battle(BattleEventArgs.BattleStatus.Begin);
        Assert.False(a.GetBool("IsInBattle"));
    }

    [Fact]
    public void BattleAnimatorThrowsOnAnUnknownBattleStatus()
    {
        if (Fresh()) return;
        Scene<BattleAnimatorControlTools>();
        // 2 is neither Begin nor End; the exception comes straight out of TriggerEvent, so the
        // event is handled during the call.
        Assert.Throws<System.ArgumentOutOfRangeException>(() => Battle((BattleEventArgs.BattleStatus)2));
    }

    [Fact]
    public void PlayerInCollisionTracksOnlyThePlayerInside()
    {
        if (Fresh()) return;
        var player = StoryRoom(-5);
        var a = Trigger<PlayerInCollisionAnimatorControlTools>().GetComponent<Animator>();
        // The crate has a collider and a body and sits inside the trigger throughout, yet the
        // first reading is false, so only the player is tracked.
        var crate = Obj("Crate");
        Add<BoxCollider2D>(crate);
        Add<Rigidbody2D>(crate);
        On(crate);
        var seen = new List<bool> { Inside(a, 0.1f) };
        player.transform.position = Vector3.zero;
        seen.Add(Inside(a, 0.1f));
        player.transform.position = new Vector3(-5, 0, 0);
        seen.Add(Inside(a, 0.1f));
        Assert.Equal(new[] { false, true, false }, seen);
    }

    /// <summary>
    /// Runs time first so trigger enter and exit have been handled before the flag is read.
    /// </summary>
    private static bool Inside(Animator a, float seconds)
    {
        Host.Run(seconds);
        return a.GetBool("PlayerInCollision");
    }

    [Fact]
    public void EffectAnimStopsForAFreezeAndGoesOnWhenItEnds()
    {
        if (Fresh()) return;
        var (c, body) = Effect();
        Host.Frame();
        // A full freeze of two fixed frames pauses the effect and stops its Animator. A speed set
        // meanwhile is held in currentSpeed and not applied to the body.
        WorldTime.Instance.TimeFrozenByFixedFrame(2, Frozen.All, true);
        Assert.True(c.isPause);
        Assert.Equal(0f, c.anim.speed);
        c.SetSpeed(Vector2.one);
        Assert.Equal(Vector2.one, c.currentSpeed);
        Assert.Equal(Vector2.zero, body.velocity);
        Host.Run(0.1f);
        // When the freeze ends the Animator resumes, the held speed goes to the body and
        // currentSpeed is cleared; later SetSpeed calls apply directly.
        Assert.False(c.isPause);
        Assert.Equal(1f, c.anim.speed);
        Assert.Equal(Vector2.zero, c.currentSpeed);
        Assert.Equal(Vector2.one, body.velocity);
        c.SetSpeed(Vector2.up);
        Assert.Equal(Vector2.up, body.velocity);
    }

    [Fact]
    public void EffectAnimIgnoresPlayerAndOtherTargetFreezesAndOneBeforeStartLeavesTheAnimator()
    {
        if (Fresh()) return;
        var (c, _) = Effect();
        Host.Frame();
        var time = WorldTime.Instance;
        // Player and untargeted Target freezes from WorldTime leave the effect running.
        time.TimeFrozenByFixedFrame(1, Frozen.Player, false);
        time.TimeFrozenByFixedFrame(1, Frozen.Target, false);
        // Raise passes a chosen target: a Target freeze on another object is ignored, while one on
        // this object pauses it.
        Raise("FrozenEvent", Frozen.Target, new GameObject("Other"));
        Assert.False(c.isPause);
        Raise("FrozenEvent", Frozen.Target, c.gameObject);
        Assert.True(c.isPause);
        // Neither FrozenResume nor a Player resume lifts a pause caused by a Target freeze; only a
        // Target resume naming this object does.
        time.FrozenResume();
        Raise("ResumeEvent", Frozen.Player, null);
        Assert.True(c.isPause);
        Raise("ResumeEvent", Frozen.Target, c.gameObject);
        Assert.False(c.isPause);
        // A freeze before the new effect's first frame still pauses it, but its Animator speed
        // stays at 1.
        var (early, _) = Effect();
        time.TimeFrozenByFixedFrame(1, Frozen.All, false);
        Host.Frame();
        Assert.True(early.isPause);
        Assert.Equal(1f, early.anim.speed);
    }

    private static (EffectAnimTimeController, Rigidbody2D) Effect()
    {
        var go = Obj("Effect");
        Add<Animator>(go);
        var body = Add<Rigidbody2D>(go);
        var c = Add<EffectAnimTimeController>(go);
        On(go);
        return (c, body);
    }

    private static void Raise(string name, Frozen type, GameObject target)
    {
        // Reads the delegate behind WorldTime's private event and invokes it with the test's own
        // arguments. This needs at least one subscriber, as the field is null otherwise.
        var handler = (System.EventHandler<WorldTime.FrozenArgs>)typeof(WorldTime).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(WorldTime.Instance);
        handler(WorldTime.Instance, new WorldTime.FrozenArgs { Type = type, Target = target });
    }

    [Fact]
    public void PlayVideoShowsOnItsRendererOrEndsAtOnceWithoutOne()
    {
        if (Fresh()) return;
        // With effects volume 40 the test expects the player volume to be 0.1.
        PlayerPrefs.SetInt("EffectsVolume", 40);
        var screen = Add<MeshRenderer>(On(Obj("Screen")));
        var video = PlayVideo.CreateVideo(screen);
        var ends = Ends(video.Play("Movies", "a.mp4"));
        var player = screen.GetComponent<MediaPlayer>();
        Assert.True(player.Control.IsPlaying() && screen.GetComponent<ApplyToMesh>().Player == player && screen.sharedMaterial != null);
        Assert.Equal("Movies/a.mp4", player.m_VideoPath);
        Assert.Equal(0.1f, player.m_Volume, 3);
        Host.Run(0.1f);
        Assert.True(player.Control.IsFinished() && ends.done);
        // A second Dispose is tolerated, and after a frame the player, AVPlayVideo and ApplyToMesh
        // are gone from the screen.
        video.Dispose();
        video.Dispose();
        Host.Frame();
        Assert.True(player == null && screen.GetComponent<AVPlayVideo>() == null && screen.GetComponent<ApplyToMesh>() == null);
        Object.Destroy(screen);
        Host.Frame();
        // With a destroyed or null renderer, Play returns null and shows nothing.
        Assert.Null(PlayVideo.CreateVideo(screen).Play("Movies", "b.mp4"));
        Assert.Null(PlayVideo.CreateVideo(null).Play("Movies", "b.mp4"));
    }

    [Fact]
    public void AVPlayVideoKeepsTheSamePathSwitchesToAnotherLoopsWithoutWaitingAndEndsAStoppedPlay()
    {
        if (Fresh()) return;
        var av = AVPlayVideo.CreateVideo(Add<MeshRenderer>(On(Obj("Screen"))));
        var player = av.GetComponent<MediaPlayer>();
        // A looping play's coroutine ends at once, as does a replay of the same path, which keeps
        // looping.
        var loop = Ends(av.Play("M", "a.mp4", true));
        Host.Frame();
        Assert.True(loop.done && player.Control.IsPlaying());
        var same = Ends(av.Play("M", "a.mp4"));
        Host.Frame();
        Assert.True(same.done && player.m_Loop && player.Control.IsPlaying());
        // A new path replaces the path, clears looping and is only done once the video finishes.
        var other = Ends(av.Play("M", "b.mp4"));
        Assert.Equal("M/b.mp4", player.m_VideoPath);
        Assert.False(other.done || player.m_Loop);
        Host.Run(0.1f);
        Assert.True(other.done && player.Control.IsFinished());
        // Stopping, or replacing a play with another, ends the coroutines that were waiting on
        // them.
        var stopped = Ends(av.Play("M", "c.mp4"));
        av.Stop();
        var replaced = Ends(av.Play("M", "d.mp4"));
        av.Play("M", "e.mp4", true);
        Host.Run(0.1f);
        Assert.True(stopped.done && replaced.done && player.Control.IsPlaying());
    }

    /// <summary>
    /// Follows a coroutine it does not own: Wait yields on it and sets done once it has ended.
    /// </summary>
    private sealed class Waiter : MonoBehaviour
    {
        public bool done;

        public IEnumerator Wait(Coroutine c)
        {
            yield return c;
            done = true;
        }
    }

    /// <summary>
    /// Puts each Waiter on its own active object so the wait runs regardless of the object that
    /// started the coroutine.
    /// </summary>
    private static Waiter Ends(Coroutine c)
    {
        var w = Add<Waiter>(On(new GameObject("Waiter")));
        w.StartCoroutine(w.Wait(c));
        return w;
    }

    [Fact]
    public void GroundCheckWarnsWhenThePlayerFallsBelowIt()
    {
        if (Fresh()) return;
        // The check sits at y -1 and runs for 0.1 s before any player exists, and no log is
        // expected from that.
        Add<PlayerThroughGroundCheck>(On(Obj("Check", 0, -1)));
        Host.Run(0.1f);
        var player = StoryRoom();
        Host.Run(0.1f);
        Assert.Empty(Logs);
        player.transform.position = new Vector3(0, -2, 0);
        Host.Run(0.05f);
        // The player is dropped to y -2, below the check, and its warning is expected in the log.
        Assert.Contains("Warning: 目前玩家掉落到比我低的位置了", Logs);
    }

    [Fact]
    public void BaseBehaviourResetAddsItsBodyAndAnimatorOnceAndWarns()
    {
        if (Fresh()) return;
        var go = On(Obj("Part"));
        Add<Animator>(go);
        // Reset adds a Rigidbody2D, keeps the one existing Animator rather than adding another,
        // and logs a single warning that begins with 15 newlines.
        Add<StoryE23P6>(go).Reset();
        Assert.NotNull(go.GetComponent<Rigidbody2D>());
        Assert.Single(go.GetComponents<Animator>());
        Assert.StartsWith("Warning: " + new string('\n', 15) + "StoryE23P6: BaseBehaviour implementation: When automatically", Assert.Single(Logs));
    }

    /// <summary>
    /// Takes name-value pairs and sets each field while the object is still inactive, so the script
    /// has its values when it is switched on.
    /// </summary>
    private static T Scene<T>(params object[] fields) where T : Component
    {
        var go = Obj(typeof(T).Name);
        var c = Add<T>(go);
        for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        On(go);
        return c;
    }

    private static SceneGate Gate(string scene)
    {
        // A gate at x 50 whose private _sceneName is the scene it loads.
        var gate = Set(Add<SceneGate>(Obj("Gate", 50)), "_sceneName", scene);
        On(gate.gameObject);
        return gate;
    }

    private static BattleZoneGate Zone()
    {
        // A battle zone gate at x 60 with a collider, whose enabled state the tests read as open
        // or shut.
        var go = Obj("Zone", 60);
        Add<BoxCollider2D>(go);
        Add<SpriteRenderer>(go);
        return Add<BattleZoneGate>(On(go));
    }

    /// <summary>
    /// Fires the Battle event with no sender; the handlers run before this returns, so checks can
    /// follow at once.
    /// </summary>
    private static void Battle(BattleEventArgs.BattleStatus status) =>
        EventManager.TriggerEvent("Battle", null, new BattleEventArgs { Status = status });

    /// <summary>
    /// Runs time, then returns the shown hint numbers sorted and joined by commas, a bar and the
    /// tutorial text, such as "1,3,5|moreComboMoreAttack".
    /// </summary>
    private static string Hints(float seconds)
    {
        Host.Run(seconds);
        return string.Join(",", R.Ui.Tutorial.ShownHints.OrderBy(i => i)) + "|" + R.Ui.Tutorial.Text;
    }
}
