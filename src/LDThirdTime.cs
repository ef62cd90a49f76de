using UnityEngine;

public class LDThirdTime : MonoBehaviour
{
	float startTime;
	float endTime;

	private void OnEnable(){
		startTime=Time.time;
	}
	private void OnDisable(){
		CalculateThirdTime();
	}

	public void CalculateThirdTime()
	{
		float curTime = Time.time;
		float timeThird = (curTime - startTime) / 3600f / 60f;
		LDGameState.ThirdTimeSum = LDGameState.ThirdTimeSum + timeThird;
	}
}
