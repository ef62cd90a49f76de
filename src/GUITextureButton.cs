/*
 * Sends message to recipient on every frame the left button is held over this GUITexture.
 */
using UnityEngine;

public class GUITextureButton: MonoBehaviour
{
	public GameObject recipient;
	public string message;
	
	void Start ()
	{	
	
	}
	
	void Update ()
	{	
		if (Input.GetMouseButton(0))
		{
			if (guiTexture.HitTest(UICustomCursor.current.Position))
			{
				recipient.SendMessage(message);
			}
		}
	}
}
