/*
 * Describes one item effect (an identifier, an Added or Percent modifier, an amount and a
 * duration) and applies it when an item hits a target. Apply switches on the identifier and routes
 * to helpers: damage goes through ApplyDamage to the target's HealthBase, and attribute changes go
 * to the target's PlayerHealth attributes. The overload taking a location adds radial damage and
 * block destruction before falling back to the plain Apply. A positive duration turns most effects
 * into timed ones, either an InvEffectTimed object on the target or a coroutine run on the player.
 * GetKey packs identifier and modifier into one byte for lookups.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Syravia.MathLib;
using Syravia.Terrain.chunk;

/// <summary>
/// Effects are re-usable classes for adding any kind of changes to actors when colliding with this item.
/// Variable intensity effects cast it as the modifier
/// </summary>
[Serializable]
public class InvEffect
{
	public static float tick = 1.0f; 

// NOTE: Since some bits are reserved for modifiers, any increased would cause an overflow as it is cast to bytes
	public enum Identifier : byte {

		None = 0,

		/// <summary>
		/// Values at 1, 25, 50, 75 and 100 open each group and have no case in Apply, so an effect
		/// carrying one of them does nothing.
		/// </summary>
		DAMAGE_TYPES		= 1,
		NormalDamage		= 2, 
		FireMagic			= 3,
		EarthMagic			= 4,
		LightningMagic		= 5,
		DarkMagic			= 6,
		PoisonDamage		= 7,	
		AcidDamage		    = 8,	
		HealingMagic		= 9,
		SwordDamage			= 10,
		BowDamage			= 11,
		GunDamage			= 12,
		Magic				= 13,
		RadialDamage		= 14,
		AllergyDamage		= 15,
		IceMagic			= 16,

		ATTRIBUTE_TYPES		= 25,
		HealthMagic  		= 26,
		HealthRegenMagic	= 27,
		ManaMagic			= 28,
		ManaRegenMagic		= 29,
		BreathMagic			= 30,
		HungerMagic			= 31,
		Armor				= 32,
		BreathRegenMagic	= 33,

		SKILL_TYPES			= 50,
		Speed				= 51,
		FlySpeed			= 52,
		SwimSpeed			= 53,
		LootDistance		= 54,
		JumpHeight			= 55,

		ACTION_TYPES		= 75,
		SlowTime			= 76,
		Explode				= 77,

		MISC_TYPES			= 100,
		Energy				= 101,
		Gravity				= 102,
		WaterGravity		= 103,
		/// <summary>
		/// MAX_TYPES at 127 keeps every identifier within seven bits, which leaves the top bit of
		/// the GetKey byte for the modifier.
		/// </summary>
		MAX_TYPES			= 127
	}

	/// <summary>
	/// Added applies amount as is; Percent treats it as a fraction of a maximum, such as max
	/// health, max hunger or an attribute's maxValue.
	/// </summary>
	public enum Modifier : byte {Added, Percent};

	public Identifier id;
	public Modifier modifier;
	public float amount;
	public float duration;

	/// <summary>
	/// Perfrom an effect based on the direct conacting object
	/// </summary>
	public void Apply(GameObject user, GameObject target, InvBaseItem hitBy)
	{
		// Identifiers with an empty case or no case here, such as Speed, Energy or the group
		// markers, do nothing; RadialDamage and Explode only act through the overload that takes a
		// location.
		switch(id)
		{
		case Identifier.FireMagic:
                // Each magic kind except healing uses the MagicDamage stat and the default factor
                // of -1, so a positive amount becomes damage.
                ApplyDamageStat(user, target, hitBy, InvStat.Identifier.MagicDamage);
                break;

		case Identifier.IceMagic:
				ApplyDamageStat(user, target, hitBy, InvStat.Identifier.MagicDamage);
				break;
		case Identifier.EarthMagic:
				ApplyDamageStat(user, target, hitBy, InvStat.Identifier.MagicDamage);
				break;
		case Identifier.LightningMagic:
				ApplyDamageStat(user, target, hitBy, InvStat.Identifier.MagicDamage);
				break;
		case Identifier.DarkMagic:
				ApplyDamageStat(user, target, hitBy, InvStat.Identifier.MagicDamage);
				break;
		case Identifier.Magic:
				ApplyDamageStat(user, target, hitBy, InvStat.Identifier.MagicDamage);
				break;

		case Identifier.PoisonDamage:
		case Identifier.NormalDamage:
		case Identifier.AcidDamage:
		case Identifier.AllergyDamage:
				// These kinds skip the attacker's stats and negate amount directly, e.g. amount 8
				// reaches the target as -8.
				ApplyDamage(user, target, hitBy, -amount, duration);
				break;
			
		case Identifier.HealingMagic:
			// The factor of 1 keeps amount plus the stat positive, so the value passed on raises
			// the target's health.
			ApplyDamageStat(user, target, hitBy, InvStat.Identifier.MagicDamage, 1f);
			break;
			
		case Identifier.SwordDamage:
                ApplyDamageStat(user, target, hitBy, InvStat.Identifier.SwordDamage);
                break;

		case Identifier.BowDamage:
                ApplyDamageStat(user, target, hitBy, InvStat.Identifier.BowDamage);
                break; 

		case Identifier.GunDamage:
                ApplyDamageStat(user, target, hitBy, InvStat.Identifier.GunDamage);
                break; 

			case Identifier.HealthMagic:
				// Amount is passed without negation, so a positive amount heals through the same
				// path as damage.
				ApplyDamage(user, target, hitBy, amount, duration);
				break;

			case Identifier.HealthRegenMagic:
				ApplyAttribute(user,target, InvStat.Identifier.HealthRegen, amount, duration);
				break;
			
			case Identifier.ManaMagic:
				// Mana and breath change the current value of a scaled attribute, while the regen
				// kinds and Armor change a maximum through ApplyAttribute.
				ApplyAttributeScaled(user, target, InvStat.Identifier.Mana, amount, duration);
				break;
			
			case Identifier.ManaRegenMagic:
				ApplyAttribute(user,target, InvStat.Identifier.ManaRegen, amount, duration);		
				break;

			case Identifier.BreathMagic:
				ApplyAttributeScaled(user, target, InvStat.Identifier.Breath, amount, duration);
				break;
			
			case Identifier.BreathRegenMagic:
				ApplyAttribute(user,target, InvStat.Identifier.BreathRegen, amount, duration);		
				break;

			case Identifier.HungerMagic:

				Hunger actorHunger = target.GetComponent<Hunger>();
				
				if(actorHunger != null){

					// A target of the Phenix type is only fed by the item named "Grass 3D"; any
					// other item leaves its hunger as is. With Percent, amount 0.1 on a maxHunger
					// of 100 adds 10.
					if(actorHunger.type == PetNames.Type.Phenix){
						if(hitBy.name.Equals ("Grass 3D")) {
							if(modifier == Modifier.Added )
								actorHunger.AddjustCurrentHunger(amount);
							else
								actorHunger.AddjustCurrentHunger(actorHunger.maxHunger * amount);
						} 
					} else {
						
						if(modifier == Modifier.Added )
							actorHunger.AddjustCurrentHunger(amount);
						else
							actorHunger.AddjustCurrentHunger(actorHunger.maxHunger * amount);
					}
				}
				break;
			
			case Identifier.Armor:
				ApplyAttribute(user, target, InvStat.Identifier.Armor, amount, duration);
				break; 

			case Identifier.Speed:
				break;
			
			case Identifier.FlySpeed:
				break;

			case Identifier.SwimSpeed:
				break;
			
			case Identifier.LootDistance:
				break;

			case Identifier.JumpHeight:
				break;
			
			case Identifier.SlowTime:
				HealthBase actor_to_attack = target.GetComponent<HealthBase>();
				// An existing timed effect found for this effect on the target is deactivated
				// before a new InvEffectSlowTime is added.
				InvEffectTimed current_effect = actor_to_attack.FindTimedEffect(this);
				if(current_effect != null) (current_effect as InvEffectSlowTime).Deactivate();
				
				actor_to_attack.AddTimedEffect(new InvEffectSlowTime(this, actor_to_attack ));

				break;

			case Identifier.Energy:
				break;

			case Identifier.Gravity:
				break;

			case Identifier.WaterGravity:
				break;
		}
	}

	/// <summary>
	/// Performs an effect based on the projectiles impact location
	/// </summary>
	public void Apply(GameObject user, GameObject target, InvBaseItem hitBy, Vector3 location)
	{
		switch(id)
		{
			case Identifier.RadialDamage:
				// The duration field serves as the blast radius and amount is negated into damage.
				ApplyRadialDamage(user, hitBy, location, duration, -amount);
				break;

			case Identifier.Explode:
				// The duration field, floored, is the radius in blocks, e.g. 2.7 becomes 2.
				DestroyBlocks(location, Mathf.FloorToInt(duration) );
				break;

			default:
				// Every other identifier falls back to the direct overload, so callers with a
				// location still get the ordinary effects.
				Apply(user, target, hitBy);
				break;

		}
	}

	/// <summary>
	/// Apply this effect to a target actor
	/// </summary>
	void ApplyDamage(GameObject user, GameObject target, InvBaseItem hitBy, float damage, float duration = 0)
	{
		// Both the user and the target need a HealthBase; without either the effect is dropped
		// with no report.
		HealthBase user_actor = user.GetComponent<HealthBase>();
		if(user_actor == null)	return;

		HealthBase actor_to_attack = target.GetComponent<HealthBase>();
		if(actor_to_attack == null) return;

		if(duration > 0)
		{	
			// A positive duration hands the whole damage to a timed effect on the target, whatever
			// the modifier.
			actor_to_attack.AddTimedEffect( new InvEffectTimedDamage(this, damage, actor_to_attack, user_actor, hitBy )); 
		}
		else if(modifier == Modifier.Added)
		{
			actor_to_attack.Attacked(damage, user_actor, hitBy, id);
		}
		else // Percent 
		{
			// Percent treats damage as a fraction of the target's maximum health, e.g. -0.25
			// against 200 max health passes -50.
			actor_to_attack.Attacked(damage * actor_to_attack.GetMaxHealth(), user_actor, hitBy, id);
		}
    }

	void ApplyDamageStat(GameObject user, GameObject target, InvBaseItem hitBy, InvStat.Identifier id, float modifier = -1)
	{
		// For a player user the stat's maxValue is added to amount before the factor, e.g. amount
		// 10 and stat 5 give -15; any other user gives -10.
		PlayerHealth player = user.GetComponent<PlayerHealth>();
		if(player != null){
			ApplyDamage(user, target, hitBy, modifier * (amount + player.attributes[id].maxValue), duration);
		} else {
			ApplyDamage(user, target, hitBy, modifier * amount, duration);
		}
	}

	/// <summary>
	/// Apply damage to actors within the affected area
	/// </summary>
	void ApplyRadialDamage(GameObject user, InvBaseItem hitBy, Vector3 location, float radius, float damage)
	{
		HealthBase user_actor = user.GetComponent<HealthBase>();
		bool is_player = user_actor != null && user_actor is PlayerHealth;

		// Detect Spheres within a given radius
		Collider[] hitColliders = Physics.OverlapSphere(location, radius);
		
		foreach(var hitCollider in hitColliders)
		{
			Vector3 team_pos = hitCollider.ClosestPointOnBounds(location);
			float team_dist = Vector3.Distance(team_pos, location);
			
			// Damage fades linearly with the distance from the impact to the collider's nearest
			// bounds point, e.g. radius 4 and distance 1 give 0.75 of the damage; at or beyond the
			// radius it is zero.
			float falloff_damage = ( 1- Mathf.Clamp01(team_dist / radius)) * damage;
			
			HealthBase actor = hitCollider.GetComponent<HealthBase>();

			// Colliders without a HealthBase are skipped, and every hit is reported as
			// NormalDamage whatever this effect's identifier.
			if(actor == null) continue;
			
			actor.Attacked(falloff_damage, user_actor, hitBy, Identifier.NormalDamage);
		}
	}

	/// <summary>
	/// Apply a value scaled to a base value permenant changes
	/// </summary>
	void ApplyAttributeScaled(GameObject user, GameObject target, InvStat.Identifier attribute, float amount, float duration)
	{
		// Only targets with a PlayerHealth are changed.
		PlayerHealth player = target.GetComponent<PlayerHealth>();

		if(player != null)
		{
			CharacterAttributeScaled attr = player.attributes.GetScaled(attribute);

			if( duration > 0)
			{
				// The timed path adds amount as is for duration seconds, without the Percent
				// scaling; the coroutine is started on the player component.
				player.StartCoroutine( ApplyAttributeScaledTimed(attr));
			}
			else if(modifier == Modifier.Added )
			{
				attr.value += amount;
			}
			else // Percent
			{
				// Percent adds a fraction of the maximum, e.g. 0.5 of a maxValue of 40 adds 20 to
				// the current value.
				attr.value += (amount * attr.maxValue);			
			}
		}
	}
	
	IEnumerator ApplyAttributeScaledTimed(CharacterAttributeScaled attr)
	{
		attr.value += amount;
		
		yield return new WaitForSeconds(duration);
		
		attr.value -= amount;
	}

	/// <summary>
	/// Apply change to a character attribute for permenant events
	/// </summary>
	void ApplyAttribute(GameObject user, GameObject target, InvStat.Identifier attribute, float amount, float duration)
	{
		PlayerHealth player = target.GetComponent<PlayerHealth>();
		
		if(player != null)
		{
			CharacterAttribute attr = player.attributes[attribute];
			
			if( duration > 0)
			{
				player.StartCoroutine( ApplyAttributeTimed(attr));
			}
				else {
				// A permanent change raises baseMaxValue, while the timed coroutine below shifts
				// maxValue and undoes it after duration seconds; the modifier is not consulted
				// here.
				attr.baseMaxValue += amount;			
			}
		}
	}
	
	IEnumerator ApplyAttributeTimed(CharacterAttribute attr)
	{
		attr.maxValue += amount;
		yield return new WaitForSeconds(duration);
		attr.maxValue -= amount;
	}

	/// <summary>
	/// Tally the dictionary of Vector3i positions -> Block states that need to be modified.
	/// </summary>
	void DestroyBlocks(Vector3 location, int radius)
	{
		// Flooring maps the impact to the block that contains it, also for negative coordinates,
		// e.g. -0.5 becomes -1.
		int world_x = Mathf.FloorToInt(location.x);
		int world_y = Mathf.FloorToInt(location.y);
		int world_z= Mathf.FloorToInt(location.z);

		var blocks = new Dictionary<Vector3i, Syravia.Terrain.chunk.Block>(new Vector3iEqualityComparer());

		// With radius 2 the bound is 6: offset (2,1,0) with a squared length of 5 is kept and
		// (2,1,1) with 6 is not.
		var radius_sqr = (radius * radius) + 2;
		for(int x = -radius; x <= radius; x++ )
		{
			for(int y = -radius; y <= radius; y++ )
			{
				for(int z = -radius; z <= radius; z++ )
				{
					var sqr_dist = (new Vector3(x,y,z)).sqrMagnitude;
					if(sqr_dist < radius_sqr)
					{
						// Each offset in the cube is visited once, so Add never meets a duplicate
						// key; every kept position is set to an empty block.
						blocks.Add(new Vector3i(x + world_x, y + world_y, z + world_z),	new Syravia.Terrain.chunk.Block(BlockTypes.None));
					}						
				}						
			}			
		}

		// All changed positions are sent to the world in a single Modify call.
		MasterDatabase.instance.terrain.world.Modify(blocks);
	}

	public static byte GetKey(Identifier id, Modifier mod)
	{
		// Percent sets the top bit, e.g. FireMagic (3) gives 131 with Percent and 3 with Added;
		// FindEffect on items compares against this key.
		return (byte)( (byte)id + ((byte)mod << 7));
	}	
}
