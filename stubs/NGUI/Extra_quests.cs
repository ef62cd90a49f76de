// Stand-in for NGUI members the quests area needs (UIJoystick): where the last touch landed, in screen pixels.
using UnityEngine;

public static partial class UICamera
{
    public static Vector2 lastTouchPosition;
}
