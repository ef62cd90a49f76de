/*
 * Shows floating heal and hit numbers for a character attribute by listening to its value changes
 * and placing pooled labels at an anchor.
 */
using UnityEngine;
using System.Collections;

public class HealthChangeDisplay : MonoBehaviour
{
	public CharacterAttributeScaled stat;
	public GameObject hitLable;
	public GameObject healLable;
	public Transform hitLablePos;

	public Color hitColor = Color.red;
	public Color healColor = Color.green;

	private IEnumerator Start()
	{
		// Subscribes only after one frame and one second, so changes in that window are not shown.
		// Creative worlds never subscribe.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(1);
		if (TerrainLoader.Mode != Syravia.Terrain.chunk.WorldMode.Creative)
		{
			stat.OnValueChanged += OnChanged;
		}
	}

	void OnChanged(float adj)
	{
		// Zero changes, and changes while the anchor is inactive, show nothing. Labels sit at the
		// anchor's origin at triple scale; heals show one decimal with a plus sign, and hits are
		// rounded to whole numbers.
		if (adj != 0 && hitLablePos.gameObject.activeInHierarchy)
		{
			if (adj > 0)
			{
				var heal = LabelObjPool.GetLabelObjPool.CreateLabelFromPool(LabelObjPool.LabelType.PlayerHeal);
				heal.transform.SetParent(hitLablePos);
				heal.transform.localPosition = Vector3.zero;
				heal.transform.localScale = new Vector3(3, 3, 3);
				heal.SendMessage("SetLable", "+" + adj.ToString("F1"), SendMessageOptions.DontRequireReceiver);
				heal.SendMessage("SetColor", healColor, SendMessageOptions.DontRequireReceiver);
				heal.SendMessage("OnEnableInit", SendMessageOptions.DontRequireReceiver);
			}
			else if (adj < 0)
			{
				var hit = LabelObjPool.GetLabelObjPool.CreateLabelFromPool(LabelObjPool.LabelType.PlayerHit);
				hit.transform.SetParent(hitLablePos);
				hit.transform.localPosition = Vector3.zero;
				hit.transform.localScale = new Vector3(3, 3, 3);
				hit.transform.parent = hitLablePos;
				hit.SendMessage("SetLable", adj.ToString("F0"), SendMessageOptions.DontRequireReceiver);
				hit.SendMessage("SetColor", hitColor, SendMessageOptions.DontRequireReceiver);
				hit.SendMessage("OnEnableInit", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
