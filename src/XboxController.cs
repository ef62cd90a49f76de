using UnityEngine;

/// <summary>
/// An Xbox pad read through the input manager's "Xbox ..." buttons and axes. The d-pad and the
/// left trigger are axes, so their releases are found by comparing each frame with the last.
/// </summary>
public static class XboxController
{
	public enum Button
	{
		A,
		B,
		X,
		Y,
		Start,
		Back,
		LeftBumper,
		RightBumper,
		LeftTrigger,
	}

	static readonly string[] buttonNames = { "Xbox A", "Xbox B", "Xbox X", "Xbox Y", "Xbox Start", "Xbox Back", "Xbox LB", "Xbox RB" };

	static int polledFrame = -1;
	static float lastX, lastY, lastTrigger;
	static bool upUp, downUp, leftUp, rightUp, triggerUp;

	public static bool GetButtonUp(Button button)
	{
		if (button == Button.LeftTrigger)
		{
			Poll();
			return triggerUp;
		}
		return Input.GetButtonUp(buttonNames[(int)button]);
	}

	public static bool DPadUpUp { get { Poll(); return upUp; } }

	public static bool DPadDownUp { get { Poll(); return downUp; } }

	public static bool DPadLeftUp { get { Poll(); return leftUp; } }

	public static bool DPadRightUp { get { Poll(); return rightUp; } }

	static void Poll()
	{
		if (polledFrame == Time.frameCount)
			return;
		polledFrame = Time.frameCount;
		float x = Input.GetAxis("Xbox DPad X");
		float y = Input.GetAxis("Xbox DPad Y");
		float trigger = Input.GetAxis("Xbox LT");
		upUp = lastY > 0.5f && y <= 0.5f;
		downUp = lastY < -0.5f && y >= -0.5f;
		rightUp = lastX > 0.5f && x <= 0.5f;
		leftUp = lastX < -0.5f && x >= -0.5f;
		triggerUp = lastTrigger > 0.5f && trigger <= 0.5f;
		lastX = x;
		lastY = y;
		lastTrigger = trigger;
	}
}
