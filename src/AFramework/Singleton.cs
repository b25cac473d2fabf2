namespace AFramework
{
    /// <summary>
    /// Plain class singleton, created on first use.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        static T sInstance;

        public static T instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new T();
                }
                return sInstance;
            }
        }
    }
}
