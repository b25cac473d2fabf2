// Stand-in for MoreMountains.NiceVibrations (the device's haptics): there is no device, so a haptic does nothing.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { LightImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) { }
    }
}
