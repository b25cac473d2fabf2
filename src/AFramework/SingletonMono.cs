using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// Component singleton: the active one in the scene, else a new object that holds it.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T sInstance;

        public static T instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = FindObjectOfType<T>();
                    if (sInstance == null)
                    {
                        sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return sInstance;
            }
        }
    }
}
