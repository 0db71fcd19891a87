/*
 * xUnit tests that build a small lantern-and-wind platformer level in code and drive it frame by
 * frame through Host. They press keys, send animation-end messages by hand, and read positions,
 * animator states, log lines and GUI entries. Section, Player, Box, Lantern and Wind each build
 * one part. Level wires managers, the first→second→end section chain, ground, player and camera
 * together, and stores them in static fields that the other helpers and the level tests read. Each
 * test first calls Fresh and returns when it is true. Box, Lantern and Wind parent their objects
 * under first, so they only work after Level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mPa;
using UnityEngine;
using Xunit;
using S = PlayerControllerDemo.ActionState;

public class LanternLevelTests : Play
{
    /// <summary>
    /// Level, and through it Section and Player, overwrites these on every call, so a test that
    /// builds two levels works only with the newest one.
    /// </summary>
    static GameLogicMgr logic;
    static PlayerControllerDemo player;
    static Animator anim;
    static SHICameraController cam;
    static GameSection first, second, end;

    /// <summary>
    /// Whatever position Obj gives the new object, the local position is reset so the child sits
    /// exactly on its parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var go = Obj(name, 0, 0, null, parent);
        go.transform.localPosition = Vector3.zero;
        return On(go);
    }

    static Vector3 P(Component c) => c.transform.position;

    /// <summary>
    /// Returns the first name in this list that animator layer 0 is currently in, or null when none
    /// matches, so a state outside the list reads as null.
    /// </summary>
    static string State(Animator a) => new[] { "Fall", "AfterHit", "hit3", "lanternLight", "lanternLightAlter", "lanternLightBackground", "death2GhostPure", "death2Ghost", "ghost2Man", "SlideTurn", "preJump", "Slide" }.FirstOrDefault(s => a.GetCurrentAnimatorStateInfo(0).IsName(s));

    /// <summary>
    /// Steps 1/60 s per frame, counting time itself rather than reading Time, so the default 3 s
    /// means at most 180 frames. Done is checked once more after the loop, so a predicate with side
    /// effects, like Stand's counter, runs one extra time.
    /// </summary>
    static bool Until(Func<bool> done, float seconds = 3)
    {
        for (float t = 0; t < seconds && !done(); t += 1 / 60f) Host.Frame();
        return done();
    }

    /// <summary>
    /// The section sits at x on the logic object, with its respawn point child at (x, y). Only the
    /// respawn child is switched on here; Level switches on just the first section.
    /// </summary>
    static GameSection Section(string name, float x, float y)
    {
        var s = Add<GameSection>(Obj(name, x, 0, null, logic.gameObject), g => g.sectionName = name);
        s.respawnPoint = On(Obj("respawn", x, y, null, s.gameObject)).transform;
        return s;
    }

    /// <summary>
    /// The land child is a 16x4 box 20 below the centre, and the wall child is a 24x30 box on it.
    /// Both carry PlayerCollisionChecker. The numbers give a jump speed of 500 against gravity 1000
    /// and a run cap of 300.
    /// </summary>
    static PlayerControllerDemo Player(float x, float y, bool oldInput = false)
    {
        var go = Obj("player", 0, 0, "Player");
        Add<Animator>(go, a => a.runtimeAnimatorController = Host.Controller(new[] { Host.Clip("atk1", 0.4f) }, ("Fly", "Fly")));
        Add<SkeletonAnimator>(go);
        Add<BoxCollider2D>(go, b => b.size = new Vector2(20, 40));
        Add<CircleCollider2D>(go, c => c.radius = 20);
        Add<Rigidbody2D>(go);
        foreach (var (n, y0, w, h) in new[] { ("land", -20f, 16f, 4f), ("wall", 0f, 24f, 30f) })
        {
            var c = Child(n, go);
            Add<BoxCollider2D>(c, b => { b.offset = new Vector2(0, y0); b.size = new Vector2(w, h); });
            Add<PlayerCollisionChecker>(c);
        }
        var p = Add<PlayerControllerDemo>(go, p =>
        {
            p.inputMethod = oldInput ? PlayerControllerDemo.InputMethod.oldMethod : PlayerControllerDemo.InputMethod.newMethod;
            p.gravity = new Vector2(0, -1000);
            p.stand2RunAccel = new Vector2(1600, 0);
            p.Run2StandAccel = new Vector2(-2000, 0);
            p.maxRunSpeed = 300;
            p.maxYVel = 1000;
            p.minYVel = -1000;
            p.initJumpSpeed = new Vector2(0, 500);
            p.jumpDampingFactor = 1;
            p.deathAnimator = Add<Animator>(Child("death", go));
            p.smokeAnimator = Add<Animator>(Child("smoke", go));
            p.smokeTurnAnimator = Add<Animator>(Child("smokeTurn", go));
            p.atkAnimator = Add<Animator>(Child("atkFire", go));
            p.smokeTargetTrans = p.smokeTurnTargetTrans = go.transform;
            p.controlPointTrans = Obj("controlPoint").transform;
            p.death2GhostClip = Host.Clip("death2Ghost", 1f);
        });
        // The position is set last, after every component has been added and configured.
        go.transform.position = new Vector3(x, y, 0);
        return p;
    }

    /// <summary>The level as the example builds it: managers, sections first/second/end, ground, player, camera.</summary>
    static void Level(float y = 60, bool ground = true, bool oldInput = false, string firstName = "first")
    {
        var go = Obj("GameLogicMgr");
        Add<TimeMgr>(go);
        Add<InputMgr>(go);
        Add<PlayerDataMgr>(go);
        Add<SoundMgr>(go, s => s.sfxs = new AudioSet[0]);
        logic = Add<GameLogicMgr>(go);
        first = Section(firstName, 0, y);
        second = Section("second", 5000, 60);
        end = Section("end", 9000, 60);
        end.isEnd = true;
        first.nextSection = second;
        second.nextSection = end;
        On(first.gameObject);
        if (ground) Box("Land", 0, -10, 4000, 20, false);
        // The player starts far off at (-999, 999).
        // EntersTheFirstSectionAtStartSkipsAndPushesWithAMask expects it at the first respawn
        // point (0, 60) after one frame.
        player = Player(-999, 999, oldInput);
        anim = player.GetComponent<Animator>();
        var cg = Obj("camera", 0, 0, "MainCamera", On(Obj("cameraRoot")));
        cam = Add<SHICameraController>(cg, c =>
        {
            c.mainCam = Add<Camera>(cg);
            // mask and overlayMask are the same SpriteRenderer, so fades of either show on both
            // fields.
            c.mask = c.overlayMask = Add<SpriteRenderer>(cg);
            c.offset = new Vector2(0, 100);
            c.xOffsetSeconds = 0.3f;
            c.leftLimit = c.downLimit = -3000;
            c.rightLimit = c.upLimit = 3000;
        });
        On(cg);
        // The logic object is switched on only after both controller references are assigned, and
        // the player is switched on last.
        logic.playerControllerGo = player.gameObject;
        logic.cameraControllerGo = cg;
        On(go);
        On(player.gameObject);
    }

    /// <summary>
    /// tag doubles as the object name. The add callback runs before On, so added components are
    /// configured before the object is switched on.
    /// </summary>
    static GameObject Box(string tag, float x, float y, float w, float h, bool trigger = true, Action<GameObject> add = null)
    {
        var go = Obj(tag, x, y, tag, first.gameObject);
        Add<BoxCollider2D>(go, b => { b.size = new Vector2(w, h); b.isTrigger = trigger; });
        add?.Invoke(go);
        return On(go);
    }

    static Lantern Lantern(float x, float y, float r = 30, float bias = 0)
    {
        var go = Obj("lantern", x, y, "Lantern", first.gameObject);
        Add<Animator>(go);
        Add<Integrator>(go);
        Add<SinMove>(go, s => s.bias = bias);
        Add<CircleCollider2D>(go, c => { c.isTrigger = true; c.radius = r; });
        Add<Rigidbody2D>(go);
        // r is the trigger radius the player must enter to hit the lantern. bias goes to SinMove,
        // and with the default 0 the lantern stays on its base position.
        var l = Add<Lantern>(go, l => l.maxSpeedInWind = 300);
        On(go);
        return l;
    }

    static void Wind(float x, float y, float w, float h, float power, params string[] filtered)
    {
        // The hero speed limits are ±100 on y, and any object whose tag is in filtered is skipped
        // by this wind.
        Box("Untagged", x, y, w, h, true, go => Add<LocalDirectionalWind>(go, d => { d.power = power; d.filteredTags = filtered; d.minHeroYSpeed = -100; d.maxHeroYSpeed = 100; }));
    }

    /// <summary>Lands and stands still: the host ends each land animation, as the example does.</summary>
    static void Stand()
    {
        // still counts consecutive frames in stand and drops to 0 on any other state, so Stand
        // succeeds only after ten standing frames in a row within 3 s.
        int still = 0;
        Assert.True(Until(() =>
        {
            if (player.currState == S.land) player.SendMessage("AnimeEnd_land");
            still = player.currState == S.stand ? still + 1 : 0;
            return still > 9;
        }));
    }

    [Fact]
    public void RunsSlidesTurnsJumpsFallsAndLandsByKeys()
    {
        if (Fresh()) return;
        Level();
        Stand();
        // The player rests at y = 21 on ground whose top is at y = 0, the same height asserted
        // again after the landing.
        Assert.Equal(21, P(player).y, 1);
        Host.Press(KeyCode.D);
        Host.Run(0.5f);
        Assert.Equal(S.run, player.currState);
        var x = P(player).x;
        Assert.True(x > 50, "ran " + x);
        Host.Release(KeyCode.D);
        Host.Frame();
        Assert.Equal(S.slide, player.currState);
        Assert.True(Until(() => player.currState == S.stand));
        // The slide carries the player more than 10 units past where the run ended.
        Assert.True(P(player).x > x + 10);
        Host.Press(KeyCode.D);
        Host.Run(0.5f);
        // D is still held when A is pressed, so the newer key turns the player, and localScale.x =
        // -1 mirrors it.
        Host.Press(KeyCode.A);
        Host.Frame();
        Assert.Equal(S.slideTurn, player.currState);
        Assert.Equal("SlideTurn", State(anim));
        Assert.Equal(-1, player.transform.localScale.x);
        // Host plays no animation events, so each AnimeEnd message that ends an animation is sent
        // by hand.
        player.SendMessage("AnimeEnd_slideTurn");
        Assert.Equal(S.accRun, player.currState);
        Host.Press(KeyCode.J);
        Host.Frame();
        Assert.Equal(S.jump, player.currState);
        Assert.Equal("preJump", State(anim));
        // The animator is moved to Fly by hand before waiting for passiveAir.
        anim.Play("Fly");
        Assert.True(Until(() => player.currState == S.passiveAir));
        Assert.True(P(player).y > 100, "jumped to " + P(player).y);
        Assert.True(anim.GetBool("roll"));
        Host.Release(KeyCode.A);
        Assert.True(Until(() => player.currState == S.land));
        Assert.Equal(21, P(player).y, 1);
        player.SendMessage("AnimeEnd_land");
        Assert.Equal(S.stand, player.currState);
    }

    [Fact]
    public void BothInputMethodsRunAndReleasingTheFirstKeyKeepsTheSecond()
    {
        if (Fresh()) return;
        // Runs the same checks with newMethod and then oldMethod. EndScene closes the first level
        // before Level builds the second.
        foreach (var old in new[] { false, true })
        {
            Level(oldInput: old);
            Stand();
            Host.Press(KeyCode.A);
            Host.Run(0.3f);
            Assert.Equal(S.run, player.currState);
            Assert.True(P(player).x < -20);
            Host.Press(KeyCode.D);
            Host.Frame();
            Assert.Equal(S.slideTurn, player.currState);
            Host.Release(KeyCode.A);
            Host.Frame();
            player.SendMessage("AnimeEnd_slideTurn");
            Host.Run(0.6f);
            var x = P(player).x;
            Host.Run(0.3f);
            Assert.Equal(S.run, player.currState);
            // Over 0.3 s a gain of more than 80 units needs about 267 units/s, close to
            // maxRunSpeed 300. So D, pressed second, keeps the player running right after A is
            // released.
            Assert.True(P(player).x > x + 80, old + " " + x + " " + P(player).x);
            Host.EndScene();
        }
    }

    [Fact]
    public void AttacksALanternInTheAirThatSwingsAndLightsUpAndIsCarriedToTheNext()
    {
        if (Fresh()) return;
        // There is no ground and the player falls from (0, 400). l1 at (0, 250) has trigger radius
        // 30, and l2 is at (200, 400).
        Level(400, false);
        var l1 = Lantern(0, 250);
        var l2 = Lantern(200, 400);
        l1.next = l2;
        var lights = new[] { "light1", "light2", "back" }.Select(n => Add<Animator>(Child(n, l1.gameObject))).ToArray();
        l1.lightAnimator1 = lights[0];
        l1.lightAnimator2 = lights[1];
        l1.lightBackground = lights[2];
        // Falling below y = 290 brings the player within reach of l1 before the attack keys are
        // pressed.
        Assert.True(Until(() => P(player).y < 290));
        anim.Play("Fall");
        Host.Press(KeyCode.D);
        Host.Press(KeyCode.J);
        Host.Run(0.1f);
        // After 0.1 s the lantern is already taken, but its light animators only start within the
        // next 0.05 s.
        Assert.False(l1.Available());
        Assert.Null(State(lights[0]));
        Host.Run(0.05f);
        Assert.Equal("AfterHit", State(anim));
        Assert.Equal("hit3", State(l1.GetComponent<Animator>()));
        Assert.Equal(new[] { "lanternLight", "lanternLightAlter", "lanternLightBackground" }, lights.Select(State));
        float near = 1e9f, low = 1e9f;
        // 40 frames are about 0.67 s. In that time the player must be carried within 15 units of
        // l2, and l1 must swing down to about 25 to 30 below 250 and return to rest, available
        // again.
        for (int i = 0; i < 40; i++)
        {
            Host.Frame();
            near = Mathf.Min(near, Vector2.Distance(P(player), P(l2)));
            low = Mathf.Min(low, P(l1).y);
        }
        Assert.True(near < 15, "came within " + near);
        Assert.InRange(low, 220.5f, 225.5f);
        Assert.Equal(new Vector3(0, 250), P(l1));
        Assert.True(l1.Available());
    }

    [Fact]
    public void NearestLanternOnATieIsTheOneEnteredFirst()
    {
        if (Fresh()) return;
        Level(400, false);
        // Both lanterns are 40 units from the falling player at x = 0. early has the larger
        // radius, 60 against 45, so the player overlaps its trigger first, and the test expects
        // the hit to go to that lantern despite the tie.
        var late = Lantern(40, 250, 45);
        var early = Lantern(-40, 250, 60);
        early.next = late;
        late.next = early;
        Assert.True(Until(() => P(player).y < 280));
        anim.Play("Fall");
        Host.Press(KeyCode.J);
        Host.Frame();
        Assert.False(early.Available());
        Assert.True(late.Available());
    }

    [Fact]
    public void IsBlownAlongADirectionalWindAndFallsOnceOut()
    {
        if (Fresh()) return;
        Level(300, false);
        // The wind box spans x -100..100 and y 100..200. The player falls into it from (0, 300),
        // so it goes into passiveAirWithWind and then back to passiveAir once pushed past x = 100
        // before sinking below y = 160.
        Wind(0, 150, 200, 100, 2000);
        Assert.True(Until(() => player.currState == S.passiveAirWithWind));
        Assert.True(Until(() => player.currState == S.passiveAir));
        Assert.True(P(player).x > 100, "blown to " + P(player).x);
        Assert.True(P(player).y > 160, "sank to " + P(player).y);
    }

    [Fact]
    public void LanternIsTakenByTheWindAndSettlesBackOnSinMove()
    {
        if (Fresh()) return;
        Level();
        // The lantern at (0, 150) lies inside the wind box, which spans x -50..150.
        var l = Lantern(0, 150, 30, 5);
        var sin = l.GetComponent<SinMove>();
        Wind(50, 150, 200, 100, 400);
        Host.Run(0.5f);
        Assert.False(sin.enabled);
        Assert.True(P(l).x > 40);
        // SinMove is switched back on once the wind lets go. The lantern then rests past x = 280,
        // well beyond the box's right edge at 150.
        Assert.True(Until(() => sin.enabled, 4));
        var settled = P(l);
        Assert.True(settled.x > 280, "settled at " + settled);
        Host.Run(2);
        // Afterwards SinMove moves the lantern around its new place by 0.1 to 10 units, not back
        // to its old base.
        Assert.InRange(Vector2.Distance(P(l), settled), 0.1f, 10);
    }

    [Fact]
    public void BlownLanternIgnoresHitsAndBouncesOffWallsWhileTheWindSkipsFilteredTags()
    {
        if (Fresh()) return;
        Level(400, false);
        var l = Lantern(0, 250);
        l.next = Lantern(200, 400);
        // The wind spans x -50..200, y 200..300, and filters "Player". The wall's left face is at
        // x = 140.
        Wind(75, 250, 250, 100, 100, "Player");
        Box("Wall", 150, 250, 20, 200, false);
        Assert.True(Until(() => P(player).y < 290));
        anim.Play("Fall");
        Host.Press(KeyCode.J);
        float far = 0;
        // 180 frames are 3 s. For all of them the blown lantern must stay at y = 250 and remain
        // available despite the attack, and the filtered player must never enter
        // passiveAirWithWind.
        for (int i = 0; i < 180; i++)
        {
            Host.Frame();
            Assert.Equal(250, P(l).y);
            Assert.True(l.Available());
            Assert.NotEqual(S.passiveAirWithWind, player.currState);
            far = Mathf.Max(far, P(l).x);
        }
        Assert.Equal("AfterHit", State(anim));
        // A lantern of radius 30 that reaches x 100..115 touches the wall face at 140 and no
        // further, so it bounces back.
        Assert.InRange(far, 100, 115);
    }

    /// <summary>
    /// Counts wind callbacks. Two of these on one object show which IBlowable the wind notifies.
    /// </summary>
    public sealed class Blown : MonoBehaviour, IBlowable
    {
        public int enters, exits;
        public void _OnWindEnter(IBlowee wind) => enters++;
        public void _OnWindExit(IBlowee wind) => exits++;
    }

    [Fact]
    public void LocalWindNotifiesTheFirstBlowableOfObjectsWithoutAFilteredTag()
    {
        if (Fresh()) return;
        var w = Obj("wind");
        // The trigger spans x -50..50, and the movers start at x = -100 moving 100 units/s.
        Add<BoxCollider2D>(w, b => { b.isTrigger = true; b.size = new Vector2(100, 100); });
        Add<LocalWind>(w, l => l.filteredTags = new[] { "Player" });
        On(w);
        Blown[] Mover(string tag, int n)
        {
            var go = Obj("mover", -100, 0, tag);
            Add<BoxCollider2D>(go);
            Add<Rigidbody2D>(go, r => r.velocity = new Vector2(100, 0));
            var b = Enumerable.Range(0, n).Select(_ => Add<Blown>(go)).ToArray();
            On(go);
            return b;
        }
        var leaf = Mover("Untagged", 2);
        var hero = Mover("Player", 1)[0];
        Host.Run(1);
        // After 1 s the leaf is near x = 0, inside the trigger. Only its first Blown has been
        // entered, and the Player-tagged hero has not been entered at all.
        Assert.Equal((1, 0, 0, 0), (leaf[0].enters, leaf[0].exits, leaf[1].enters, hero.enters));
        Host.Run(1.5f);
        // After 2.5 s the leaf is near x = 150, outside the trigger, so its first Blown gets
        // exactly one exit. The second Blown and the hero still get no callbacks.
        Assert.Equal((1, 1, 0, 0, 0), (leaf[0].enters, leaf[0].exits, leaf[1].exits, hero.enters, hero.exits));
    }

    [Fact]
    public void DiesOnAGearFliesBackToTheRespawnPointAndSavesTheSectionName()
    {
        if (Fresh()) return;
        Level();
        // The gear trigger at (150, 21) sits at the height where the standing player rests.
        Box("Gear", 150, 21, 20, 20);
        Stand();
        Host.Press(KeyCode.D);
        var box = player.GetComponent<BoxCollider2D>();
        Assert.True(Until(() => !box.enabled));
        var death = player.deathAnimator;
        Assert.Equal("death2GhostPure", State(death));
        Assert.Equal(S.passiveAir, player.currState);
        // The section name is expected to be saved as soon as the player dies.
        Assert.Equal("first", PlayerDataMgr.Instance.UnPersistSectionData());
        var at = P(player);
        Host.Run(0.9f);
        // While dead the player neither moves nor shows: the skeleton's alpha is 0 for the first
        // 0.9 s.
        Assert.Equal(at, P(player));
        Assert.Equal(0, player.GetComponent<SkeletonAnimator>().skeleton.a);
        Assert.True(Until(() => State(death) == "death2Ghost"));
        Assert.True(Until(() => State(death) == "ghost2Man", 0.5f));
        // By ghost2Man the player is back at the first respawn point (0, 60) with its collider on,
        // and it then falls to land.
        Assert.Equal(new Vector3(0, 60), P(player));
        Assert.True(box.enabled);
        Assert.True(Until(() => player.currState == S.land));
    }

    [Fact]
    public void PauseWithTheTutorialFreezesTheLevelDropsKeysAndResumes()
    {
        if (Fresh()) return;
        Level();
        var tutorial = logic.tutorialSprite = Add<UnityEngine.UI.Image>(Obj("tutorial"), i => i.color = Color.clear);
        Stand();
        // The three-flag pause stops time, disables the animator and shows the tutorial.
        logic.Pause(true, true, true);
        Assert.Equal(0, Time.timeScale);
        Assert.False(anim.enabled);
        Assert.True(tutorial.gameObject.activeSelf);
        Host.Press(KeyCode.D);
        Host.Run(0.3f);
        // The tutorial image starts clear, so an alpha of 1 after 0.3 s shows it fades in during
        // the pause, while the overlay mask settles at 0.65.
        Assert.Equal(0.65f, cam.overlayMask.color.a, 2);
        Assert.Equal(1, tutorial.color.a, 2);
        logic.Pause(false, true, true);
        Assert.True(anim.enabled);
        // The animator is back immediately, but timeScale stays 0 until 0.3 s later.
        Assert.Equal(0, Time.timeScale);
        Host.Run(0.3f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.False(cam.overlayMask.enabled);
        // D was pressed during the pause and is still held, yet the player stands. It takes a
        // release and a fresh press to run.
        Assert.Equal(S.stand, player.currState);
        Host.Release(KeyCode.D);
        Host.Frame();
        Host.Press(KeyCode.D);
        Host.Frame();
        Assert.Equal(S.run, player.currState);
        // The one-argument pause freezes the player for 20 frames without the tutorial.
        logic.Pause(true);
        var at = P(player);
        for (int i = 0; i < 20; i++) Host.Frame();
        Assert.Equal(at, P(player));
        logic.Pause(false);
        Host.Run(0.2f);
        Assert.True(P(player).x > at.x);
    }

    [Fact]
    public void EntersTheFirstSectionAtStartSkipsAndPushesWithAMask()
    {
        if (Fresh()) return;
        Level();
        // With the overlay off beforehand, the test can check that SkipSection leaves it off while
        // PushSection with true turns it on.
        cam.overlayMask.enabled = false;
        Host.Frame();
        Assert.Same(first, logic.currGameSection);
        Assert.Equal(new Vector3(0, 60), P(player));
        logic.SkipSection();
        Assert.Same(second, logic.currGameSection);
        Assert.False(first.gameObject.activeSelf);
        Assert.True(second.gameObject.activeSelf);
        Assert.False(cam.overlayMask.enabled);
        logic.PushSection(first, true);
        Host.Frame();
        Assert.True(first.gameObject.activeSelf);
        Assert.False(second.gameObject.activeSelf);
        Assert.True(cam.overlayMask.enabled);
        Assert.True(cam.overlayMask.color.a > 0.95f);
        Host.Run(2);
        // The pushed mask starts above 0.95 alpha and is fully faded within 2 s.
        Assert.Equal(0, cam.overlayMask.color.a, 2);
    }

    [Fact]
    public void PushingAnEndSectionEndsTheGameAndLaterPushesAreIgnored()
    {
        if (Fresh()) return;
        Level();
        Host.Frame();
        // Two skips reach end. Because end.isEnd is set, the game ends instead: currGameSection
        // stays second, and both second and end stay inactive.
        logic.SkipSection();
        logic.SkipSection();
        Assert.True(logic.IsGameEnd);
        Assert.Same(second, logic.currGameSection);
        Assert.False(second.gameObject.activeSelf);
        Assert.False(end.gameObject.activeSelf);
        logic.PushSection(first);
        Assert.Same(second, logic.currGameSection);
        Assert.False(first.gameObject.activeSelf);
    }

    [Fact]
    public void GameEndTriggerEndsTheGameForThePlayerOnly()
    {
        if (Fresh()) return;
        Level();
        // The GameEnd trigger is at (150, 21). The crate starts at x = 100 at 100 units/s, so it
        // crosses the trigger within the next second without ending the game.
        Box("Untagged", 150, 21, 20, 20, true, go => Add<GameEnd>(go));
        var crate = Obj("crate", 100, 21);
        Add<BoxCollider2D>(crate);
        Add<Rigidbody2D>(crate, r => r.velocity = new Vector2(100, 0));
        On(crate);
        Stand();
        Host.Run(1);
        Assert.False(logic.IsGameEnd);
        Host.Press(KeyCode.D);
        Assert.True(Until(() => logic.IsGameEnd));
        Assert.False(first.gameObject.activeSelf);
    }

    [Fact]
    public void RotatorsTurnOnTheirTriggersAndOnlyThoseThatNeedItResetByR()
    {
        if (Fresh()) return;
        Level();
        Rotator Turner(bool reset, bool area, int direction)
        {
            var go = Obj("rotator", 0, 300, null, first.gameObject);
            // Both rotators turn at 90 per second. area needs a reset and an area trigger, door
            // needs a door trigger, and door turns backwards.
            var r = Add<Rotator>(go, r => { r.speed = 90; r.needReset = reset; r.needAreaTrigger = area; r.needDoorTrigger = !area; r.direction = direction; });
            On(go);
            return r;
        }
        float Z(Rotator r) => r.transform.rotation.eulerAngles.z;
        var area = Turner(true, true, 1);
        var door = Turner(false, false, -1);
        Host.Run(0.5f);
        // This is the ground collider, the first BoxCollider2D under first. It does not start the
        // rotator; only the player's collider does, on the next call.
        area.OnAreaTriggerEnter(first.GetComponentInChildren<BoxCollider2D>());
        Host.Run(0.5f);
        Assert.Equal((0f, 0f), (Z(area), Z(door)));
        area.OnAreaTriggerEnter(player.GetComponent<BoxCollider2D>());
        door.OnActive(0);
        Host.Run(1);
        Assert.Equal(90, Z(area), 0);
        // One second at 90 per second gives +90 for area. door turns -90, which eulerAngles
        // reports as 270.
        Assert.Equal(270, Z(door), 0);
        Tap(KeyCode.R);
        Host.Run(0.5f);
        Assert.Equal(0, Z(area));
        // R puts area, which needs a reset, back at exactly 0. door keeps turning backwards below
        // 270, to about 222.
        Assert.Equal(222, Z(door), 0);
    }

    [Fact]
    public void RunTimerCountsFromTheFirstStartUntilTClearsIt()
    {
        if (Fresh()) return;
        Level();
        logic.StartPlay();
        Host.Run(1);
        // The second StartPlay does not restart the timer, so the first EndPlay reports about 2 s
        // counted from the first start.
        logic.StartPlay();
        Host.Run(1);
        logic.EndPlay();
        Tap(KeyCode.T);
        logic.StartPlay();
        Host.Run(0.5f);
        logic.EndPlay();
        // 16 is the length of the "Log: totalTime: " prefix, so the rest of each line is the
        // number.
        var times = Logs.Where(l => l.StartsWith("Log: totalTime: ")).Select(l => float.Parse(l.Substring(16))).ToArray();
        Assert.Equal(2, times.Length);
        // After T clears the timer, the next run reports only its own 0.5 s.
        Assert.Equal(2, times[0], 1);
        Assert.Equal(0.5f, times[1], 1);
    }

    [Fact]
    public void ChangingThePlayerHandsItTheCameraAndTheResets()
    {
        if (Fresh()) return;
        Level();
        var other = Player(300, 500);
        On(other.gameObject);
        Host.Run(1);
        logic.ChangePlayerController(other.gameObject);
        Assert.Same(other, logic.playerController);
        logic.Reset();
        Assert.False(other.GetComponent<BoxCollider2D>().enabled);
        Assert.True(player.GetComponent<BoxCollider2D>().enabled);
        Host.Frame();
        // After the change the camera follows other, 100 above it as set by the camera offset.
        Assert.Equal(P(other).y + 100, P(cam).y, 1);
        logic.ChangePlayerController(Box("Untagged", 0, 0, 1, 1));
        // An object without a player controller leaves this error in the log.
        Assert.Contains("Error: failed to change player controller", Logs);
    }

    [Fact]
    public void LoadsASectionPrefabByName()
    {
        if (Fresh()) return;
        Level();
        var prefab = Obj("third");
        Add<GameSection>(prefab, s => s.sectionName = "third");
        Host.PutResource("Sections/third", prefab);
        GameObject got = null;
        logic.LoadSection("Sections/third", g => got = g);
        // The synchronous load hands back the prefab itself and creates no "third(Clone)" object.
        Assert.Same(prefab, got);
        Assert.Null(GameObject.Find("third(Clone)"));
        got = null;
        logic.StartCoroutine(logic.LoadSectionAsync("Sections/third", g => got = g));
        // The coroutine load must finish within 0.1 s. It also hands back the prefab, but leaves a
        // "third(Clone)" instance in the scene.
        Assert.True(Until(() => got != null, 0.1f));
        Assert.Same(prefab, got);
        Assert.Equal("third", GameObject.Find("third(Clone)").GetComponent<GameSection>().sectionName);
    }

    [Fact]
    public void WithoutAFirstSectionTheErrorIsLoggedAndNoSectionNameIsSaved()
    {
        if (Fresh()) return;
        Level(firstName: "start");
        PlayerPrefs.SetString("currSectionName", "old");
        Host.Frame();
        Assert.Contains("Error: First section not found! Must have a 'first' section", Logs);
        Assert.Contains(Logs, l => l.StartsWith("Exception: KeyNotFoundException"));
        // With no section named "first", the start logs both the error and a KeyNotFoundException
        // and sets no current section.
        Assert.Null(logic.currGameSection);
        PlayerDataMgr.Instance.PersistSectionData();
        // Persisting with no current section leaves the earlier saved name "old" in place.
        Assert.Equal("old", PlayerDataMgr.Instance.UnPersistSectionData());
    }

    static AudioSource[] Sound(out SoundMgr sound)
    {
        var go = Obj("sound");
        // At 1000 samples per second, Step's 500 samples last 0.5 s and Wind's 1000 last 1 s. The
        // SoundMgr fills in the audioSource read from each set.
        sound = Add<SoundMgr>(go, s => s.sfxs = new[] { ("Step", 500), ("Wind", 1000) }.Select(e => new AudioSet { name = e.Item1, clip = AudioClip.Create(e.Item1, e.Item2, 1, 1000, false) }).ToArray());
        On(go);
        return sound.sfxs.Select(e => e.audioSource).ToArray();
    }

    [Fact]
    public void SoundMgrPlaysAndStopsNamedEffects()
    {
        if (Fresh()) return;
        var a = Sound(out var sound);
        sound.PlaySfx("Step", 0.8f);
        Assert.True(a[0].isPlaying);
        Assert.Equal(0.8f, a[0].volume);
        // The test expects the 0.5 to delay the start and the 1 to fade in over a second. So Wind
        // is silent at first, quiet (0.01 to 0.1) just after 0.55 s, and at 0.6 after 2 s.
        sound.PlaySfx("Wind", 0.6f, true, 0.5f, 1f);
        Assert.False(a[1].isPlaying);
        Host.Run(0.55f);
        // Step's 0.5 s clip has ended by 0.55 s.
        Assert.False(a[0].isPlaying);
        Assert.True(a[1].isPlaying && a[1].loop);
        Assert.InRange(a[1].volume, 0.01f, 0.1f);
        Host.Run(1.5f);
        Assert.Equal(0.6f, a[1].volume, 3);
        Assert.True(a[1].isPlaying);
        sound.StopSfx("Wind", 0.5f);
        Host.Run(0.3f);
        // StopSfx with 0.5 keeps the sound playing at 0.3 s and stops it by 0.6 s.
        Assert.True(a[1].isPlaying);
        Host.Run(0.3f);
        Assert.False(a[1].isPlaying);
        sound.PlaySfx("Wind", 0.6f, true);
        sound.StopSfx("Wind", 0.5f);
        Host.Run(0.2f);
        // A new PlaySfx during a fade-out overrides the pending stop, so Wind plays on at full
        // volume.
        sound.PlaySfx("Wind", 0.6f, true);
        Host.Run(0.5f);
        Assert.True(a[1].isPlaying);
        Assert.Equal(0.6f, a[1].volume, 3);
    }

    [Fact]
    public void UnknownEffectsAreIgnoredAndTheEffectsVolumeScalesTheRest()
    {
        if (Fresh()) return;
        PlayerPrefs.SetInt("EffectsVolume", 50);
        var a = Sound(out var sound);
        sound.PlaySfx("Nope");
        sound.StopSfx("Nope");
        sound.PlaySfx("Step", 0.8f);
        Assert.Empty(Logs);
        // EffectsVolume 50 halves the requested 0.8 to 0.4. The unknown name "Nope" was neither
        // logged nor played.
        Assert.Equal(0.4f, a[0].volume, 3);
        Assert.True(a[0].isPlaying);
        Assert.False(a[1].isPlaying);
    }

    [Fact]
    public void LanternDriftsOnSinMoveAroundItsPlaceAndLoops()
    {
        if (Fresh()) return;
        Level();
        var l = Lantern(300, 200, 30, 10);
        Host.Frame();
        var start = P(l);
        Host.Run(1.5f);
        float t = Time.time;
        // bias 10 is the radius of the drift around (300, 200), with y ahead of x by 22.5°. For
        // example, at t = 0 the lantern is at (310, about 203.83).
        Assert.Equal(300 + 10 * Mathf.Cos(t), P(l).x, 2);
        Assert.Equal(200 + 10 * Mathf.Sin(t + 22.5f * Mathf.Deg2Rad), P(l).y, 2);
        // The total elapsed time is 2π s, one full period, so the lantern is back where it was
        // after the first frame.
        Host.Run(2 * Mathf.PI - 1.5f);
        Assert.True(Vector2.Distance(start, P(l)) < 0.05f);
    }

    [Fact]
    public void SectionResetPutsSinMoveBackWhereItWokeDroppingSetInitPos()
    {
        if (Fresh()) return;
        Level();
        var l = Lantern(300, 200, 30, 10);
        Host.Run(1);
        // SetInitPos moves the drift's centre, and one frame later the lantern is already above y
        // = 380.
        l.GetComponent<SinMove>().SetInitPos(new Vector2(500, 400));
        Host.Frame();
        Assert.True(P(l).y > 380);
        logic.Reset();
        // Reset puts the lantern back exactly where it was when it woke, not at the centre from
        // SetInitPos.
        Assert.Equal(new Vector3(300, 200), P(l));
        Host.Frame();
        Assert.True(Vector2.Distance(P(l), new Vector2(300, 200)) < 15);
        var blown = Lantern(0, 150, 30, 5);
        Wind(50, 150, 200, 100, 400);
        // The turner at (100, 0) circles the first section's origin. With direction -1 its y falls
        // from there, which the last check expects still to happen after Reset.
        var turner = Add<SinMove>(Obj("turner", 100, 0, null, first.gameObject), s => { s.autoRotate = true; s.rotateCenterTrans = first.transform; s.rotateSpeed = 1; s.direction = -1; });
        On(turner.gameObject);
        Host.Run(0.5f);
        logic.Reset();
        Host.Run(1);
        Assert.True(blown.GetComponent<SinMove>().enabled);
        // After Reset the blown lantern's SinMove is on again and it is back within 10 units of
        // its base, even though the wind box still covers it.
        Assert.True(Vector2.Distance(P(blown), new Vector2(0, 150)) < 10, "drifted to " + P(blown));
        var y = P(turner).y;
        Host.Frame();
        Assert.True(P(turner).y < y);
    }

    [Fact]
    public void ArrowPointsAtTheNextLanternAndKeepsItsPoseWhilePaused()
    {
        if (Fresh()) return;
        Level();
        var a = Lantern(100, 200);
        var b = Lantern(200, 300);
        a.next = b;
        // With bias 0 neither lantern drifts, so the arrow aims exactly.
        a.nextNotificationRadius = 10;
        var arrow = (a.nextNotificationSprite = Add<SpriteRenderer>(Child("arrow", a.gameObject))).transform;
        Host.Frame();
        // (114.142, 214.142) lies 20 units from a along the 45° line toward b at (200, 300).
        Assert.True(Vector2.Distance(arrow.position, new Vector2(114.142f, 214.142f)) < 0.01f);
        Assert.Equal(45, arrow.rotation.eulerAngles.z, 2);
        b.GetComponent<SinMove>().SetInitPos(new Vector2(100, 100));
        Host.Run(0.1f);
        // With b moved straight below a, the arrow sits 20 units below at (100, 180) and points at
        // 270°.
        Assert.True(Vector2.Distance(arrow.position, new Vector2(100, 180)) < 0.01f);
        Assert.Equal(270, arrow.rotation.eulerAngles.z, 2);
        logic.Pause(true);
        // While paused, moving b leaves the arrow's pose unchanged.
        b.GetComponent<SinMove>().SetInitPos(new Vector2(300, 200));
        Host.Run(0.1f);
        Assert.True(Vector2.Distance(arrow.position, new Vector2(100, 180)) < 0.01f);
    }

    [Fact]
    public void GlobalWindGustsThroughItsStatesAndDrawsItsOverlay()
    {
        if (Fresh()) return;
        var go = Obj("wind");
        Add<TimeMgr>(go);
        var g = Add<GlobalWindGenerator>(go, w => { w.debug = true; w.wavePerSecond = 60; w.windAccel = 100; w.power = 50; w.waveSpeed = 1; w.windDir = Vector2.right; w.alterWindDir = Vector2.up; });
        On(go);
        var states = new List<string>();
        float peak = 0;
        int lines = 0;
        // 15 × 60 frames are 15 s. Each frame reads the state from the debug label, whose
        // 17-character prefix "Label Win state: " is skipped, and records a state only when it
        // differs from the last one.
        for (int i = 0; i < 15 * 60; i++)
        {
            Host.Frame();
            var s = Host.Gui.First(e => e.StartsWith("Label Win state: ")).Substring(17);
            if (states.LastOrDefault() != s) states.Add(s);
            peak = Mathf.Max(peak, g.power);
            lines = Mathf.Max(lines, Host.Gui.Count(e => e.StartsWith("DrawTexture")));
        }
        Assert.Equal(new[] { "Accel", "Waving", "Fall", "Generating", "Accel" }, states.Take(5));
        // The power of 50 rises to at most 54 during the gusts, and at most three textures are
        // drawn in one frame.
        Assert.InRange(peak, 50, 54);
        Assert.Equal(3, lines);
    }

    [Fact]
    public void WindStreamEffectFeedsItsMaterialAndStopsWhilePaused()
    {
        if (Fresh()) return;
        var lg = Obj("logic");
        // This GameLogicMgr exists only so that Pause can be called. The stream reads no level.
        logic = Add<GameLogicMgr>(lg, l => l.debug = true);
        On(lg);
        var go = Obj("stream");
        var r = Add<MeshRenderer>(go);
        var w = Add<WindStreamEffect>(go, w => { w.sortingOrder = 3; w.vel = new Vector2(1, 2); w.strength = 4; w.tintColor = Color.red; w.factor1 = 5; w.factor2 = 6; w.extend = 7; w.gradient = 8; });
        On(go);
        Host.Run(1);
        var m = r.material;
        Assert.Equal(new Vector4(1, 2, 0, 0), m.GetVector("_Speed"));
        Assert.Equal(new[] { 4f, 5, 6, 7, 8 }, new[] { "_Strength", "_Distortion1", "_Distortion2", "_Extend", "_Gradient" }.Select(m.GetFloat));
        Assert.Equal(Color.red, m.GetColor("_TintColor"));
        Assert.InRange(m.GetFloat("_Seed"), 0, 50);
        Assert.Equal(3, r.sortingOrder);
        var time = m.GetVector("_MyTime");
        Assert.Equal(1, time.y, 3);
        // _MyTime holds the elapsed time t as (t/20, t, 2t, 3t); after 1 s that is about (0.05, 1,
        // 2, 3).
        Assert.Equal(new Vector4(time.y / 20, time.y, time.y * 2, time.y * 3), time);
        logic.Pause(true);
        w.sortingOrder = 9;
        Host.Run(1);
        // During the pause neither _MyTime nor the sorting order changes. The 9 is applied only
        // after resuming.
        Assert.Equal(time, m.GetVector("_MyTime"));
        Assert.Equal(3, r.sortingOrder);
        logic.Pause(false);
        Host.Run(0.5f);
        // The paused second is not counted, so 1 s plus 0.5 s reads 1.5.
        Assert.Equal(1.5f, m.GetVector("_MyTime").y, 3);
        Assert.Equal(9, r.sortingOrder);
    }

    [Fact]
    public void CameraFollowsThePlayerWithALeadWithinItsLimits()
    {
        if (Fresh()) return;
        Level();
        Stand();
        Host.Press(KeyCode.D);
        Host.Run(5);
        Assert.Equal(P(player).y + 100, P(cam).y, 1);
        // A lead of more than 30 is expected. At full speed, 0.3 s × 300 gives up to 90.
        Assert.True(P(cam).x > P(player).x + 30, P(cam).x + " " + P(player).x);
        cam.rightLimit = P(player).x + 960 + 100;
        cam.upLimit = 50;
        Host.Run(1);
        // The camera centre is expected to stop 960 short of rightLimit, while upLimit 50 caps the
        // centre's y directly.
        Assert.Equal(cam.rightLimit - 960, P(cam).x, 1);
        Assert.Equal(50, P(cam).y, 1);
    }

    [Fact]
    public void CameraCatchesUpFasterOnAChangeOfSpeed()
    {
        if (Fresh()) return;
        Level();
        cam.offset = new Vector2(50, 100);
        Stand();
        float Rate()
        {
            var c = P(cam).x;
            Host.Frame();
            // The target is the player's x plus 0.3 s of velocity plus the offset 50. Rate divides
            // the camera's step by 1/60 of the gap, so 1 means the step equals gap/60.
            return (P(cam).x - c) / ((P(player).x + player.Velocity.x * 0.3f + 50 - c) / 60);
        }
        Host.Run(0.5f);
        var before = Rate();
        Host.Press(KeyCode.D);
        Host.Frame();
        // On the frame the speed changes, the step is expected to be exactly 1.5 times gap/60.
        // Before that the rate stays between 0.5 and 1.2.
        Assert.Equal(1.5f, Rate(), 3);
        Assert.InRange(before, 0.5f, 1.2f);
    }

    [Fact]
    public void CameraLocksOnATargetZoomsShakesAndFadesItsMask()
    {
        if (Fresh()) return;
        Level();
        var target = On(Obj("target", 500, 400));
        Host.Frame();
        cam.SetTargetTrans(target.transform);
        Host.Frame();
        Assert.Equal(new Vector3(500, 400), P(cam));
        cam.SetTargetTrans(null);
        cam.EnableFollowPlayer(false);
        cam.ZoomTo(new Vector2(-200, 300), 3, 1);
        Host.Run(1.1f);
        Assert.Equal(new Vector3(-200, 300), P(cam));
        Assert.Equal(3, cam.mainCam.orthographicSize);
        var root = cam.transform.parent;
        // The shake moves the camera's parent, cameraRoot. Root is back at zero once the 0.5 s
        // shake is over.
        cam.ShakeCamera(0.5f, 10, 10);
        Host.Run(0.2f);
        Assert.NotEqual(Vector3.zero, root.position);
        Host.Run(0.4f);
        Assert.Equal(Vector3.zero, root.position);
        int done = 0;
        cam.mask.enabled = false;
        // The fade switches the mask on at alpha 0, reaches 0.8 in 0.5 s, and calls back once.
        cam.FadeInMask(0.5f, 0.8f, () => done++);
        Assert.True(cam.mask.enabled);
        Assert.Equal(0, cam.mask.color.a);
        Host.Run(0.6f);
        Assert.Equal((0.8f, 1), (cam.mask.color.a, done));
        cam.FadeOutMask(0.5f, 0, () => done++);
        Host.Run(0.3f);
        Assert.True(cam.mask.enabled);
        Host.Run(0.3f);
        // Fading out to 0 keeps the mask on mid-fade, then switches it off and calls back a second
        // time.
        Assert.Equal((0f, 2, false), (cam.mask.color.a, done, cam.mask.enabled));
    }
}
