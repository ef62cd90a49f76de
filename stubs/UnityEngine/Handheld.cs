// Stand-in for Unity's Handheld: a vibration does nothing on a machine that is not a phone.
namespace UnityEngine
{
    public static partial class Handheld
    {
        /// <summary>This machine has no vibrator, so the request is only logged.</summary>
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }
}
