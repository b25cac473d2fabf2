using UnityEngine;

namespace AFramework.Analytics
{
    /// <summary>
    /// Sends game events to the analytics service, which is outside the game: here the event is logged.
    /// </summary>
    public class TrackingManager : SingletonMono<TrackingManager>
    {
        public void TrackEvent(string eventName, int value)
        {
            Debug.Log(string.Format("Track: {0} = {1}", eventName, value));
        }
    }
}
