/*
 * Fills the store panel with one template instance per item on sale in a creative category.
 * LoadItems turns the category name into the enum, picks the inspector list for it, destroys the
 * current children, and configures each new child by SendMessage with its click count, diamond
 * price and item. A frame later it sends Reposition to this object so a layout component can
 * arrange the children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreBook : MonoBehaviour
{
    [System.Serializable]
    public class CategoryItems
    {

        public InvGameItem item;
        /// <summary>
        /// Sent to each entry as SetCountByClick; diamonds goes out as SetDiamondPrice.
        /// </summary>
        public int countByClick = 1;
        public int diamonds = 1;
        public CategoryItems() { }
        
        public CategoryItems(InvGameItem _item)
        {
            item = _item;
        }

    }

    public List<CategoryItems> soldBlocks;
    public List<CategoryItems> soldItems;
    public List<CategoryItems> soldWeapons;
    public List<CategoryItems> soldTools;
    public List<CategoryItems> soldArmor;
    public List<CategoryItems> soldAnimals;
    public List<CategoryItems> soldPlants;
    public List<CategoryItems> soldVehicles;

    public GameObject template;
    public List<CategoryItems> GetItems(InvBaseItem.CreativeCategory category)
    {
        switch (category)
        {
            case InvBaseItem.CreativeCategory.Blocks: return soldBlocks;
            case InvBaseItem.CreativeCategory.Items: return soldItems;
            case InvBaseItem.CreativeCategory.Weapons: return soldWeapons;
            case InvBaseItem.CreativeCategory.Tools: return soldTools;
            case InvBaseItem.CreativeCategory.Armor: return soldArmor;
            case InvBaseItem.CreativeCategory.Animals: return soldAnimals;
            case InvBaseItem.CreativeCategory.Plants: return soldPlants;
            case InvBaseItem.CreativeCategory.Vehicles: return soldVehicles;
        }
        // Any category without a list here gives null, and the loop in LoadItems then throws.
        return null;
    }

    public void ClearList()
    {
        Helper.DestroyChildren(gameObject, false);
    }

    public void LoadItems(string category)
    {
        UnityEngine.Debug.Log("Loading store list");
        ClearList();
        List<CategoryItems> items = GetItems(Helper.ParseEnum<InvBaseItem.CreativeCategory>(category));
        foreach (CategoryItems sellItem in items)
        {
            GameObject go = Instantiate(template) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = new Vector3(1.6f,1.6f,1.6f);
            go.SendMessage("SetCountByClick", sellItem.countByClick);
            go.SendMessage("SetDiamondPrice", sellItem.diamonds);
            go.SendMessage("ShowItem", sellItem.item);
        }
        // Waits until the end of the frame, when the destroyed children are gone, before laying
        // out. StopAllCoroutines then ends this and any other coroutine on the component.
        StartCoroutine("Reposition");
    }

    System.Collections.IEnumerator Reposition()
    {
        yield return new WaitForEndOfFrame();
        SendMessage("Reposition");
        StopAllCoroutines();
    }
}
