/*
 * Shows an inspector-assigned table object when its public show method is called.
 */
using UnityEngine;


public class LD4399ItemDes : MonoBehaviour
{
	public GameObject composedTable;
	
	public void showComposedTable()
	{
		composedTable.SetActive(true);
	}
}
