/*
 * Drives the story scripts of chapters E6 to E10 frame by frame and checks what they show, voice,
 * award and store. Each test builds a throwaway room of child objects and attaches the story
 * component with Put, with its private serialized fields filled by Set before the object is
 * switched on. It then advances time with Host.Run, Host.Frame or Until and asserts on UI state,
 * trophy prefs, RoundStorage and SaveStorage flags and the voiced lines. Walk moves the player
 * directly across trigger colliders, and Seen records a per-frame trace of a probed string. Room
 * and the builder helpers replace the previous room, so later visits see the flags that earlier
 * visits left behind.
 */
using System.Collections.Generic;
using System.Reflection;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryE6ToE10Tests : Play
{
    /// <summary>
    /// Joystick buttons that the E10P3 tests pass to Tap as the two answers to a prompt.
    /// </summary>
    private const KeyCode L2 = KeyCode.JoystickButton6, R2 = KeyCode.JoystickButton7;
    /// <summary>
    /// _player holds the object that StoryRoom returned, so Walk can move it. _room parents every
    /// object that Part builds, so destroying it removes a whole visit at once.
    /// </summary>
    private GameObject _player, _room;

    /// <summary>
    /// Samples probe on every Update and appends a value only when it differs from the last one
    /// logged. Null samples are skipped entirely, so the sequence A, null, A is logged as a single
    /// A, and a toast that hides and reshows with the same text counts once.
    /// </summary>
    private sealed class Seen : MonoBehaviour
    {
        public System.Func<string> probe;
        public readonly List<string> log = new List<string>();

        private void Update()
        {
            var s = probe();
            if (s != null && (log.Count == 0 || log[log.Count - 1] != s)) log.Add(s);
        }
    }

    /// <summary>
    /// The Seen object is not parented to _room, so Room() does not destroy it and it keeps logging
    /// across visits. The caller gets the live list and reads it after frames have run.
    /// </summary>
    private static List<string> Watch(System.Func<string> probe) => Add<Seen>(On(new GameObject("Seen")), s => s.probe = probe).log;

    /// <summary>
    /// Checks done before each frame, so a condition that is already true costs no frame. Each step
    /// adds 1/60 s of simulated time, so the default 200 s allows 12000 frames before the "timed
    /// out" assertion fails.
    /// </summary>
    private static void Until(System.Func<bool> done, float seconds = 200f)
    {
        for (float t = 0; !done(); t += 1 / 60f)
        {
            Assert.True(t < seconds, "timed out");
            Host.Frame();
        }
    }

    /// <summary>
    /// True only when the stored value is exactly 1. A missing key yields the default 0, which
    /// reads as not won.
    /// </summary>
    private static bool Won(int trophy) => PlayerPrefs.GetInt("Trophy/" + trophy, 0) == 1;

    /// <summary>
    /// Looks up a non-public instance field on the object's runtime type. A private field declared
    /// only in a base type is not returned by this lookup, and GetValue is then called on null.
    /// </summary>
    private static T F<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    /// <summary>
    /// Collects every log line starting with "Exception" or "Error" into one string, so a failing
    /// assertion shows all of them together rather than only the first.
    /// </summary>
    private static void Clean() => Assert.Equal("", string.Join("\n", Logs.FindAll(l => l.StartsWith("Exception") || l.StartsWith("Error"))));

    /// <summary>
    /// Teleports the player to x on the ground line, then runs 0.1 s so trigger enter and exit can
    /// be processed. Tests alternate 0 and -5 to stand on, leave and re-enter a trigger placed at
    /// the default x of 0.
    /// </summary>
    private void Walk(float x)
    {
        _player.transform.position = new Vector3(x, 0, 0);
        Host.Run(0.1f);
    }

    /// <summary>A visit: the last room's objects go, a new room holds the next scene's.</summary>
    private void Room()
    {
        // Object.Destroy takes effect at the end of the frame. The extra frame keeps the old
        // room's story components from running alongside the new room.
        if (_room != null)
        {
            Object.Destroy(_room);
            Host.Frame();
        }
        _room = On(Obj("Room"));
    }

    /// <summary>
    /// Creates the room lazily if no visit has started. The child is returned inactive unless on is
    /// true, so callers can add components and set fields before switching it on.
    /// </summary>
    private GameObject Part(string name, bool on = false)
    {
        if (_room == null) _room = On(Obj("Room"));
        var go = Obj(name, parent: _room);
        return on ? On(go) : go;
    }

    /// <summary>
    /// The object is named after the component type; the E8P2 probe relies on this to skip
    /// "StoryE8P2". A trigger BoxCollider2D is added first, and set runs before On, so the
    /// component's fields are in place when it first runs.
    /// </summary>
    private T Put<T>(System.Action<T> set = null, float x = 0) where T : Component
    {
        var go = Part(typeof(T).Name);
        go.transform.position = new Vector3(x, 0, 0);
        Add<BoxCollider2D>(go, b => b.isTrigger = true);
        var c = Add(go, set);
        On(go);
        return c;
    }

    /// <summary>
    /// Starts with openType Right. Tests treat a later change to None as the gate being shut, and
    /// _sceneName is the scene the gate leads to.
    /// </summary>
    private SceneGate Gate(string scene = "Next")
    {
        var go = Part("Gate");
        var gate = Add<SceneGate>(go, g => g.openType = SceneGate.OpenType.Right);
        Set(gate, "_sceneName", scene);
        On(go);
        return gate;
    }

    /// <summary>
    /// Collider and renderer both start disabled. Up reports the wall raised only when both are
    /// enabled, so a wall with just one enabled still reads as down.
    /// </summary>
    private BattleZoneGate Wall()
    {
        var go = Part("Wall");
        Add<BoxCollider2D>(go, c => c.enabled = false);
        Add<SpriteRenderer>(go, r => r.enabled = false);
        var wall = Add<BattleZoneGate>(go);
        On(go);
        return wall;
    }

    private static bool Up(BattleZoneGate wall) => wall.GetComponent<Collider2D>().enabled && wall.GetComponent<SpriteRenderer>().enabled;

    [Fact]
    public void E6OpensTheRunWithToastsATrophyTheTerminalAndTheLevelSelect()
    {
        // When Fresh() returns true the test returns at once, without running any assertion.
        if (Fresh()) return;
        StoryRoom(-5);
        // The probe yields null while no toast is shown, so toasts ends up as the distinct toast
        // texts in the order they appeared.
        var toasts = Watch(() => R.Ui.Toast.IsShown ? R.Ui.Toast.Text : null);
        Put<StoryE6>(x: 3);
        Host.Run(1);
        // The player starts at -5 and the story object sits at 3. After one second the test
        // expects the player at the story's x.
        Assert.Equal(3, R.Player.Transform.position.x);
        Assert.False(R.Ui.IsHudShown);
        Host.Run(15);
        Assert.Equal(Color.black, FullScreenColorMaskController.Instance.color);
        Assert.False(Won(1));
        Until(() => R.Ui.LevelSelect.IsOpen, 20);
        Assert.Equal(new[] { "e6s10", "e6s11", "e6s12", "e6s13", "e6s14" }, toasts);
        Assert.True(Won(1));
        Assert.Equal("e6s15\n", R.Ui.Terminal.Text);
        Assert.False(R.Ui.Terminal.IsOpen);
        Assert.False(R.Ui.Toast.IsShown);
        Assert.Equal(Color.clear, FullScreenColorMaskController.Instance.color);
        Assert.True(R.Ui.IsHudShown && R.Ui.LevelSelect.CanClose && R.Ui.LevelSelect.ShowLevels);
        Clean();
        // Reloads E6 and rebuilds the same setup. The player then staying at -5 checks that the
        // opening does not move the player a second time.
        SceneManager.LoadScene("E6");
        Host.Frame();
        StoryRoom(-5);
        Put<StoryE6>(x: 3);
        Host.Run(1);
        Assert.Equal(-5, R.Player.Transform.position.x);
        Clean();
    }

    [Fact]
    public void E7WaitsForTheBoxToBreakBeforeItsSecondLine()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        var box = Put<SupplyBoxAction>(x: 3);
        // StoryE7 takes the default x of 0, so Walk(0) enters its trigger, while the box stands
        // apart at x 3.
        Put<StoryE7>(s => Set(s, "_supplyBoxAction", box));
        var heard = Listen();
        Voices("e7t1", "e7t2");
        Walk(0);
        Host.Run(3);
        Assert.Equal(new[] { "e7t1" }, heard.lines);
        // Breaking the box alone is not enough: the test leaves the trigger and re-enters it
        // before expecting e7t2.
        box.Break();
        Host.Run(1.5f);
        Walk(-5);
        Walk(0);
        Host.Run(2);
        Assert.Equal(new[] { "e7t1", "e7t2" }, heard.lines);
    }

    /// <summary>
    /// The out parameters are copied into locals b and g because a lambda cannot capture an out
    /// parameter.
    /// </summary>
    private StoryE7P1 E7P1(out SupplyBoxAction box, out GameObject guide)
    {
        Room();
        var b = box = Put<SupplyBoxAction>(x: 3);
        var g = guide = Part("Guide");
        // Set returns the component it was given, which is what lets calls be nested to fill
        // several fields in one expression.
        return Put<StoryE7P1>(s => Set(Set(s, "_supplyBoxAction", b), "guide", g));
    }

    private StoryE7P2 E7P2()
    {
        Room();
        var gate = Gate();
        var wall = Wall();
        return Put<StoryE7P2>(s => Set(Set(s, "gate", gate), "_battleZoneGate", wall));
    }

    private StoryE7P3 E7P3()
    {
        Room();
        var gate = Gate();
        var copper = Part("Copper");
        var silver = Part("Silver");
        var guide = Part("Guide");
        return Put<StoryE7P3>(s => Set(Set(Set(Set(s, "gate", gate), "copperCup", copper), "silverCup", silver), "guide", guide));
    }

    [Fact]
    public void E7P1ShowsTheGuideAndPlaysE7t2WhenTheBoxBreaks()
    {
        if (Fresh()) return;
        E7P1(out var box, out var guide);
        Host.Run(2);
        Assert.False(guide.activeSelf);
        Assert.Empty(Unvoiced());
        box.Break();
        Host.Run(0.5f);
        Assert.True(guide.activeSelf);
        Assert.Equal(new[] { "e7t2" }, Unvoiced());
        // Breaking the box is expected to leave both round flags set, and the later E7P1 and E7P2
        // visits depend on them.
        Assert.True(RoundStorage.Get("E7_P2", false) && RoundStorage.Get("E7_guide", false));
    }

    [Fact]
    public void E7P1PlaysE7t5OnceAfterE7P2WasReached()
    {
        if (Fresh()) return;
        // Traces one round: the first visit breaks the box and voices e7t2, then E7P2 is reached.
        // The second E7P1 visit finds the box already inactive and the guide shown and voices
        // e7t5. The third visit voices nothing new.
        E7P1(out var box, out _);
        box.Break();
        Host.Run(0.5f);
        var p2 = E7P2();
        Host.Run(1);
        Assert.Equal(SceneGate.OpenType.Right, F<SceneGate>(p2, "gate").openType);
        // Reaching E7P2 from E7P1 alone leaves its gate open Right and its wall down.
        Assert.False(Up(F<BattleZoneGate>(p2, "_battleZoneGate")));
        E7P1(out box, out var guide);
        Host.Run(0.5f);
        Assert.False(box.gameObject.activeSelf);
        Assert.True(guide.activeSelf);
        E7P1(out _, out _);
        Host.Run(0.5f);
        Assert.Equal(new[] { "e7t2", "e7t5" }, Unvoiced());
    }

    [Fact]
    public void E7P2ClosesItsGateAfterE7t8OnceE7P3WasVisited()
    {
        if (Fresh()) return;
        // E7P3 is visited first, and a single frame is enough for it to mark the visit before its
        // room is replaced.
        E7P3();
        Host.Frame();
        Voices("e7t8");
        var p2 = E7P2();
        Host.Run(0.5f);
        var gate = F<SceneGate>(p2, "gate");
        var wall = F<BattleZoneGate>(p2, "_battleZoneGate");
        // Half a second in, the gate is still open. It is expected to shut, and the wall to rise,
        // only after e7t8 has played within the following second.
        Assert.Equal(SceneGate.OpenType.Right, gate.openType);
        Assert.False(Up(wall));
        Host.Run(1);
        Assert.Equal(SceneGate.OpenType.None, gate.openType);
        Assert.True(Up(wall));
        Assert.True(RoundStorage.Get("E7_P7", false) && RoundStorage.Get("E7_CloseGate", false));
    }

    [Fact]
    public void E7P2AndE7P3CloseTheWayBackOnLaterVisits()
    {
        if (Fresh()) return;
        Voices("e7t7", "e7t8", "e7t9", "e7t10", "e7t16");
        var heard = Listen();
        E7P3();
        Host.Run(0.5f);
        var p2 = E7P2();
        Host.Run(0.5f);
        Assert.Equal(SceneGate.OpenType.Right, F<SceneGate>(p2, "gate").openType);
        E7P3();
        Host.Run(0.5f);
        // heard.lines[^1] is the most recent line, so this checks that the second E7P3 visit has
        // just voiced e7t9.
        Assert.Equal("e7t9", heard.lines[^1]);
        Host.Run(1);
        Assert.True(RoundStorage.Get("E7_P8", false));
        // Once E7_P8 is set, a fresh E7P2 shuts its gate within its first frame instead of waiting
        // for a line.
        p2 = E7P2();
        Host.Frame();
        Assert.Equal(SceneGate.OpenType.None, F<SceneGate>(p2, "gate").openType);
        Host.Run(1.5f);
        p2 = E7P2();
        Host.Frame();
        Assert.Equal(SceneGate.OpenType.None, F<SceneGate>(p2, "gate").openType);
        Assert.True(Up(F<BattleZoneGate>(p2, "_battleZoneGate")));
        Host.Run(1.5f);
        // e7t16 is expected before e7t10, so the later E7P2 visits voice in a different order from
        // the one in which the lines were registered.
        Assert.Equal(new[] { "e7t7", "e7t8", "e7t9", "e7t16", "e7t10" }, heard.lines);
    }

    [Fact]
    public void E7P3PlaysTheLongEndingThroughTheCupsToTheSaveAndTheLevelSelect()
    {
        if (Fresh()) return;
        _player = StoryRoom();
        Clip("Audio/Sfx/481", 1f);
        Clip("Audio/Sfx/483", 1f);
        var p3 = E7P3();
        // The cups are read back from the component's own fields rather than from the builder, so
        // the objects checked are the ones the story actually holds.
        var copper = F<GameObject>(p3, "copperCup");
        var silver = F<GameObject>(p3, "silverCup");
        Until(() => R.Ui.Volume.IsShown);
        Assert.Equal(new[] { "e7t7", "e7t11" }, Unvoiced());
        Until(() => copper.activeSelf);
        Assert.True(Won(3));
        Assert.Equal(SceneGate.OpenType.None, F<SceneGate>(p3, "gate").openType);
        Assert.Equal("$ e7s1\n", R.Ui.Terminal.Text);
        Host.Run(1);
        Assert.False(Won(4));
        // Destroying the copper cup stands in for the player taking it. The test then waits for
        // the silver cup and trophy 4, and trophy 4 must not be won before that.
        Object.Destroy(copper);
        Until(() => silver.activeSelf);
        Assert.True(Won(4));
        Assert.False(Won(5));
        Object.Destroy(silver);
        Until(() => R.Ui.Terminal.IsProgressBarShown);
        Assert.True(Won(5));
        Assert.NotNull(Camera.main.GetComponent<CameraFilterPack_VHS_Tracking>());
        // A green terminal text marks the point where the test hands the player back control
        // through StartMove.
        Until(() => R.Ui.Terminal.TextColor == Color.green);
        var action = _player.GetComponent<PlayerAction>();
        action.StartMove();
        Host.Run(0.5f);
        // Half a second after StartMove the player has not moved yet. Only once the level select
        // opens is x expected to be past 0.
        Assert.Equal(0, _player.transform.position.x);
        Until(() => R.Ui.LevelSelect.IsOpen);
        Host.Frame();
        Assert.True(_player.transform.position.x > 0);
        Assert.Equal(new[] { "e7t7", "e7t11", "e7t12", "e7t13", "e7t14", "e7t15", "e7t16", "e7t19", "e7t20", "e7t21", "e7t22", "e7t23" }, Unvoiced());
        Assert.True(Won(6));
        Assert.True(SaveStorage.Get("E7_Finish", false));
        // Beyond the in-memory SaveStorage flag, the finish must also be written into the GameData
        // prefs string as "E7_Finish":1.
        Assert.Contains("\"E7_Finish\":1", PlayerPrefs.GetString("GameData"));
        Assert.Equal("$ e7s6\n", R.Ui.Terminal.Text);
        Assert.Equal(1, R.Ui.Terminal.ProgressBarValue);
        Assert.Equal(0.5f, R.Ui.Volume.Value);
        Assert.Null(Camera.main.GetComponent<CameraFilterPack_VHS_Tracking>());
        Clean();
    }

    [Fact]
    public void E7SwitchShutsItsGateOnlyInASaveThatFinishedE7()
    {
        if (Fresh()) return;
        var gate = Gate();
        Put<StoryE7Switch>(s => Set(s, "_gate", gate));
        Host.Frame();
        Assert.Equal(SceneGate.OpenType.Right, gate.openType);
        // Between the two setups the finish flag is set and the scene is ended. The second gate is
        // built fresh, so its shut state comes only from the switch reading the save.
        SaveStorage.Set("E7_Finish", true);
        Host.EndScene();
        gate = Gate();
        Put<StoryE7Switch>(s => Set(s, "_gate", gate));
        Host.Frame();
        Assert.Equal(SceneGate.OpenType.None, gate.openType);
    }

    [Fact]
    public void E8P1ShowsTheTerminalUnderTheFilterThenSendsThePlayerThroughTheShutGate()
    {
        if (Fresh()) return;
        StoryRoom();
        var gate = Gate("E8P2");
        // The gate is shut in advance. Reaching scene E8P2 then shows the story sends the player
        // on without the gate being open.
        gate.openType = SceneGate.OpenType.None;
        Put<StoryE8P1>(s => Set(s, "_gate2", gate));
        Host.Run(1.2f);
        Assert.NotNull(Camera.main.GetComponent<CameraFilterPack_TV_CompressionFX>());
        Assert.False(R.Ui.IsHudShown);
        Assert.Equal(new[] { "e8t1" }, Unvoiced());
        Until(() => SceneManager.GetActiveScene().name == "E8P2", 10);
        Assert.Equal("$ e8s1\n", R.Ui.Terminal.Text);
        Assert.Equal(Color.green, R.Ui.Terminal.TextColor);
        Assert.False(R.Ui.Terminal.IsOpen || R.Ui.Terminal.IsProgressBarShown);
        Assert.Equal(1, R.Ui.Terminal.ProgressBarValue);
        Clean();
    }

    [Fact]
    public void E8P2ShowsTextsVideosAndStarsWithItsLinesThenTheTerminal()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        var video = Add<MeshRenderer>(Part("Video"));
        var text = Add<TextMesh>(Part("Text"));
        var bg = Add<SpriteRenderer>(Part("Bg"));
        var cross = Add<TextMesh>(Part("Cross"));
        var anim = Add<Animation>(Part("Anim"), a => a.clip = Host.Clip("Anim", 1f));
        var fat = Add<SpriteRenderer>(Part("Fat"));
        var thin = Add<SpriteRenderer>(Part("Thin"));
        var stars = new[] { Add<SpriteRenderer>(Part("Star")), Add<SpriteRenderer>(Part("Star")) };
        var icon = Part("Icon");
        Put<StoryE8P2>(s =>
        {
            // Each (field, value) pair is written by reflection. The stars array goes in as one
            // value for the _Stars field.
            foreach (var (f, v) in new (string, object)[] { ("_videoRenderer", video), ("_textMesh", text), ("_background", bg), ("_cross", cross), ("_animation", anim), ("_fatMan", fat), ("_thinMan", thin), ("_Stars", stars), ("_valdemexIcon", icon) })
                Set(s, f, v);
        });
        var names = new List<string>();
        // Registers e8t4 through e8t16 inclusive, 13 names, and later expects exactly this list to
        // have been heard in order.
        for (int i = 4; i <= 16; i++) names.Add("e8t" + i);
        Voices(names.ToArray());
        var heard = Listen();
        // Lists the names of the room's active children, skipping the room itself (its parent is
        // null) and the story object. For "Text" the mesh's current text is shown instead of the
        // name. The video path is appended once a MediaPlayer exists, giving values such as
        // "Video,Bg Movies/ps4/E8/video0.mp4".
        var seen = Watch(() =>
        {
            var parts = new List<string>();
            foreach (var t in _room.GetComponentsInChildren<Transform>())
                if (t.gameObject.activeSelf && t.parent != null && t.name != "StoryE8P2") parts.Add(t.name == "Text" ? text.text : t.name);
            var player = video.GetComponent<MediaPlayer>();
            return string.Join(",", parts) + (player != null ? " " + player.m_VideoPath : "");
        });
        // Enter, leave, enter: the second entry is needed before the full sequence runs to the
        // level select.
        Walk(0);
        Walk(-5);
        Walk(0);
        Until(() => R.Ui.LevelSelect.IsOpen, 60);
        Assert.Equal(names, heard.lines);
        // The leading "" is the first sample, taken while nothing is active and no player exists.
        // Repeated "Cross" and "Anim" entries are separate showings, logged again because other
        // states came between them.
        Assert.Equal(new[] { "", "e8s2", "Bg", "Video,Bg Movies/ps4/E8/video0.mp4", "Cross", "Anim", "Video Movies/ps4/E8/video1.mp4", "Cross", "Anim", "e8s3", "Fat,Thin", "Star", "Star,Star", "Star,Star,Icon", "Star,Star" }, seen);
        Assert.Equal(Color.clear, fat.color);
        Assert.Equal(Color.white, thin.color);
        Assert.Equal(0, stars[1].color.a);
        Assert.True(Won(10));
        Assert.Equal("e8s4\n", R.Ui.Terminal.Text);
        Assert.True(R.Ui.IsHudShown);
        Assert.Equal(0, R.Ui.BlackScene.Alpha);
        Clean();
    }

    private void Guide<T>(string before, string after) where T : Component
    {
        // The first visit runs without E9_BossDie, so only the "before" pointer may be active. The
        // flag is set after each visit, so the second visit expects only the "after" pointer.
        for (int visit = 0; visit < 2; visit++)
        {
            Room();
            GameObject b = Part(before), a = Part(after);
            Put<T>(s => Set(Set(s, before, b), after, a));
            Host.Frame();
            Assert.Equal(visit == 0, b.activeSelf);
            Assert.Equal(visit == 1, a.activeSelf);
            RoundStorage.Set("E9_BossDie", true);
        }
    }

    [Fact]
    public void E9Guide1PointsUpUntilTheBossDiesThenRight()
    {
        if (Fresh()) return;
        Guide<StoryE9Guide1>("guideUp", "guideRight");
    }

    [Fact]
    public void E9Guide2PointsLeftUntilTheBossDiesThenRight()
    {
        if (Fresh()) return;
        Guide<StoryE9Guide2>("guideLeft", "guideRight");
    }

    [Fact]
    public void E9Guide3PointsRightUntilTheBossDiesThenLeft()
    {
        if (Fresh()) return;
        Guide<StoryE9Guide3>("guideRight", "guideLeft");
    }

    [Fact]
    public void E9P1AwardsTheTrophyWithE9t1OnTheFirstEntryOnly()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        Put<StoryE9P1>();
        Walk(0);
        Host.Run(0.3f);
        // The trophy is expected between 0.3 s and 0.5 s after entry. A second entry after the
        // boss dies adds no line.
        Assert.False(Won(2));
        Host.Run(0.2f);
        Assert.True(Won(2));
        RoundStorage.Set("E9_BossDie", true);
        Walk(-5);
        Walk(0);
        Host.Run(1);
        Assert.Equal(new[] { "e9t1" }, Unvoiced());
    }

    private StoryE9P2 E9P2()
    {
        Room();
        GameObject left = Part("Left"), right = Part("Right");
        return Put<StoryE9P2>(s => Set(Set(s, "guideLeft", left), "guideRight", right));
    }

    [Fact]
    public void E9P2PlaysE9t2BeforeTheBossAndE9t3AfterOnce()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        var p2 = E9P2();
        Walk(0);
        Walk(-5);
        Walk(0);
        RoundStorage.Set("E9_BossDie", true);
        Walk(-5);
        Walk(0);
        // The instance built before the boss died keeps its left pointer. Only a fresh E9P2 built
        // after the flag shows right and hides left.
        Assert.True(F<GameObject>(p2, "guideLeft").activeSelf);
        Walk(-5);
        p2 = E9P2();
        Walk(0);
        Assert.True(F<GameObject>(p2, "guideRight").activeSelf && !F<GameObject>(p2, "guideLeft").activeSelf);
        // Three entries before the boss and one after still yield just one line each.
        Assert.Equal(new[] { "e9t2", "e9t3" }, Unvoiced());
    }

    [Fact]
    public void E9P3PlaysE9t4BeforeTheBossAndE9t5AfterOnce()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        Put<StoryE9P3>();
        Walk(0);
        Walk(-5);
        Walk(0);
        RoundStorage.Set("E9_BossDie", true);
        Walk(-5);
        Walk(0);
        Walk(-5);
        Walk(0);
        Assert.Equal(new[] { "e9t4", "e9t5" }, Unvoiced());
    }

    [Fact]
    public void E9RoomsFirstEnteredAfterTheBossOrAfterE9P4PlayTheirOtherLines()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        // With this flag false, E9P3 is entered first at x 10 before the boss dies, and E9P1 only
        // afterwards. The test expects e9t10 then e9t9 and no trophy 2.
        RoundStorage.Set("E9_p4FirstBossNotDie", false);
        Put<StoryE9P3>(x: 10);
        Walk(10);
        RoundStorage.Set("E9_BossDie", true);
        Put<StoryE9P1>();
        Walk(0);
        Host.Run(1);
        Assert.False(Won(2));
        Assert.Equal(new[] { "e9t10", "e9t9" }, Unvoiced());
    }
    private StoryE10P3 E10P3()
    {
        // Moves the player off the trigger before building, so that Walk(0.5f) at the end is a
        // fresh entry into the new room.
        Walk(-5);
        Room();
        var fields = new List<(string, object)> { ("gate1", Gate()), ("gate2", Gate()), ("_gateL", Wall()), ("_gateR", Wall()), ("pig", Part("Pig")) };
        fields.Add(("gateCollider", Add<BoxCollider2D>(Part("Collider", true))));
        // The three text meshes start active but fully transparent. The test reads a later alpha
        // of 1 as shown and 0 as hidden.
        foreach (var f in new[] { "text_Main", "text_Yes", "text_No" }) fields.Add((f, Add<TextMesh>(Part(f, true), t => t.color = Color.clear)));
        foreach (var f in new[] { "_airWall1", "_airWall2" }) fields.Add((f, Part(f)));
        var p3 = Put<StoryE10P3>(s => fields.ForEach(f => Set(s, f.Item1, f.Item2)));
        Walk(0.5f);
        return p3;
    }

    private static void Answer(KeyCode key)
    {
        // Waits for the two-button prompt, then lets 1.3 s pass before tapping. Every answer in
        // these tests uses this pacing.
        Until(() => MobileInputPlayer.Instance.IsL2R2Shown, 30);
        Host.Run(1.3f);
        Tap(key);
    }

    private static void Locked(StoryE10P3 p3, bool locked)
    {
        // gate1 is expected shut in both states. Unlocked means gate2 opens Left, the collider is
        // enabled, and the walls and air walls are down.
        Assert.Equal(SceneGate.OpenType.None, F<SceneGate>(p3, "gate1").openType);
        Assert.Equal(locked ? SceneGate.OpenType.None : SceneGate.OpenType.Left, F<SceneGate>(p3, "gate2").openType);
        Assert.Equal(!locked, F<BoxCollider2D>(p3, "gateCollider").enabled);
        // Because of the &&, the unlocked check passes as soon as either wall of a pair, or either
        // air wall, is down.
        Assert.Equal(locked, Up(F<BattleZoneGate>(p3, "_gateL")) && Up(F<BattleZoneGate>(p3, "_gateR")));
        Assert.Equal(locked, F<GameObject>(p3, "_airWall1").activeSelf && F<GameObject>(p3, "_airWall2").activeSelf);
    }

    [Fact]
    public void E10P3LocksTheRoomAsksAndLetsThePlayerOutOnL2()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        var p3 = E10P3();
        Locked(p3, true);
        Until(() => MobileInputPlayer.Instance.IsL2R2Shown, 10);
        Assert.Equal("e10s3", MobileInputPlayer.Instance.L2Label);
        Assert.Equal("e10s4", MobileInputPlayer.Instance.R2Label);
        var main = F<TextMesh>(p3, "text_Main");
        Assert.Equal("e10s2", main.text);
        Assert.Equal(1, main.color.a);
        Assert.Equal("e10s3", F<TextMesh>(p3, "text_Yes").text);
        Host.Run(2);
        Locked(p3, true);
        Tap(L2);
        Host.Run(1.5f);
        Locked(p3, false);
        Assert.False(MobileInputPlayer.Instance.IsL2R2Shown);
        Assert.Equal(0, main.color.a);
        Assert.Equal(new[] { "e10t3", "e10t24" }, Unvoiced());
    }

    [Fact]
    public void E10P3EndsInP8OnL2AtTheThirdPromptOrAPressDuringP6()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        var p3 = E10P3();
        // R2, R2 and then L2 at the third prompt ends the room with e10t25 and unlocks it.
        Answer(R2);
        Answer(R2);
        Answer(L2);
        Host.Run(1.5f);
        Locked(p3, false);
        Assert.Equal(new[] { "e10t3", "e10t4", "e10t5", "e10t6", "e10t7", "e10t25" }, Unvoiced());
        p3 = E10P3();
        Answer(R2);
        Answer(R2);
        Answer(R2);
        // On the second run three R2s lead to the prompt labelled e10s9. An R2 there still unlocks
        // the room after a long wait, without e10t10 or trophy 13.
        Until(() => MobileInputPlayer.Instance.L2Label == "e10s9", 30);
        Locked(p3, true);
        Tap(R2);
        Host.Run(150);
        Locked(p3, false);
        Assert.Equal("e10t25", Unvoiced()[^1]);
        Assert.DoesNotContain("e10t10", Unvoiced());
        Assert.False(Won(13));
    }

    [Fact]
    public void E10P3PlaysTheLongP6EndingAfterThreeR2s()
    {
        if (Fresh()) return;
        _player = StoryRoom(-5);
        var p3 = E10P3();
        var pig = F<GameObject>(p3, "pig");
        Answer(R2);
        Answer(R2);
        Answer(R2);
        Until(() => MobileInputPlayer.Instance.L2Label == "e10s9", 30);
        // The expected character size of the "No" text at this prompt.
        Assert.Equal(0.07f, F<TextMesh>(p3, "text_No").characterSize);
        Until(() => pig.activeSelf);
        // Pressing L2 once the pig is active starts the long ending. Its compression filter and
        // relabelled R2 are checked right away, before any frame runs.
        Tap(L2);
        Assert.NotNull(Camera.main.GetComponent<CameraFilterPack_TV_CompressionFX>());
        Assert.Equal("e10s13", MobileInputPlayer.Instance.R2Label);
        Until(() => R.Ui.LevelSelect.IsOpen, 20);
        // Compares with Unity's overloaded ==, which reports a destroyed object as null.
        Assert.True(pig == null);
        Assert.Null(Camera.main.GetComponent<CameraFilterPack_TV_CompressionFX>());
        Assert.True(Won(13));
        Assert.Equal("e10s15", R.Ui.Terminal.Text);
        Locked(p3, true);
        // Expected order: e10t3 to e10t8, then e10t23, then e10t9 to e10t22.
        var lines = new List<string> { "e10t3", "e10t4", "e10t5", "e10t6", "e10t7", "e10t8", "e10t23" };
        for (int i = 9; i <= 22; i++) lines.Add("e10t" + i);
        Assert.Equal(lines, Unvoiced());
        Clean();
    }

    [Fact]
    public void E10P4EndsTheChapterWhenTheBattleEnds()
    {
        if (Fresh()) return;
        StoryRoom();
        // The Star and Sun renderers sit under the Night and Day parents. The story receives the
        // parent transforms, while the test reads the child colours: night must fade to alpha 0
        // and day reach alpha 1.
        var night = Add<SpriteRenderer>(Obj("Star", parent: Part("Night", true)));
        var day = Add<SpriteRenderer>(Obj("Sun", parent: Part("Day", true)), r => r.color = Color.clear);
        On(night.gameObject);
        On(day.gameObject);
        var hole = Part("Hole");
        Add<MeshRenderer>(hole);
        Add<BlackHole>(hole);
        // Builds the story at x 4 with the night, day and black-hole references filled in.
        Put<StoryE10P4>(s => Set(Set(Set(s, "_night", night.transform.parent), "_day", day.transform.parent), "blackHole", hole.GetComponent<BlackHole>()), 4);
        // A battle beginning voices nothing. Only the End event starts the ending, which first
        // disables input.
        GameWorld.EventManager.TriggerEvent("Battle", null, new GameWorld.BattleEventArgs { Status = GameWorld.BattleEventArgs.BattleStatus.Begin });
        Host.Run(3);
        Assert.Empty(Unvoiced());
        GameWorld.EventManager.TriggerEvent("Battle", null, new GameWorld.BattleEventArgs { Status = GameWorld.BattleEventArgs.BattleStatus.End });
        Host.Run(1);
        Assert.False(InputSetting.IsWorking());
        Until(() => hole.activeSelf, 20);
        Host.Run(2);
        // Once active, the hole is expected to have risen to within 0.1 of the camera's height,
        // which is above 1.
        Assert.Equal(Camera.main.transform.position.y, hole.transform.position.y, 0.1);
        Assert.True(hole.transform.position.y > 1);
        Until(() => R.Ui.EndTitle.IsShown, 30);
        Assert.Null(Camera.main.GetComponent<CameraFilterPack_Real_VHS>());
        Until(() => R.Ui.LevelSelect.IsOpen, 30);
        Assert.Equal(new[] { "e10t26", "e10t27", "e10t28" }, Unvoiced());
        Assert.Equal(0, night.color.a);
        Assert.Equal(1, day.color.a);
        Assert.Equal(1, hole.GetComponent<Renderer>().material.GetFloat("_Absorb"));
        Assert.False(R.Ui.EndTitle.IsShown);
        Assert.Equal("e10s14\n", R.Ui.Terminal.Text);
        Assert.Equal(Color.yellow, R.Ui.Terminal.TextColor);
        Assert.True(InputSetting.IsWorking() && Won(12) && SaveStorage.Get("E10_Finish", false));
        // Beyond the SaveStorage flag, the finish must also appear in the current save's valid
        // storage with value 1.
        Assert.Equal(1, R.GameData.ThisSaveValidStorage["E10_Finish"]);
        Clean();
    }
}
