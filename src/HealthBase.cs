/*
 * Shared base for anything with health. It keeps a set of timed effects, fires OnDeath, turns hard
 * landings into fall damage and applies block allergy effects on touch. Subclasses supply the
 * health values and AddjustCurrentHealth, through which fall damage flows. Start must run before
 * touch handling works, because it hooks the terrain controller and builds the allergy table.
 */
using System;
using System.Collections.Generic;
using Syravia.Terrain.chunk;
using Syravia.Terrain.collider;
using UnityEngine;

public abstract class HealthBase : MonoBehaviour
{
	public TerrainCharacterController controller;
	public CharacterMotor motor;
	[NonSerialized]
    public float fallDamageSpeed = 20;
	public Allergy.Effect[] allergies;

	protected Dictionary<byte, InvEffect[]> allergyTable;
	protected HashSet<InvEffectTimed> timedEffects = new HashSet<InvEffectTimed>();

	private float lastDamage;

	public event Action OnDeath;
	/// <summary>
	/// Remaining damage from timed damage effects, as a positive number. Each negative effect adds
	/// -damage × timer/duration: damage -20, timer 3 and duration 6 add 10.
	/// </summary>
	public float totalTimedDamage
	{
		get
		{
			float damage = 0;
			if (timedEffects.Count > 0)
			{
				foreach (InvEffectTimed effect in timedEffects)
				{
					if (effect != null)
					{
						InvEffectTimedDamage eff = effect as InvEffectTimedDamage;
						if (eff != null)
						{
							if (eff.damage < 0)
							{
								float dmg = eff.damage * (eff.timer / eff.duration);
								damage -= dmg;
							}
						}
					}
				}
			}
			return damage;
		}
	}

	protected virtual void Start()
	{
		controller = controller ?? GetComponent<TerrainCharacterController>();
		motor = motor ?? GetComponent<CharacterMotor>();

		controller.OnTouching += OnTouch;

		if (allergies.Length > 0)
		{
			allergyTable = new Dictionary<byte, InvEffect[]>();

			foreach (var effect in allergies)
			{
				allergyTable[BlockTypes.GetByName(effect.type.ToString()).id] = effect.effects;
			}
		}
		// The array is read only here; after this the table keyed by block id is the source.
		allergies = null;
	}

	protected void ActivateOnDeath()
	{
		if (OnDeath != null)
		{
			OnDeath();
		}
	}

	public InvEffectTimed FindTimedEffect(InvEffect effect)
	{
		foreach (var e in timedEffects)
		{
			if (e.effect == effect)
				return e;
		}
		return null;
	}

	public InvEffectTimed FindTimedEffect(InvEffect.Identifier id, InvEffect.Modifier modifier)
	{
		foreach (var e in timedEffects)
		{
			if (e.effect.id == id && e.effect.modifier == modifier)
				return e;
		}
		return null;
	}

	public void AddTimedEffect(InvEffectTimed effect)
	{
		timedEffects.Add(effect);
		// When the effect completes, RemoveTimedEffect deactivates and removes it.
		effect.OnComplete += RemoveTimedEffect;
	}

	public void RemoveTimedEffect(InvEffectTimed effect)
	{
		effect.Deactivate();
		timedEffects.Remove(effect);
	}


	public void ClearTimedEffects()
	{
		foreach (var e in timedEffects)
		{
			e.Deactivate();
		}
		timedEffects.Clear();
	}

	public abstract float GetHealth();
	public abstract float GetMaxHealth();
	public abstract bool IsDead();
	public abstract void Attacked(float adj, HealthBase from, InvBaseItem hitBy, InvEffect.Identifier type = InvEffect.Identifier.NormalDamage);
	public abstract void AddjustCurrentHealth(float adj);

	protected virtual void ActivateDamageAction() { }

	public void FallCheck(float speed)
	{
		if (speed < -fallDamageSpeed)
		{
			var movement = motor.movement;

			// Scales the excess fall speed by max health. With speed -30, fallDamageSpeed 20 and
			// maxFallSpeed 50, a body with 100 max health takes -10/20 × 100 = -50. Results above
			// -1 are ignored.
			float damage = (speed + fallDamageSpeed) / (movement.maxFallSpeed - 30) * GetMaxHealth();

			if (damage < -1)
			{
				AddjustCurrentHealth(damage);
				ActivateDamageAction();
			}
		}
	}

	private void OnTerrainColliderHit(TerrainColliderHit hit)
	{
		FallCheck(motor.movement.velocity.y);
	}

	private void OnTouch(Block block)
	{
		// Allergy effects fire at most once per second. A per-body entry for the block takes the
		// place of the global allergy rules.
		if (Time.time - lastDamage > 1)
		{
			if (allergyTable != null)
			{
				InvEffect[] effects;
				if (allergyTable.TryGetValue(block.type.id, out effects))
				{
					foreach (var e in effects)
					{
						e.Apply(gameObject, gameObject, null);
					}
					lastDamage = Time.time;
				}
				else
				{
					ApplyGlobalAllergy(block);
				}
			}
			else
			{
				ApplyGlobalAllergy(block);
			}
		}
	}

	private void ApplyGlobalAllergy(Block block)
	{
		Allergy.ApplyEffects(block.type.id, gameObject, gameObject);
		lastDamage = Time.time;
	}

}
