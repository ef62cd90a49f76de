/*
 * Shows an Experience component's level on a UILabel, one-based, refreshed at start and on each
 * level-up.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LvlValueDisplay : MonoBehaviour 
{

	void Start () 
	{
		this.label = GetComponent<UILabel>();
		stat.OnLevelUp += UpdateLevel;
		UpdateLevel(stat.curLvl);
	}

	private void UpdateLevel(int curLvl)
	{
		// For example, curLvl 4 shows "LV5", and curLvl 99 shows just "100".
		label.text = (curLvl + 1) < 100 ? "LV" + (curLvl + 1).ToString() : (curLvl + 1).ToString();
	}
	public Experience stat;
	public float adjust = 30f;
	public int maxCount = 10;
	
	private UILabel label;
}
