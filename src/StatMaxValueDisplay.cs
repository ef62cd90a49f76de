/*
 * Sets this object's x scale to the number of whole adjust-sized units in stat.maxValue, capped at
 * maxCount; for example, maxValue 100 with adjust 30 gives 3. It redraws in Start and on every
 * OnValueChanged until the object is destroyed.
 */
using UnityEngine;

public class StatMaxValueDisplay : MonoBehaviour {

    public CharacterAttributeScaled stat;
    public float adjust = 30f;

    public int maxCount = 10;

	void Start () {
        stat.OnValueChanged += UpdateStat;
        UpdateStat(0);
	}

    void OnDestroy()
    {
        stat.OnValueChanged -= UpdateStat;
    }

    void UpdateStat(float adj)
    {
        Vector3 localScale = transform.localScale;

        int adjustStat = Mathf.FloorToInt(stat.maxValue / adjust);
        adjustStat = Mathf.Clamp(adjustStat, 0, maxCount);
        localScale.x = adjustStat;
        transform.localScale = localScale;
    }

}
