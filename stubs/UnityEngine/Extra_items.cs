// Stand-in for Unity's Input, continued: the members the items area (controller and Xbox pad
// code) calls.
namespace UnityEngine
{
    public static partial class Input
    {
        /// <summary>No game controller is attached to this machine.</summary>
        public static string[] GetJoystickNames()
        {
            return new string[0];
        }

        /// <summary>A press fed by the start is a tap: it goes down and comes up within its frame.</summary>
        public static bool GetButtonUp(string name)
        {
            return down.Contains(name.ToLowerInvariant());
        }
    }
}
