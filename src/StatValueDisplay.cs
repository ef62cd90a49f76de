/*
 * Scales this object's x to the current share of stat.maxValue times the same segment count
 * StatMaxValueDisplay computes, and toggles the redFlash image when that scale is low. For
 * example, value 50 of max 100 with adjust 30 gives 3 segments and a scale of 1.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatValueDisplay : MonoBehaviour {

    public CharacterAttributeScaled stat;
    public Image redFlash;

    private bool isRedFlashing;
    public float adjust = 30f;

    public int maxCount = 10;
    private float scaleX = 1f;


    void Start () {
        UpdateStat(0);
        // UpdateStat is subscribed before ShowRedFlash, so the flash check sees the scaleX just
        // computed.
        stat.OnValueChanged += UpdateStat;
        if (redFlash != null) {
            stat.OnValueChanged += ShowRedFlash;
        }
    }

    void OnDestroy()
    {
        stat.OnValueChanged -= UpdateStat;
        if (redFlash != null) {
            stat.OnValueChanged -= ShowRedFlash;
        }
    }

    void UpdateStat(float adj)
    {
        Vector3 localScale = transform.localScale;

        int adjustStat = Mathf.FloorToInt(stat.maxValue / adjust);
        adjustStat = Mathf.Clamp(adjustStat, 0, maxCount);
        localScale.x = (stat.value / stat.maxValue) * adjustStat;
        scaleX = localScale.x;
        transform.localScale = localScale;
    }

    void ShowRedFlash(float adj)
    {
        if (redFlash == null) {
            return;
        }

        Color red = new Color(1f, 0f, 0f, 0f);
        Color privotRed = new Color(1f, 0f, 0f, 0.25f);

        // At or below half a segment, the flash is shown and fades to alpha 0.2 over 2 s, ignoring
        // time scale. The next change hides it again, even while the value is still low.
        if (scaleX <= 0.5f && !isRedFlashing)
        {
            isRedFlashing = true;
            redFlash.gameObject.SetActive(true);
            redFlash.CrossFadeAlpha(0.2f, 2f, true);
        }
        else
        {
            isRedFlashing = false;
            redFlash.gameObject.SetActive(false);
        }
    }

}
