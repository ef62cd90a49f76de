/*
 * Mirrors DiamondManager.value in a label only while enabled, subscribing to OnChange on enable
 * and unsubscribing on disable.
 */
using UnityEngine;

public class ShowCurrentDiamond : MonoBehaviour
{
    public UILabel     label;

    void    OnEnable()
    {
        label.text = DiamondManager.value.ToString();

        DiamondManager.OnChange += change;
    }

    void    change(int value)
    {
        label.text = value.ToString();
    }

    void    OnDisable()
    {
        DiamondManager.OnChange -= change;
    }
}
