/*
 * Main creates each object inactive, adds and sets its components, and only then switches it on,
 * so Awake and OnEnable see the set fields. It then steps 301 frames at 60 per second through
 * Host.Frame. It applies the scheduled keys before each frame, prints every half second, and sends
 * AnimeEnd_land after each frame.
 */
using System;
using mPa;
using UnityEngine;

/// <summary>
/// The host's part for one small lantern level: builds the scene in code as the editor would, plays a few seconds
/// of keys (run right, jump, land, stop) and prints each half second the player's state and position and the
/// camera's position. It also does what the player's animator controller would: it fires the land animation's
/// end.
/// </summary>
public static class Program
{
    /// <summary>
    /// Objects start inactive so that components added later do not wake until SetActive(true). The
    /// position is set after parenting and is in world space, so a child placed at (x, 60) sits
    /// there whatever its parent's position.
    /// </summary>
    private static GameObject Obj(string name, float x = 0, float y = 0, string tag = null, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The child is switched on here but wakes only when the player is activated. Being placed at
    /// world (0, 0) under the player at (0, 60), it sits at local (0, -60).
    /// </summary>
    private static Animator ChildAnimator(string name, Transform parent)
    {
        var go = Obj(name, 0, 0, null, parent);
        var animator = go.AddComponent<Animator>();
        go.SetActive(true);
        return animator;
    }

    public static void Main()
    {
        // The game's managers.
        var logicGo = Obj("GameLogicMgr");
        logicGo.AddComponent<TimeMgr>();
        logicGo.AddComponent<InputMgr>();
        logicGo.AddComponent<PlayerDataMgr>();
        var sound = logicGo.AddComponent<SoundMgr>();
        // Each clip is mono at 1000 Hz, so 200 samples last 0.2 s and 300 samples last 0.3 s.
        sound.sfxs = new[]
        {
            new AudioSet { name = "FootStep", clip = AudioClip.Create("FootStep", 200, 1, 1000, false) },
            new AudioSet { name = "PawnJump", clip = AudioClip.Create("PawnJump", 300, 1, 1000, false) },
            new AudioSet { name = "PawnDown", clip = AudioClip.Create("PawnDown", 300, 1, 1000, false) }
        };
        var logic = logicGo.AddComponent<GameLogicMgr>();

        // Two sections; the first holds the ground and two lanterns, the first lantern pointing at the second.
        GameSection Section(string sectionName, float x)
        {
            var go = Obj(sectionName, x, 0, null, logicGo.transform);
            var section = go.AddComponent<GameSection>();
            section.sectionName = sectionName;
            // The respawn point is 60 above the section's origin, in world space. The section
            // object itself stays off until it is activated, and Main never activates the second
            // one.
            var respawn = Obj("respawn", x, 60, null, go.transform);
            respawn.SetActive(true);
            section.respawnPoint = respawn.transform;
            return section;
        }
        var first = Section("first", 0);
        var second = Section("second", 5000);
        first.nextSection = second;
        var ground = Obj("ground", 0, -10, "Land", first.transform);
        // The box is 4000 by 20, centred at y -10, so its top is y 0 and it spans x -2000 to 2000.
        // The player starts at y 60 with its feet at y 40.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(4000, 20);
        ground.SetActive(true);
        Lantern MakeLantern(string name, float x, float y)
        {
            var go = Obj(name, x, y, "Lantern", first.transform);
            go.AddComponent<Animator>();
            go.AddComponent<Integrator>();
            go.AddComponent<SinMove>().bias = 5;
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            go.AddComponent<Rigidbody2D>();
            var lantern = go.AddComponent<Lantern>();
            lantern.maxSpeedInWind = 300;
            return lantern;
        }
        var lantern1 = MakeLantern("lantern1", 600, 250);
        var lantern2 = MakeLantern("lantern2", 800, 350);
        lantern1.next = lantern2;
        // The lanterns wake only once their section is switched on below, since an inactive parent
        // keeps them inactive in the hierarchy.
        lantern1.gameObject.SetActive(true);
        lantern2.gameObject.SetActive(true);
        first.gameObject.SetActive(true);

        // The player, with its animator and controller, and its land and wall checkers.
        var playerGo = Obj("player", 0, 60, "Player");
        var animator = playerGo.AddComponent<Animator>();
        animator.runtimeAnimatorController = Host.Controller(new[] { Host.Clip("atk1", 0.4f) }, ("Fly", "Fly"));
        playerGo.AddComponent<SkeletonAnimator>();
        playerGo.AddComponent<BoxCollider2D>().size = new Vector2(20, 40);
        playerGo.AddComponent<CircleCollider2D>().radius = 20;
        playerGo.AddComponent<Rigidbody2D>();
        // The land box is 16 by 4 and sits 20 below the centre, so it straddles the bottom of the
        // 40-high body from -22 to -18. The wall box is 24 wide, reaching 2 past each side of the
        // 20-wide body.
        foreach (var (name, offset, size) in new[] { ("land", new Vector2(0, -20), new Vector2(16, 4)), ("wall", Vector2.zero, new Vector2(24, 30)) })
        {
            var checker = Obj(name, 0, 60, null, playerGo.transform);
            var box = checker.AddComponent<BoxCollider2D>();
            box.offset = offset;
            box.size = size;
            checker.AddComponent<PlayerCollisionChecker>();
            checker.SetActive(true);
        }
        var player = playerGo.AddComponent<PlayerControllerDemo>();
        player.inputMethod = PlayerControllerDemo.InputMethod.newMethod;
        player.gravity = new Vector2(0, -1000);
        // By plain arithmetic, 1600 reaches the top speed of 300 in about 0.19 s, and 2000 brings
        // that speed back to 0 in 0.15 s.
        player.stand2RunAccel = new Vector2(1600, 0);
        player.Run2StandAccel = new Vector2(-2000, 0);
        player.maxRunSpeed = 300;
        player.maxYVel = 1000;
        player.minYVel = -1000;
        player.initJumpSpeed = new Vector2(0, 500);
        player.jumpDampingFactor = 1;
        player.deathAnimator = ChildAnimator("death", playerGo.transform);
        player.smokeAnimator = ChildAnimator("smoke", playerGo.transform);
        player.smokeTurnAnimator = ChildAnimator("smokeTurn", playerGo.transform);
        player.atkAnimator = ChildAnimator("atkFire", playerGo.transform);
        player.smokeTargetTrans = playerGo.transform;
        player.smokeTurnTargetTrans = playerGo.transform;
        // controlPoint is a root object at the origin and is never activated.
        player.controlPointTrans = Obj("controlPoint").transform;
        player.death2GhostClip = Host.Clip("death2Ghost", 1f);

        // The camera, under a parent that its shake moves.
        var cameraRoot = Obj("cameraRoot");
        var cameraGo = Obj("camera", 0, 0, "MainCamera", cameraRoot.transform);
        var cameraController = cameraGo.AddComponent<SHICameraController>();
        cameraController.mainCam = cameraGo.AddComponent<Camera>();
        cameraController.mask = cameraController.overlayMask = cameraGo.AddComponent<SpriteRenderer>();
        cameraController.offset = new Vector2(0, 100);
        cameraController.xOffsetSeconds = 0.3f;
        // The camera's x limits of ±3000 reach past the ground's ±2000.
        cameraController.leftLimit = -3000;
        cameraController.rightLimit = 3000;
        cameraController.downLimit = -1000;
        cameraController.upLimit = 1000;
        cameraRoot.SetActive(true);
        cameraGo.SetActive(true);

        // GameLogicMgr is given the player and camera objects before its own object is activated.
        // The managers wake next, and the player wakes last.
        logic.playerControllerGo = playerGo;
        logic.cameraControllerGo = cameraGo;
        logicGo.SetActive(true);
        playerGo.SetActive(true);

        // Keys over five seconds: land, run right, jump, land, stop.
        var keys = new (float at, KeyCode key, bool down)[]
        {
            (1f, KeyCode.D, true), (2.5f, KeyCode.J, true), (2.6f, KeyCode.J, false), (4f, KeyCode.D, false)
        };
        // A value of -1 means the player is not in land. Otherwise it holds the Time.time at which
        // land was first seen.
        float landedAt = -1f;
        // Frames 0 to 300 inclusive cover 0 to 5.0 s.
        for (int frame = 0; frame <= 5 * 60; frame++)
        {
            float time = frame / 60f;
            foreach (var (at, key, down) in keys)
            {
                // frame/60 is not exact for times such as 2.6 (frame 156), so a tolerance of 0.001
                // is used. Neighbouring frames are about 0.017 apart, so each key fires in exactly
                // one frame.
                if (Mathf.Abs(at - time) < 0.001f)
                {
                    if (down) Host.Press(key);
                    else Host.Release(key);
                    Console.WriteLine($"{time,4:0.0}s  {(down ? "press" : "release")} {key}");
                }
            }
            // A line is printed every 30 frames (0.5 s), 11 lines in all. Each is printed after
            // that time's key changes but before Host.Frame runs the frame.
            if (frame % 30 == 0)
            {
                Console.WriteLine($"{time,4:0.0}s  player {player.currState,-10} at {playerGo.transform.position}  camera at {cameraGo.transform.position}");
            }
            Host.Frame();

            // The land animation ends a fifth of a second after the player lands.
            if (player.currState != PlayerControllerDemo.ActionState.land) landedAt = -1f;
            else if (landedAt < 0f) landedAt = Time.time;
            else if (Time.time - landedAt >= 0.2f) playerGo.SendMessage("AnimeEnd_land");
        }
        Host.EndScene();
    }
}
