/*
 * Sets the playback speed of the named walk clip once at start.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour {
    public Animation animation;
    public string walkAnimationName;
    public float animationSpeed = 1;
	
	void Start()
    {
        animation[walkAnimationName].speed = animationSpeed;
    }

}
