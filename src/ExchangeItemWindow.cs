using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The window that shows what a gift code gave: a row an item, its icon, name and count. The rows
/// are copies of the template, made again for each list.
/// </summary>
public class ExchangeItemWindow : MonoBehaviour {
	public GameObject template;
	public UIGrid grid;

	public void init2(List<InvGameItem> list){
		for(int i = grid.transform.childCount - 1; i >= 0; i--){
			Destroy(grid.transform.GetChild(i).gameObject);
		}
		foreach(InvGameItem item in list){
			GameObject row = Instantiate(template) as GameObject;
			row.transform.parent = grid.transform;
			row.SetActive(true);
			UISprite icon = row.GetComponentInChildren<UISprite>();
			icon.atlas = item.iconAtlas;
			icon.spriteName = item.iconName;
			row.GetComponentInChildren<UILabel>().text = item.itemName + " x" + item.stackCount;
		}
		grid.repositionNow = true;
	}
}
