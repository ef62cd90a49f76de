using UnityEngine;

/// <summary>
/// On the "Tools" object, which is UICamera's fallthrough: an item dropped outside every slot is
/// thrown into the world in front of the player.
/// </summary>
public class EventFallthrough : MonoBehaviour
{
	public void OnDrop(InvGameItem item)
	{
		if (item == null || item.count <= 0)
			return;
		GameObject inventory = GameObject.FindWithTag("Inventory");
		InventoryCollector collector = inventory.GetComponent<InventoryCollector>();
		Vector3 position = inventory.transform.parent != null ? inventory.transform.parent.position : inventory.transform.position;
		collector.DropLoot(position, item, false);
	}

	/// <summary>
	/// The slot the dragged stack came from reports that it landed nowhere; the stack is thrown and
	/// the drag ends.
	/// </summary>
	public void OnDrop(GameObject go)
	{
		InvGameItem item = UIItemSlot.draggedItem;
		UIItemSlot slot = go != null ? go.GetComponent<UIItemSlot>() : null;
		// Only a slot can end the drag, so without one the stack stays on the cursor.
		if (item == null || slot == null)
			return;
		OnDrop(item);
		slot.DropOnDesktop();
	}
}
