using UnityEngine;

/// <summary>
/// One stat of the player (armour, a damage bonus, a regeneration rate...): a base maximum plus
/// a bonus. Lasting effects raise baseMaxValue; timed effects add to maxValue and take it back
/// when they end, which leaves the base as it was.
/// </summary>
public class CharacterAttribute : MonoBehaviour
{
    public InvStat.Identifier id;
    [SerializeField]
    private float baseMax;
    private float bonus;

    public float baseMaxValue
    {
        get { return baseMax; }
        set
        {
            baseMax = value;
            MaxChanged();
        }
    }

    public float maxValue
    {
        get { return baseMax + bonus; }
        set
        {
            bonus = value - baseMax;
            MaxChanged();
        }
    }

    protected virtual void MaxChanged()
    {
    }
}
