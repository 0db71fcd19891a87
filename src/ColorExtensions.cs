using UnityEngine;

namespace ExtensionMethods
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour with that alpha.
        /// </summary>
        public static Color SetAlpha(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
