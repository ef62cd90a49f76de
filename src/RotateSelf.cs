/*
 * Adds a colored frame sprite behind an item icon when the item's name contains one of four color
 * suffixes, and returns the new GameObject, or null if no suffix is present. Both methods add the
 * sprite as a sibling of the icon under the icon's parent. They copy the icon's atlas, layer and
 * rotation, and scale the frame to 1.4 times the icon. The first method also sets the shared
 * parent's scale to 0.8, while the second leaves the parent as it is.
 */
using System;
using UnityEngine;

public class RotateSelf : MonoBehaviour
{
	public static GameObject AddBeiJingTu(InvBaseItem baseItem, UISprite icon)
	{
		GameObject result = null;
		// A name with none of the suffixes creates nothing and returns null. The icon must have a
		// parent, because the new sprite is added there.
		if (baseItem.name.Contains("_White") || baseItem.name.Contains("_Blue") || baseItem.name.Contains("_Purple") || baseItem.name.Contains("_Orange"))
		{
			UISprite uisprite = NGUITools.AddChild<UISprite>(icon.transform.parent.gameObject);
			uisprite.atlas = icon.atlas;
			uisprite.spriteName = "pinzhi";
			uisprite.gameObject.layer = icon.gameObject.layer;
			uisprite.gameObject.transform.localRotation = icon.transform.localRotation;
			uisprite.gameObject.transform.localPosition = Vector3.zero;
			// Placing the frame one below the icon's depth makes NGUI draw it underneath the icon.
			uisprite.depth = icon.depth - 1;
			Vector3 localScale = icon.transform.localScale;
			// For example, an icon scale of (1,1,1) gives the frame (1.4,1.4,1); z is always set
			// to 1.
			uisprite.gameObject.transform.localScale = new Vector3(localScale.x * 1.4f, localScale.y * 1.4f, 1f);
			// This sets the scale absolutely, not cumulatively, and shrinks the icon and frame
			// together. Each call still adds another frame.
			icon.transform.parent.localScale = new Vector3(0.8f, 0.8f, 1f);
			result = uisprite.gameObject;
			if (result)
			{
				// If a name holds several suffixes, the earliest one in this chain wins, so
				// "Sword_Blue_Orange" gets BLUE.
				if (baseItem.name.Contains("_White"))
				{
					uisprite.color = UIItemSlot.WHITE;
				}
				else if (baseItem.name.Contains("_Blue"))
				{
					uisprite.color = UIItemSlot.BLUE;
				}
				else if (baseItem.name.Contains("_Purple"))
				{
					uisprite.color = UIItemSlot.PURPLE;
				}
				else if (baseItem.name.Contains("_Orange"))
				{
					uisprite.color = UIItemSlot.ORANGE;
				}
			}
		}
		return result;
	}

    public static GameObject AddBeiJingTu(InvBaseItem baseItem, UISprite icon, float f)
    {
        GameObject result = null;
        if (baseItem.name.Contains("_White") || baseItem.name.Contains("_Blue") || baseItem.name.Contains("_Purple") || baseItem.name.Contains("_Orange"))
        {
            UISprite uisprite = NGUITools.AddChild<UISprite>(icon.transform.parent.gameObject);
            uisprite.atlas = icon.atlas;
            uisprite.spriteName = "pinzhi";
            uisprite.gameObject.layer = icon.gameObject.layer;
            uisprite.gameObject.transform.localRotation = icon.transform.localRotation;
            uisprite.gameObject.transform.localPosition = Vector3.zero;
            uisprite.depth = icon.depth - 1;
            Vector3 localScale = icon.transform.localScale;
            // This matches the first method, except that the parent's scale is not changed
            // afterwards.
            uisprite.gameObject.transform.localScale = new Vector3(localScale.x * 1.4f, localScale.y * 1.4f, 1f);
            result = uisprite.gameObject;
            if (result)
            {
                if (baseItem.name.Contains("_White"))
                {
                    uisprite.color = UIItemSlot.WHITE;
                }
                else if (baseItem.name.Contains("_Blue"))
                {
                    uisprite.color = UIItemSlot.BLUE;
                }
                else if (baseItem.name.Contains("_Purple"))
                {
                    uisprite.color = UIItemSlot.PURPLE;
                }
                else if (baseItem.name.Contains("_Orange"))
                {
                    uisprite.color = UIItemSlot.ORANGE;
                }
            }
        }
        return result;
    }

}
