// Stand-in for the parts of Unity's RenderSettings and Handheld that the world and player classes
// use: the scene's fog settings are kept as given, and a vibration does nothing on a machine that
// is not a phone.
namespace UnityEngine
{
    public static partial class RenderSettings
    {
        public static float fogDensity = 0.01f;
        public static Color fogColor = Color.gray;
    }

    public static partial class Handheld
    {
        /// <summary>This machine has no vibrator, so the request is only logged.</summary>
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }
}
