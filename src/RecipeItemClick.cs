/*
 * Stores an item, its color, an optional NumberExperiment and a buy flag through PassItem. On
 * click it passes them to a RecipeItemDescription, using the one on this object's root if present
 * and otherwise the one tagged wQuestGUI.
 */
using UnityEngine;

public class RecipeItemClick : MonoBehaviour {
	private InvGameItem item;
	private Color itemColor;
	private NumberExperiment number;
    private bool canBuy;

    public GameObject GiftDialogWindow;

	public void PassItem (InvGameItem item, Color itemColor,NumberExperiment number = null,bool _canBuy = true)
	{
		this.item = item;
		this.itemColor = itemColor;
		this.number = number;
        canBuy = _canBuy;
	}

	public void OnClick ()
	{
        // Clicks before PassItem has supplied an item do nothing.
        if (item != null)
        {
            RecipeItemDescription desc = transform.root.GetComponent<RecipeItemDescription>();
            Debug.Log(number);
            if (!desc)
            {
                desc = GameObject.FindGameObjectWithTag("wQuestGUI").GetComponent<RecipeItemDescription>();
            }
            desc.Initialize(item, itemColor, number, canBuy);
        }
    }
}
