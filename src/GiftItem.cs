using UnityEngine;

/// <summary>
/// One item slot of a gift pack view: icon, count and shown name. It also keeps the item's
/// English name and data, which the bag-space check uses.
/// </summary>
public class GiftItem : MonoBehaviour
{
    public UISprite Icon;
    public UILabel Count;
    public UILabel Label;

    string enName = string.Empty;
    byte data;

    public void overrideAtt(string spriteName, string count, string cnName, string itemEnName, byte itemData)
    {
        Icon.spriteName = spriteName;
        Count.text = count;
        Label.text = cnName;
        enName = itemEnName;
        data = itemData;
    }

    public string getItemEnName()
    {
        return enName;
    }

    public byte getItemData()
    {
        return data;
    }
}
