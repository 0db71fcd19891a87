// Stand-in only, the host's part: what Unity, the editor and a scene would do (run frames, press keys, put assets,
// end the scene, make clips and controllers), for the example and the tests. Game code never calls it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame() => Runtime.Frame();

        /// <summary>Runs frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            for (double done = 0; done < seconds - 1e-6; done += Time.Frame)
            {
                Runtime.Frame();
            }
        }

        /// <summary>The key goes down: GetKeyDown is true during the next frame, GetKey until Release.</summary>
        public static void Press(KeyCode key) => Input.pending.Add((key, true));

        /// <summary>The key goes up: GetKeyUp is true during the next frame.</summary>
        public static void Release(KeyCode key) => Input.pending.Add((key, false));

        /// <summary>Makes Resources.Load(path) return the asset; a GameObject becomes a prefab, out of the scene.</summary>
        public static void PutResource(string path, Object asset)
        {
            if (asset is GameObject g)
            {
                Prefab(g);
            }
            Resources.assets[path] = asset;
        }

        /// <summary>Takes an object (best built inactive) out of the scene as an active prefab asset, for Instantiate.</summary>
        private static GameObject Prefab(GameObject go)
        {
            foreach (var g in go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
            {
                Runtime.objects.Remove(g);
            }
            go.asset = true;
            go.self = true;
            return go;
        }

        /// <summary>OnApplicationQuit to all, then every object destroyed (DontDestroyOnLoad ones too); time, keys, resources, GUI reset and Random reseeded.</summary>
        public static void EndScene()
        {
            Runtime.EndScene();
            SceneManagement.SceneManager.active = "";
        }

        public static AnimationClip Clip(string name, float length) => new AnimationClip { name = name, length = length };

        /// <summary>A controller with these clips; each (state, tag) gives a state its tag for AnimatorStateInfo.IsTag.</summary>
        public static RuntimeAnimatorController Controller(AnimationClip[] clips, params (string state, string tag)[] stateTags)
        {
            var c = new RuntimeAnimatorController { animationClips = clips ?? new AnimationClip[0] };
            foreach (var (state, tag) in stateTags)
            {
                c.tags[state] = tag;
            }
            return c;
        }

        /// <summary>What OnGUI drew in the last frame, one entry per call ("Label text", "BeginGroup ...", "DrawTexture ...").</summary>
        public static IReadOnlyList<string> Gui => GUI.entries;
    }
}
