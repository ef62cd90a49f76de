/*
 * Counts a label from the last shown diamond total toward DiamondManager.value whenever the total
 * changes, spinning a tween and showing particles meanwhile. The counter state is static, so every
 * instance continues from the same shown number.
 */
using UnityEngine;
using System.Collections;
using System;

public class DisplayCurrency : MonoBehaviour {
		
	/// <summary>
	/// Minimum counting rate in diamonds per second; the target rate spreads the change over
	/// incDuration seconds.
	/// </summary>
	const float minIncSpeed = 30f;
	const float incDuration = 3f;
	
	public string text;
	public UILabel label;
	public TweenRotation tween;
	public GameObject particles;
	
	static int prevPoints = 0;
	
	static float incrementSpeed;
	
	static DateTime startTime = DateTime.Now;
	static DateTime lastTime = DateTime.Now;
	
	void OnEnable() {		
		DiamondManager.OnChange += OnCurrencyChange;
		label = label ?? GetComponent<UILabel>();		
		
		
		// Shows the last counted value first so the count resumes from it rather than jumping.
		SetLabel(prevPoints);
		StartCoroutine(GradualChangeCurrency());
	}
	
	void OnDisable() {
		DiamondManager.OnChange -= OnCurrencyChange;
	}
	
	void OnCurrencyChange(int points) {	
		SetLabel(prevPoints);
		startTime = DateTime.Now;
		lastTime = DateTime.Now;
		StartCoroutine(GradualChangeCurrency());
	}
	
	/// <summary>
	/// From 0 to 600 the rate is 200 per second, about 20 per 0.1 s step; from 0 to 60 the rate of
	/// 20 is raised to 30. Each step adds the rate times the real elapsed time, dropping the
	/// fraction, and is clamped so it never passes the target.
	/// </summary>
	IEnumerator GradualChangeCurrency() {
		
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(AnimateDiamond());
		incrementSpeed = (float) (DiamondManager.value - prevPoints) / incDuration;		
		
		if (incrementSpeed > 0) {
			if (incrementSpeed < minIncSpeed) incrementSpeed = minIncSpeed;
			
			while (prevPoints < DiamondManager.value) {
				TimeSpan diff = DateTime.Now - lastTime;
				lastTime = DateTime.Now;
				
				prevPoints+=(int)(incrementSpeed * (float)diff.TotalSeconds);
				                  
				if (prevPoints > DiamondManager.value) prevPoints = DiamondManager.value;
				SetLabel (prevPoints);
				
				yield return new WaitForSeconds(0.1f);	
			}
		}
		else {
			// Falling totals follow the same rule with the sign flipped, so -10 per second becomes
			// -30.
			if (incrementSpeed > -minIncSpeed) incrementSpeed = -minIncSpeed;
			
			while (prevPoints > DiamondManager.value) {
				TimeSpan diff = DateTime.Now - lastTime;	
				lastTime = DateTime.Now;
				
				prevPoints += (int)(incrementSpeed * (float)diff.TotalSeconds);
				                  
				if (prevPoints < DiamondManager.value) prevPoints = DiamondManager.value;
				SetLabel (prevPoints);									
				
				yield return new WaitForSeconds(0.1f);	
			}
		}
				
		SetLabel(prevPoints);
		
	}
	IEnumerator AnimateDiamond() {

		if (tween != null) {
			tween.enabled = true;
		}
		
		if (particles != null) {
			particles.SetActive(true);
		}
		
		// Stops the effects once incDuration seconds have passed since the last change, however
		// long the counting takes.
		DateTime finalTime = startTime.AddSeconds(incDuration);
		yield return new WaitForSeconds((float)(finalTime - DateTime.Now).TotalSeconds);
		
		if (tween != null) {
			tween.enabled = false;
			tween.transform.localRotation = Quaternion.identity;
		}
		
		if (particles != null) {				
			particles.SetActive(false);
		}
		
	}
	
	void SetLabel(int points) {		
		label.text = string.IsNullOrEmpty(text) ? points.ToString() : T.UI(text, points);		
	}
}
