using UnityEngine;

/// <summary>
/// Attachment point for equipment. NIce abstraction of item attachments from the script that uses it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot = InvBaseItem.Slot.None;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified prefab to the attachment point.
	/// Returns an instance of the attached prefab GameObject.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Attaching the same prefab again returns the existing instance. A different prefab
		// replaces it, and null only removes the current child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
				Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform c = mChild.transform;
				// Parented with its local pose reset, so the instance sits exactly on the
				// attachment point whatever the prefab's own transform is.
				c.parent = t;
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
