/*
 * Floating text that starts moving once it gets its text. It rises from its start point at a
 * constant speed and faces the camera, pausing while the game is paused.
 */
using UnityEngine;


public class HealthLable : MonoBehaviour
{
	public float upSpeed;
	public UnityEngine.UI.Text lable;

	private Transform cameraTransform;
	private Transform tr;
	private Vector3 trUp;
	public bool isPlay = false;
	public bool rotate = true;

	/// <summary>
	/// The camera is cached only when a Player-tagged object exists at Awake; without one the label
	/// never turns.
	/// </summary>
	void Awake()
	{
		GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
		if (playerObject != null)
		{
			cameraTransform = Camera.main.transform;
		}
		tr = gameObject.transform;
	}

	void Update()
	{
		if (isPlay)
		{
			if (Inventory.isPaused)
			{
				return;
			}
			if (rotate && cameraTransform != null)
			{
				tr.forward = cameraTransform.forward;
			}
			trUp.y += Time.deltaTime * upSpeed;
			// Sets the world position, so the label stays at its start point even if its parent
			// moves.
			tr.position = trUp;
		}
	}

	void SetLable (string text)
	{
		if (lable != null)
		{
			lable.text = text;
		}

		InitPos();
	}

	void SetColor (Color color)
	{
		if (lable != null)
		{			
			lable.color = color;
		}
	}

	void InitPos()
	{
		trUp = tr.position;
		isPlay = true;
	}

	void Destroy ()
	{
		Destroy(gameObject);
	}
}
