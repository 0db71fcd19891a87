using UnityEngine;

namespace CIS
{
    /// <summary>
    /// Base of the scene's one-of-a-kind managers. instance is the scene's T, found on first use and
    /// kept; it is looked up again once the kept one is destroyed, and is null when the scene has none.
    /// </summary>
    public class SingletonMonoBehaviourClass<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }
    }
}
