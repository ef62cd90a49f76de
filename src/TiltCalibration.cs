/*
 * Moves this object to show the current tilt, calibrated and scaled by the TouchControl's
 * settings. It reads the accelerometer, or on desktop and web platforms the custom cursor
 * position.
 */
using UnityEngine;

public class TiltCalibration : MonoBehaviour {
	public TouchControl control;
	
	
	Vector3 GetCurrentAcceleration()
	{
        Vector3 accel;
		if(Application.platform == RuntimePlatform.FlashPlayer || 
		   Application.platform == RuntimePlatform.LinuxPlayer || 
		   Application.platform == RuntimePlatform.NaCl ||
			Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXWebPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXEditor){
			Vector3 pos = UICustomCursor.current.Position;
			// For example, the cursor at the screen centre gives (0.5, 0.5).
			accel = new Vector3(pos.y/Screen.height,1-(pos.x/Screen.width));
		}else{
			accel=Input.acceleration;
		}
		return accel;
	}


	void FixedUpdate () {
		Vector3 acceleration=GetCurrentAcceleration()-control.tilt.calibrate;
		acceleration *= control.tilt.sensitivity;
		
		acceleration.z = 0;
		// Longer vectors are normalized, so the offset stays within 100 local units; for example,
		// (0.6, 0.8) becomes position (-80, 60).
		if (acceleration.sqrMagnitude > 1) acceleration.Normalize();
		
		Vector3 position = new Vector3(-acceleration.y*100,acceleration.x*100,transform.localPosition.z);
		transform.localPosition = position;
			
	}
}
