using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps its object shown only for a player who bought in the store ("Premium"); Activate shows
/// them all after a purchase.
/// </summary>
public class IfPremium : MonoBehaviour
{
    static readonly List<IfPremium> gates = new List<IfPremium>();

    void Awake()
    {
        gates.Add(this);
        gameObject.SetActive(PlayerPrefs.GetInt("Premium", 0) == 1);
    }

    void OnDestroy()
    {
        gates.Remove(this);
    }

    public static void Activate()
    {
        foreach (IfPremium gate in gates)
        {
            gate.gameObject.SetActive(true);
        }
    }
}
