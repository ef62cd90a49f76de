using UnityEngine;

/// <summary>
/// The pointer over the UI, in screen pixels: the mouse, or with a game controller a cursor the
/// stick moves. While Locked the pointer belongs to the game view and stays in the middle.
/// </summary>
public class UICustomCursor : MonoBehaviour
{
	public static UICustomCursor current;

	public UISprite sprite;

	/// <summary>
	/// Pixels a second at full stick.
	/// </summary>
	public float speed = 800f;

	Vector3 mPosition;
	bool mVisible = true;
	bool mLocked;

	public Vector3 Position
	{
		get { return mPosition; }
	}

	public bool Visible
	{
		get { return mVisible; }
		set
		{
			mVisible = value;
			Refresh();
		}
	}

	/// <summary>
	/// Unlocking gives the pointer back to the UI, so it shows again.
	/// </summary>
	public bool Locked
	{
		get { return mLocked; }
		set
		{
			mLocked = value;
			if (!value)
				mVisible = true;
			Refresh();
		}
	}

	void Awake()
	{
		current = this;
		mPosition = Centre();
	}

	void OnDestroy()
	{
		if (current == this)
			current = null;
	}

	static Vector3 Centre()
	{
		return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
	}

	void Refresh()
	{
		if (sprite != null)
			sprite.enabled = mVisible && !mLocked;
	}

	void Update()
	{
		if (mLocked)
		{
			mPosition = Centre();
		}
		else if (ControllerCheck.hasController)
		{
			mPosition.x = Mathf.Clamp(mPosition.x + Input.GetAxis("Cursor X") * speed * Time.unscaledDeltaTime, 0f, Screen.width);
			mPosition.y = Mathf.Clamp(mPosition.y + Input.GetAxis("Cursor Y") * speed * Time.unscaledDeltaTime, 0f, Screen.height);
		}
		else
		{
			mPosition = Input.mousePosition;
		}
		// The UI root is centred on the screen.
		Vector3 centre = Centre();
		transform.localPosition = new Vector3(mPosition.x - centre.x, mPosition.y - centre.y, transform.localPosition.z);
	}

	/// <summary>
	/// Puts the cursor on a UI object, as when a controller selects it.
	/// </summary>
	public static void SetPosition(GameObject go)
	{
		if (current == null || go == null)
			return;
		Transform parent = current.transform.parent;
		Vector3 local = parent != null ? parent.InverseTransformPoint(go.transform.position) : go.transform.position;
		Vector3 centre = Centre();
		current.mPosition = new Vector3(local.x + centre.x, local.y + centre.y, 0f);
	}

	/// <summary>
	/// Whether the UI object under the pointer lies within the panel.
	/// </summary>
	public static bool IsOver(UIPanel panel)
	{
		GameObject over = UICamera.hoveredObject;
		if (panel == null || over == null)
			return false;
		for (Transform t = over.transform; t != null; t = t.parent)
			if (t.GetComponent<UIPanel>() == panel)
				return true;
		return false;
	}
}
