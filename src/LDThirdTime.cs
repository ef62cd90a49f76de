/*
 * Adds the game time, in hours, that this component stays enabled to the shared
 * LDGameState.ThirdTimeSum. For example, 1800 seconds adds 0.5.
 */
using UnityEngine;

public class LDThirdTime : MonoBehaviour
{
	float startTime;
	float endTime;
	bool counting;

	private void OnEnable(){
		startTime=Time.time;
		counting = true;
	}
	private void OnDisable(){
		CalculateThirdTime();
		// The flush must run before counting is cleared, or the guard would drop the last span.
		counting = false;
	}

	/// <summary>
	/// Adds the hours since the last count, while enabled; an exit counts first and OnDisable then
	/// adds only what came after.
	/// </summary>
	public void CalculateThirdTime()
	{
		if (!counting) return;
		float curTime = Time.time;
		float timeThird = (curTime - startTime) / 3600f;
		LDGameState.ThirdTimeSum = LDGameState.ThirdTimeSum + timeThird;
		startTime = curTime;
	}
}
