/*
 * On Awake, builds an inventory item from the inspector's name and count and passes it, with its
 * colour, to RecipeItemClick on the same object, which must be present.
 */
using UnityEngine;
/// <summary>
/// 显示物品
/// </summary>
public class LDDisplayItem : MonoBehaviour
{
    public string ItemName;
    public int ItemCount = 1;

    void Awake()
    {
        InitData();
    }

    /*
     * 显示物品
     */
    public void InitData()
    {
        InvDatabase.GameItem gameItem = new InvDatabase.GameItem();
        gameItem.name = ItemName;
        gameItem.count = ItemCount;

        InvGameItem item = InvDatabase.CreateItem(gameItem);

        transform.GetComponent<RecipeItemClick>().PassItem(item, item.color);
    }
}
