/*
 * Wraps a LootDrop whose chance is set from a NumberExperiment value. When ABTestingManager
 * reports StatusDisabled, activation waits for its OnInit event. Otherwise the experiment is
 * activated on enable. Drop attempts are forwarded to the LootDrop unchanged.
 */
using UnityEngine;

public class ItemDropLoot : MonoBehaviour
{
    public LootDrop lootDrop;
    public NumberExperiment number;

    void Awake()
    {
        AdjustLootDropChance();
    }

    public void OnEnable()
    {
        if (ABTestingManager.StatusDisabled)
            ABTestingManager.OnInit += Init;
        else
            Activate();
    }

    public void OnDisable()
    {
        // Subscribed again at the next enable; a disabled or destroyed drop is not activated by init.
        ABTestingManager.OnInit -= Init;
        if (number != null)
        {
            number.Deactivate();
        }
    }

    private void AdjustLootDropChance()
    {

    }

    private void Init()
    {
        Activate();
        // The handler removes itself so that one enable leads to at most one deferred activation.
        ABTestingManager.OnInit -= Init;
    }

    private void Activate()
    {
        if (number == null)
        {
            number = GetComponent<NumberExperiment>();
        }

        if (number != null)
        {
            number.Activate();
            // Without a NumberExperiment on the object, the chance set on the LootDrop stays as it
            // is.
            lootDrop.chance = number.Value;
            AdjustLootDropChance();
        }
    }

    public virtual bool AttemptDrop(Transform trans)
    {
        return lootDrop.AttemptDrop(trans);
    }

    public virtual bool AttemptDrop(Vector3 position, Quaternion rotation)
    {
        return lootDrop.AttemptDrop(position, rotation);
    }
}
