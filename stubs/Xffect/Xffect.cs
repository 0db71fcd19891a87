// Stand-in for the Xffect particle-effect plug-in (namespace Xft): plain records, nothing is drawn.
using UnityEngine;

namespace Xft
{
    /// <summary>A pool of effects; the effects it holds are its children.</summary>
    public class XffectCache : MonoBehaviour
    {
    }

    public class XffectComponent : MonoBehaviour
    {
        /// <summary>The last scale set, and for which effect.</summary>
        public Vector3 scale = Vector3.one;
        public string scaledEffect;
        /// <summary>Fade time of the last StopSmoothly, negative while not stopping.</summary>
        public float stopFadeTime = -1;

        public void SetScale(Vector3 scale, string eflName)
        {
            this.scale = scale;
            scaledEffect = eflName;
        }

        public void StopSmoothly(float fadeTime) => stopFadeTime = fadeTime;
    }
}
