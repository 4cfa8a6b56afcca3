// Stand-in for Nice Vibrations (the haptics library): there is no vibration motor here, so the calls do nothing.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection }

    public static class MMVibrationManager
    {
        public static void iOSInitializeHaptics()
        {
        }

        public static void Haptic(HapticTypes type)
        {
        }
    }
}
