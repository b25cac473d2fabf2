using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// Component singleton whose instance is the object that last ran Awake; null until then.
    /// </summary>
    public class ManualSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T instance { get; private set; }

        protected virtual void Awake()
        {
            instance = this as T;
        }
    }
}
