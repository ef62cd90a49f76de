/*
 * Tracks a mob's or pet's health: it applies hits and regeneration, shows floating number labels
 * and an HP bar, and on death splits experience among attackers and may drop loot. Attacked
 * adjusts the raw amount by this mob's effects, records per-attacker damage in damagedBy and
 * totalDamage, then hands off to AddjustCurrentHealth. Regeneration and fall damage from
 * HealthBase also go through AddjustCurrentHealth. Its death branch reads the recorded damage,
 * sets killed and calls NotifyDeath. Once killed is set, regeneration ends and further changes are
 * ignored. Start must run before labels and IDs are usable, since it caches the name color and
 * fills in mobID.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Syravia.Terrain.chunk;
using Syravia.Terrain.chunk.generator;
using Syravia.Terrain.collider;
using UnityEngine;
using Syravia.Logger;

public class Health : HealthBase
{
	public float curHealth;
	public float maxHealth;
	public float healthRecoverySpeed;
	public GameObject hitLable;

	/// <summary>
	/// Each entry rolls on its own at death. Its mode decides whether it drops only in mini-game
	/// worlds or only outside them.
	/// </summary>
	public LootDrop[] loot = new LootDrop[0];
	[Serializable]
	public class LootDrop
	{
		public GameObject prefab;
		public WorldMode mode;
		public int count = 1;
		public float probability = 1.0f;
	}

	/// <summary>
	/// The sum of recorded damage from all sources, kept negative. It serves as the denominator for
	/// each attacker's share.
	/// </summary>
	float totalDamage = 0;
	GameObject objSpawn;
	public int SpawnerID;

	/// <summary>
	/// Zero means not yet set, and Start then derives the ID from the object name.
	/// </summary>
	public byte mobID;

	public UnityEngine.UI.Slider barObject;
	public UnityEngine.UI.Text	hpLabel;
	public UnityEngine.UI.Text	nameLabel;

	protected GameObject			damageBar = null;
	private	GameObject	damageParticles;
	private	float						barObjectSize = 400;
	private	float						healthBarLength;
	/// <summary>
	/// Set when health reaches zero or a phoenix turns into an egg. It blocks further health
	/// changes and ends the Heal loop.
	/// </summary>
	private	bool						killed;

	/// <summary>
	/// True while a player has provoked this mob. It keeps the death handlers from being subscribed
	/// twice.
	/// </summary>
	public bool	angry;
	UISlicedSprite	damageBarSprite;
	UIWidget		widget;

	public MOBTypes mobType;
	public SkinnedMeshRenderer skinnedMesh;
	public MeshRenderer meshRender;
	public MeshWillRender meshWillRender;
	public InvEffect[] effects = new InvEffect[0];

	Color
		goodHealthLvl	= new Color(0f, 1f, 0f, 1f),
		normalHealthLvl	= new Color(1f, 1f, 0f, 1f),
		lowHealthLvl	= new Color(1f, 0f, 0f, 1f),
		damageBarColor	= new Color(1f, 0.5f, 0f, 1f),
		nameColor;

	/// <summary>
	/// Damage per attacker, stored as negative values. Only damage dealt while this object is alive
	/// is counted.
	/// </summary>
	Dictionary <HealthBase, float>  damagedBy;

	/// <summary>
	/// Attaches a MeshWillRender to the skinned mesh if there is one, otherwise to the plain
	/// renderer. Its nowIsRender flag later decides whether floating labels spawn, and a speech
	/// bubble on the same object shares it.
	/// </summary>
	protected virtual void Awake()
	{
		damagedBy = new Dictionary<HealthBase, float>();

		if (skinnedMesh != null)
		{
			meshWillRender = skinnedMesh.gameObject.AddComponent<MeshWillRender>();
		}
		else
		{
			meshWillRender = meshRender.gameObject.AddComponent<MeshWillRender>();
		}

		SpeakBubbleControl speak = gameObject.GetComponent<SpeakBubbleControl>();
		if (speak)
		{
			speak.meshWillRender = meshWillRender;
		}
	}

	protected void InitDamageBar()
	{
	}

	protected override void Start()
	{
		base.Start();
		objSpawn = UnityEngine.GameObject.FindWithTag("Spawner");

		// Captured before any provocation, so RemoveAngry can restore the original color.
		nameColor = nameLabel.color;
		StartCoroutine(Heal());
		UpdateBars();

		// Instantiated prefabs carry a "(Clone)" suffix, and stripping it lets the name match the
		// enum and translation keys.
		var mobName = name.Replace("(Clone)", string.Empty);

		try
		{
			if (mobID == 0)
			{
				mobID = (byte)Helper.ParseEnum<MOBTypes>(mobName);
			}

			nameLabel.text = T.Mobs(mobName);
		}
		catch (ArgumentException e)
		{
			// Names with no matching enum entry or translation end up here, and the label then
			// shows the raw name.
			Debug.LogWarning("Expected Warning:\n"+e.Message);
			nameLabel.text = mobName;
			// mobID were assigned in editor
		}
	}

	public override float GetHealth()
	{
		return curHealth;
	}

	public override float GetMaxHealth()
	{
		return maxHealth;
	}

	public string GetName() {
		return nameLabel.text;
	}

	/// <summary>
	/// Coroutine started in Start that adds healthRecoverySpeed once per second of game time while
	/// health is below max. While the inventory window is open, lastTime moves forward by each
	/// frame's delta, so the wait stalls and no regeneration happens.
	/// </summary>
	public IEnumerator Heal()
	{
		float lastTime = Time.time;
		while (!killed)
		{
			while (Time.time - lastTime < 1)
			{
				yield return new WaitForEndOfFrame();
				if (Inventory.Instance.isWindowOpen())
				{
					lastTime += Time.deltaTime;
				}
			}
			lastTime = Time.time;
			if (curHealth < maxHealth && !killed)
			{
				AddjustCurrentHealth(healthRecoverySpeed);
			}
		}
	}

	/// <summary>
	/// Undoes a provocation: restores the name color, unhooks AngryDeath and ends all timed
	/// effects. Attacked subscribes this to the player's OnDeath.
	/// </summary>
	public	void		RemoveAngry()
	{
		angry = false;
		nameLabel.color = nameColor;
		OnDeath -= AngryDeath;
		ClearTimedEffects();
	}

	/// <summary>
	/// Runs on this mob's own death and unhooks RemoveAngry from the tagged player, so the dead mob
	/// is not called when the player later dies.
	/// </summary>
	public	void		AngryDeath()
	{
		GameObject.FindWithTag("Player").GetComponent<PlayerHealth>().OnDeath -= RemoveAngry;
	}

	public override bool IsDead()
	{
		return killed;
	}

	private	InvEffect.Identifier effected;
	private	InvEffect.Identifier curEffected;
	protected InvBaseItem				lastItemHitBy;
	public override void Attacked(float adj, HealthBase from, InvBaseItem hitBy, InvEffect.Identifier type = InvEffect.Identifier.NormalDamage)
	{
		lastItemHitBy = hitBy;
		effected = type;

		// CriticalLight mobs take no lightning or fire damage. When visible they show an immunity
		// label (white for lightning, orange for fire) and return before any anger or tracking.
		if (mobType == MOBTypes.CriticalLight)
		{
			if (effected == InvEffect.Identifier.LightningMagic || effected == InvEffect.Identifier.FireMagic)
			{
				if (meshWillRender.nowIsRender)
				{
					var _hitLable = LabelObjPool.GetLabelObjPool.CreateLabelFromPool(LabelObjPool.LabelType.Normal);
					if (_hitLable)
					{
						_hitLable.transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), transform.position.y, transform.position.z + UnityEngine.Random.Range(-0.5f, 0.5f));
						_hitLable.transform.parent = transform;

						if (effected == InvEffect.Identifier.LightningMagic)
						{
							_hitLable.SendMessage("SetLable", "光系魔法免疫", SendMessageOptions.DontRequireReceiver);
							_hitLable.SendMessage("SetColor", new Color(1, 1, 1), SendMessageOptions.DontRequireReceiver);
							_hitLable.SendMessage("OnEnableInit", SendMessageOptions.DontRequireReceiver);
						}
						else if (effected == InvEffect.Identifier.FireMagic)
						{
							_hitLable.SendMessage("SetLable", "火系魔法免疫", SendMessageOptions.DontRequireReceiver);
							_hitLable.SendMessage("SetColor", new Color(1, 0.5f, 0), SendMessageOptions.DontRequireReceiver);
							_hitLable.SendMessage("OnEnableInit", SendMessageOptions.DontRequireReceiver);
						}
					}
				}

				return;
			}
		}

		// Every effect whose id matches the hit type changes adj in array order, so order matters.
		// With adj -10, an Added +2 followed by a Percent 0.5 gives -8 then -4, while the reverse
		// order gives -5 then -3.
		if (effects.Length > 0)
		{
			foreach (InvEffect effect in effects)
			{
				if (effect.id == type)
				{
					if (effect.modifier == InvEffect.Modifier.Added)
					{
						adj += effect.amount;
					}
					else if (effect.modifier == InvEffect.Modifier.Percent)
					{
						adj *= effect.amount;
					}
				}
			}
		}

		// Only a damaging hit from a player provokes the mob. The two subscriptions are paired, so
		// either side's death unhooks the other.
		if (from != null && from is PlayerHealth && !angry && adj < 0)
		{
			from.OnDeath += RemoveAngry;
			OnDeath += AngryDeath;
			angry = true;
		}

		if (damagedBy != null && !killed && adj < 0)
		{
			// Caps the recorded amount at the health actually left, so overkill is not credited:
			// with curHealth 10 and adj -25, -10 is recorded.
			float damage = curHealth > -adj ? adj : -curHealth;
			if (from != null)
			{
				if (!damagedBy.ContainsKey(from))
				{
					damagedBy[from] = damage;
				}
				else
				{
					damagedBy[from] += damage;
				}
			}
			totalDamage += damage;
		}
		AddjustCurrentHealth(adj);

	}

	/// <summary>
	/// Ignored while inactive or dead. Otherwise it applies adj, shows a label when visible and
	/// caps health at maxHealth. Once health is at or below zero it runs the death sequence, then
	/// refreshes the bars.
	/// </summary>
	public override void AddjustCurrentHealth(float adj)
	{
		if (gameObject.activeInHierarchy && !killed)
		{
			curHealth += adj;
			if (meshWillRender.nowIsRender)
			{
				GameObject _hitLable = LabelObjPool.GetLabelObjPool.CreateLabelFromPool(LabelObjPool.LabelType.Normal);
				if (_hitLable)
				{
					_hitLable.transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), transform.position.y, transform.position.z + UnityEngine.Random.Range(-0.5f, 0.5f));//obj目标位置
					_hitLable.transform.parent		  = transform;

					if (adj < 0)
					{
						// FloorToInt rounds toward negative infinity, so -7.3 is shown as -8.
						_hitLable.SendMessage("SetLable", Mathf.FloorToInt(adj).ToString(), SendMessageOptions.DontRequireReceiver);
						_hitLable.SendMessage("SetColor", Color.red, SendMessageOptions.DontRequireReceiver);
						_hitLable.SendMessage("OnEnableInit", SendMessageOptions.DontRequireReceiver);//初始化命令
					}
					else
					{
						_hitLable.transform.localScale *= 0.5f;//控制label大小
						_hitLable.SendMessage("SetLable", "+" + adj.ToString("F1"), SendMessageOptions.DontRequireReceiver);
						_hitLable.SendMessage("SetColor", Color.green, SendMessageOptions.DontRequireReceiver);
						_hitLable.SendMessage("OnEnableInit", SendMessageOptions.DontRequireReceiver);
					}
				}
			}

			if (curHealth >= maxHealth)
			{
				curHealth = maxHealth;
			}

			if (curHealth <= 0)
			{
				// Purple and orange phoenix pets may turn into an egg instead of dying. In that
				// case no death event, experience or loot happens.
				PetHealth petHealth = this as PetHealth;

				if (petHealth != null)
				{
					if (petHealth.petType == PetNames.Type.PhenixPurple || petHealth.petType == PetNames.Type.PhenixOrange)
					{
						if (PhenixChangeEgg())
						{
							CharPrefs.Current().GetFloat(base.gameObject.name + " CurHealth", 0f);
							killed = true;
							curHealth = 0f;
							return;
						}
					}
				}

				// Death subscribers run before killed is set.
				ActivateOnDeath();
				killed = true;


				if (damagedBy != null)
				{
					BehaviourController controller = GetComponent<BehaviourController>();

					// Only players and pets receive experience or can trigger loot. Other
					// attackers, and destroyed ones that compare as null, are skipped.
					foreach (HealthBase attacker in damagedBy.Keys)
					{
						if (attacker == null)
						{
							continue;
						}
						if (!(attacker is PlayerHealth))
						{
							if (!(attacker is PetHealth))
							{
								continue;
							}
						}

						// The denominator is whichever of -maxHealth and totalDamage is more
						// negative, so a share is never measured against less than full health.
						// With maxHealth 100, totalDamage -80 and this attacker at -40, the code
						// divides by -100 and the share is 0.4.
						float precentage = damagedBy[attacker] / (-maxHealth < totalDamage ? -maxHealth : totalDamage);

						// Loot needs at least one qualifying attacker with more than a quarter
						// share. Once the flag is true it stays true.
						if (!shouldDropLoot)
						{
							shouldDropLoot = precentage > 0.25f;
						}

						///Exp
						if (controller != null && controller.experienceGain > 0)
						{
							// The cast truncates toward zero, so a 0.45 share of 50 experience
							// gives 22.
							int gain = (int)(precentage * controller.experienceGain);

							Experience exp = attacker.GetComponent<Experience>();
							if (exp != null)
							{
								exp.AddjustCurrentExperience(gain);
							}
							else
							{
								PetExperience petexp = attacker.GetComponent<PetExperience>();
								if (petexp != null)
								{
									petexp.AddjustCurrentExperience(gain);
								}
							}
						}
					}
				}
				// The object is destroyed three seconds later.
				NotifyDeath(lastItemHitBy != null);
				Destroy(gameObject, 3f);
			}

			UpdateBars();
		}
	}

	/// <summary>
	/// Colors the HP text by its share of max health, fills the slider and swaps the
	/// damage-over-time particles. With maxHealth 100, 66 and above is green, above 33 and below 66
	/// is yellow, and 33 and below is red.
	/// </summary>
	public void UpdateBars()
	{
		if (barObject != null && hpLabel != null)
		{
			if (curHealth >= maxHealth * 0.66f)
			{
				hpLabel.color = goodHealthLvl;
			}
			else if (curHealth > maxHealth * 0.33f && curHealth < maxHealth * 0.66f)
			{
				hpLabel.color = normalHealthLvl;
			}
			else
			{
				hpLabel.color = lowHealthLvl;
			}

			if (barObject != null)
			{
				// This clamps the stored health at zero, not just the displayed value.
				if (curHealth <= 0)
				{
					curHealth = 0;
				}
				barObject.value = curHealth / maxHealth;
				hpLabel.text = Mathf.FloorToInt(curHealth) + "/" + Mathf.FloorToInt(maxHealth);

				if (damageBar != null)
				{
					Vector3 pos = damageBar.transform.localPosition;
					pos.x = barObject.transform.localScale.x * -0.5f;
					damageBar.transform.localPosition = pos;
				}
			}

			// Particles are respawned only when the damage type changes. curEffected holds the
			// type currently shown, and ACTION_TYPES marks none, so the next listed timed damage
			// spawns particles again.
			if (totalTimedDamage > 0)
			{
				if (curEffected != effected)
				{
					if (effected == InvEffect.Identifier.PoisonDamage)
					{
						ClearEffectParticles();
						AddEffectParticles(MasterDatabase.instance.mobManager.poisonDamagePrefab);
						curEffected = effected;
					}
					else if (effected == InvEffect.Identifier.FireMagic)
					{
						ClearEffectParticles();
						AddEffectParticles(MasterDatabase.instance.mobManager.fireDamagePrefab);
						curEffected = effected;
					}
					else if (effected == InvEffect.Identifier.AcidDamage)
					{
						ClearEffectParticles();
						AddEffectParticles(MasterDatabase.instance.mobManager.fireDamagePrefab);
						curEffected = effected;
					}
					else if (effected == InvEffect.Identifier.AllergyDamage)
					{
						ClearEffectParticles();
						AddEffectParticles(MasterDatabase.instance.mobManager.poisonDamagePrefab);
						curEffected = effected;
					}
					else if (effected == InvEffect.Identifier.DarkMagic)
					{
						ClearEffectParticles();
						AddEffectParticles(MasterDatabase.instance.mobManager.darkDamagePrefab);
						curEffected = effected;
					}
					else if (effected == InvEffect.Identifier.IceMagic)
					{
						ClearEffectParticles();
						AddEffectParticles(MasterDatabase.instance.mobManager.iceDamagePrefab);
						curEffected = effected;
					}
					else if (effected == InvEffect.Identifier.LightningMagic)
					{
						ClearEffectParticles();
						AddEffectParticles(MasterDatabase.instance.mobManager.lightingDamagePrefab);
						curEffected = effected;
					}
					else if (effected == InvEffect.Identifier.Magic)
					{
						ClearEffectParticles();
						AddEffectParticles(MasterDatabase.instance.mobManager.magicDamagePrefab);
						curEffected = effected;
					}
				}
			}
			else
			{
				ClearEffectParticles();
				curEffected = InvEffect.Identifier.ACTION_TYPES;
			}
		}
	}

	/// <summary>
	/// Only one particle object is tracked, so callers clear the previous one first.
	/// </summary>
	public void AddEffectParticles(GameObject prefab)
	{
		damageParticles = (GameObject)Instantiate(prefab, transform.position, transform.rotation);
		damageParticles.transform.parent = gameObject.transform;
	}

	public void ClearEffectParticles()
	{
		if (damageParticles != null)
			Destroy(damageParticles);
	}

	private bool	shouldDropLoot;
	/// <summary>
	/// Reports the kill to the spawner under SpawnerID and disables the character controller. It
	/// drops loot and records the kill only when a qualifying attacker earned it, then logs an
	/// analytics event with the clone-free name.
	/// </summary>
	public virtual void NotifyDeath(bool isPlayer)
	{
		var name = gameObject.name.Replace("(Clone)", string.Empty);
		if (objSpawn != null)
		{
			objSpawn.BroadcastMessage("killEnemy", SpawnerID);
		}

		CharacterController controller = GetComponent<CharacterController>();

		if (controller != null)
		{
			controller.enabled = false;
		}

		if (shouldDropLoot)
		{
			DropLoot();
			MasterDatabase.instance.OnKilled(mobID, lastItemHitBy);
		}

		Analytics.LogEvent("Kill Enemy", "type:"+name);
	}

	void	setName (int spawnerID)
	{
		SpawnerID = spawnerID;
	}

	public	void	setID(byte id)
	{
		mobID = id;
	}

	/// <summary>
	/// Rolls each entry against its probability and the world mode. A passing entry is spawned near
	/// the body, then sent its count and pickup flag.
	/// </summary>
	private void DropLoot()
	{
		foreach (var drop in loot)
		{
			if (drop.prefab != null && UnityEngine.Random.value < drop.probability)
			{
				if (TerrainLoader.GlobalPersistence.Mode != WorldMode.MiniGame && drop.mode == WorldMode.MiniGame)
				{
					continue;
				}
				else if (TerrainLoader.GlobalPersistence.Mode == WorldMode.MiniGame && drop.mode != WorldMode.MiniGame)
				{
					continue;
				}
				// Unity's integer Random.Range excludes the upper bound: count 3 yields 1 or 2,
				// and count 1 yields 1.
				int dropCount = UnityEngine.Random.Range(1, drop.count);
				var loot = (GameObject)Instantiate(drop.prefab, transform.position + UnityEngine.Random.insideUnitSphere * 0.3f, transform.rotation);
				loot.SendMessage("SetCount", dropCount);
				loot.SendMessage("SetPickup",true);
			}
		}
		SendMessageUpwards("TryDropTicket", transform, SendMessageOptions.DontRequireReceiver);
	}

	public GameObject changeEggEffect;
	public bool isChongSheng;

	/// <summary>
	/// Limits the egg transformation to once per cooldown, keyed by object name in the character
	/// prefs. It proceeds when no time is stored, or when the elapsed span has more than 15 whole
	/// minutes (16 minutes qualifies, 15:59 does not). It then spawns the egg effect, starts its
	/// coroutine, stores the current time, deactivates the pet and returns true. Otherwise it
	/// returns false and the normal death goes ahead.
	/// </summary>
	private bool PhenixChangeEgg()
	{
		string time = CharPrefs.Current().GetString(gameObject.name + "_changeEeg");

		if (string.IsNullOrEmpty(time))
		{
			GameObject egg = Instantiate(changeEggEffect, gameObject.transform.position + Vector3.up * 0.8f, Quaternion.identity) as GameObject;
			PhenixChangeEgg chang = egg.GetComponent<PhenixChangeEgg>();
			chang.phenixPet = gameObject;
			egg.SetActive(true);
			isChongSheng = true;
			if (egg)
			{
				chang.StartCoroutine(chang.ChongSheng());
			}

			DateTime changeTime = DateTime.Now;
			CharPrefs.Current().SetString(gameObject.name + "_changeEeg", changeTime.ToString());
			CharPrefs.Current().Save();

			gameObject.SetActive(false);

			return true;
		}

		var lastTime = DateTime.Parse((time));

		if ((DateTime.Now - lastTime).Minutes > 15 || ((DateTime.Now - lastTime).Hours > 0 || (DateTime.Now - lastTime).Days > 0))
		{
			GameObject egg = Instantiate(changeEggEffect, gameObject.transform.position + Vector3.up * 0.8f, Quaternion.identity) as GameObject;
			PhenixChangeEgg chang = egg.GetComponent<PhenixChangeEgg>();
			chang.phenixPet = gameObject;
			egg.SetActive(true);
			isChongSheng = true;
			if (egg)
			{
				chang.StartCoroutine(chang.ChongSheng());
			}

			DateTime changeTime = DateTime.Now;
			CharPrefs.Current().SetString(gameObject.name + "_changeEeg", changeTime.ToString());
			CharPrefs.Current().Save();

			gameObject.SetActive(false);

			return true;
		}
		else
		{

			return false;
		}

	}

	/// <summary>
	/// Does nothing without a cave wizard. For players up to level 9 it calms the wizard. Then, if
	/// this object has at least 66% health, it heals this object by 20% of max (capped at max) with
	/// a 66% chance.
	/// </summary>
	public void PeacefulWizard()
	{
		GameObject wizard = XinShouCunCaveSpawn.instance.mobWizard;

		if (wizard == null)
			return;

		if (PlayerHealth.instance.transform.GetComponent<Experience>().curLvl <= 9)
		{
			wizard.GetComponent<Health>().RemoveAngry();

			// Integer division gives a whole number from 0 to 99. Values 34 to 99 pass the check
			// below, which is 66 in 100.
			float randomProbability = UnityEngine.Random.Range(0, 10000) / 100;

			if (curHealth >= maxHealth * 0.66f)
			{
				if (randomProbability > 33)
				{
					curHealth = Mathf.Min(curHealth + maxHealth * 0.2f, maxHealth);
				}
			}
		}
	}
}
