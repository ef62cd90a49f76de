/*
 * Show plays each position tween in reverse; Hide plays each forward.
 */
using UnityEngine;
public class HUDController: MonoBehaviour
{	
	public TweenPosition[] tweens;
	
	public void Show()
	{
		foreach(TweenPosition tween in tweens){
			tween.Play(false);
		}
	}
	
	public void Hide()
	{
		foreach(TweenPosition tween in tweens){
			tween.Play(true);
		}
	}
}
