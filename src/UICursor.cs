/*
 * Shows the dragged stack under the pointer: static Set and Clear reach the one live instance, Set
 * swapping in the stack's icon, text, colour and quality frame, Clear restoring the sprite
 * captured in Awake. Update follows UICustomCursor's position, or the mouse when there is none.
 */
using UnityEngine;

/// <summary>
/// The dragged stack under the pointer: its icon, tint, quality frame and name. Clear puts the
/// cursor's own sprite back.
/// </summary>
public class UICursor : MonoBehaviour
{
	static UICursor mInstance;

	public UISprite sprite;
	public UILabel label;

	/// <summary>
	/// The sprite's own look from Awake, which Clear puts back.
	/// </summary>
	UIAtlas mAtlas;
	string mSpriteName;
	Color mColor = Color.white;
	GameObject pinzhi;

	void Awake()
	{
		mInstance = this;
		if (sprite != null)
		{
			mAtlas = sprite.atlas;
			mSpriteName = sprite.spriteName;
			mColor = sprite.color;
		}
	}

	void OnDestroy()
	{
		// A newer cursor that already registered is not unset when an older one is destroyed.
		if (mInstance == this)
			mInstance = null;
	}

	void Update()
	{
		Vector3 position = UICustomCursor.current != null ? UICustomCursor.current.Position : Input.mousePosition;
		// The UI root is centred on the screen.
		transform.localPosition = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, transform.localPosition.z);
	}

	public static void Set(UIAtlas atlas, string spriteName, string text, Color color, InvBaseItem item)
	{
		if (mInstance == null)
			return;
		mInstance.Show(atlas, spriteName, text, color);
		if (item != null && mInstance.sprite != null)
			mInstance.pinzhi = RotateSelf.AddBeiJingTu(item, mInstance.sprite, 1f);
	}

	public static void Clear()
	{
		if (mInstance != null)
			mInstance.Show(mInstance.mAtlas, mInstance.mSpriteName, string.Empty, mInstance.mColor);
	}

	void Show(UIAtlas atlas, string spriteName, string text, Color color)
	{
		// Each Show drops the previous quality frame; Set adds a fresh one after this call.
		if (pinzhi != null)
		{
			Destroy(pinzhi);
			pinzhi = null;
		}
		if (sprite != null)
		{
			sprite.atlas = atlas;
			sprite.spriteName = spriteName;
			sprite.color = color;
		}
		if (label != null)
			label.text = text;
	}
}
