using AFramework.UI;

namespace AFramework
{
    /// <summary>
    /// UI singleton, found in the scene like SingletonMono.
    /// </summary>
    public class SingletonUI<T> : UIBehaviour where T : UIBehaviour
    {
        public static T instance
        {
            get { return SingletonMono<T>.instance; }
        }
    }
}
