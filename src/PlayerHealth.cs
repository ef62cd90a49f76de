using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's health and stats: hits from mobs and effects lower the health attribute (armour
/// softens them), falls and timed effects change it directly, and at zero the player dies and the
/// die panel opens.
/// </summary>
public class PlayerHealth : HealthBase
{
    /// <summary>
    /// The player's stats by identifier, from the CharacterAttribute components under the player.
    /// A stat the player lacks is added at zero the first time it is asked for.
    /// </summary>
    public class AttributeSet
    {
        private readonly PlayerHealth player;
        private readonly Dictionary<InvStat.Identifier, CharacterAttribute> table = new Dictionary<InvStat.Identifier, CharacterAttribute>();

        public AttributeSet(PlayerHealth player)
        {
            this.player = player;
            foreach (CharacterAttribute attribute in player.GetComponentsInChildren<CharacterAttribute>(true))
            {
                if (attribute != player.health)
                    table[attribute.id] = attribute;
            }
        }

        public CharacterAttribute this[InvStat.Identifier id]
        {
            get
            {
                CharacterAttribute attribute;
                if (!table.TryGetValue(id, out attribute))
                {
                    attribute = player.gameObject.AddComponent<CharacterAttribute>();
                    attribute.id = id;
                    table[id] = attribute;
                }
                return attribute;
            }
        }

        public CharacterAttributeScaled GetScaled(InvStat.Identifier id)
        {
            CharacterAttributeScaled scaled = this[id] as CharacterAttributeScaled;
            if (scaled == null)
            {
                CharacterAttribute plain = table[id];
                scaled = player.gameObject.AddComponent<CharacterAttributeScaled>();
                scaled.id = id;
                scaled.baseMaxValue = plain.baseMaxValue;
                table[id] = scaled;
            }
            return scaled;
        }
    }

    public static PlayerHealth instance;

    public CharacterAttributeScaled health;
    /// <summary>Cleared where the player must not be hurt by others (the mines visit).</summary>
    public bool hittable = true;
    public bool vibrateWhenHit = true;
    public AttributeSet attributes;

    private bool dead;

    void Awake()
    {
        instance = this;
        attributes = new AttributeSet(this);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public override float GetHealth()
    {
        return health.value;
    }

    public override float GetMaxHealth()
    {
        return health.maxValue;
    }

    public override bool IsDead()
    {
        return dead;
    }

    public override void Attacked(float adj, HealthBase from, InvBaseItem hitBy, InvEffect.Identifier type = InvEffect.Identifier.NormalDamage)
    {
        if (adj < 0)
        {
            if (!hittable || dead)
                return;
            // Armour 100 halves a hit, 300 quarters it.
            float armor = attributes[InvStat.Identifier.Armor].maxValue;
            if (armor > 0)
                adj *= 100f / (100f + armor);
            if (vibrateWhenHit)
                Handheld.Vibrate();
        }
        AddjustCurrentHealth(adj);
    }

    public override void AddjustCurrentHealth(float adj)
    {
        if (dead)
            return;
        health.value += adj;
        if (health.value <= 0f)
            Die();
    }

    protected override void ActivateDamageAction()
    {
        if (vibrateWhenHit)
            Handheld.Vibrate();
    }

    private void Die()
    {
        dead = true;
        ClearTimedEffects();
        ActivateOnDeath();
        if (Inventory.Instance != null)
            Inventory.Instance.SendMessage("DiePanel", string.Empty, SendMessageOptions.DontRequireReceiver);
    }
}
