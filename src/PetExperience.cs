/*
 * Tracks a pet's level and experience, saved in CharPrefs under keys prefixed with the object's
 * name. Awake restores level, experience, attack, fireball damage and health, then re-derives the
 * level from how far saved max health exceeds the base. AddjustCurrentExperience rolls surplus
 * experience into levels, grants per-level attack and health, rescales size, speed and range, and
 * raises OnLevelUp (which Hunger uses to refill) and the static OnLevelUpCheck. SaveStats writes
 * everything, including when the pet is disabled.
 */
using UnityEngine;
using System.Collections;

public class PetExperience : MonoBehaviour 
{
	public int curLvl, curExp;
	public int maxExp { get; protected set; }
	public UnityEngine.UI.Slider expBar;
	public UnityEngine.UI.Text label;
	public GameObject levelUpEffect;
	public bool fixedSize;
	public float minLvlSpeed = 1f;
	public float maxLvlSpeed = 2f;
	public float minLvlAttackRange = 5f;
	public float maxLvlAttackRange = 8f;
	public float attackEachLvl = 5f;
	public float hpEachLvl = 20f;
	public float barLength = 400f;
	private Health health;
	private BehaviourController controller;
	private AICharacterMotor motor;
	private float localSize;
	private float realSize;
	private float rightParticleSize, leftParticleSize;
	private SpeakBubbleControl speakControl;
	public UnityEngine.ParticleSystem rightParticle;
	public UnityEngine.ParticleSystem leftParticle;

	/// <summary>
	/// Zero-based, so the label tops out at "Lv 50".
	/// </summary>
	private int maxLvl = 49;
	public event System.Action OnLevelUp;

	public static event System.Action<string, int> OnLevelUpCheck;
	
	private static int BASE_MAX_EXP = 100;

	private void Awake()
	{
		curLvl = CharPrefs.Current().GetInt(this.gameObject.name + " Current Level", 0);
		localSize = transform.localScale.x;
		if (rightParticle)
			rightParticleSize = rightParticle.startSize;
		if (leftParticle)
			leftParticleSize = leftParticle.startSize;
		this.speakControl = GetComponent<SpeakBubbleControl>();
		health = this.gameObject.GetComponent<Health>();
		controller = this.gameObject.GetComponent<BehaviourController>();
		motor = this.gameObject.GetComponent<AICharacterMotor>();
		curExp = CharPrefs.Current().GetInt(this.gameObject.name + " Current Experience", 0);	
		maxExp = CalculateMaxExp(curLvl);
		controller.attackDamage = CharPrefs.Current().GetFloat(this.gameObject.name + " Attack", controller.attackDamage);
		controller.fireball.demage = CharPrefs.Current().GetFloat(this.gameObject.name + " Fireball", controller.fireball.demage);
		var savedMaxHealth = CharPrefs.Current().GetFloat(this.gameObject.name + " MaxHealth", health.maxHealth);
		var currPetHealth = CharPrefs.Current().GetFloat(this.gameObject.name + " CurHealth", health.maxHealth);
		
		// At this point health.maxHealth still holds the base value. For example, saved 160, base
		// 100 and hpEachLvl 20 give level 3, and that derived level wins over the saved one.
		int calculatedLevel = (int)((savedMaxHealth - health.maxHealth) / hpEachLvl);
		if (curLvl != calculatedLevel)
		{
			Debug.LogWarning("PET EXP: Current level does not match calculated level", this.gameObject);
			curLvl = calculatedLevel;
		}

		health.maxHealth = savedMaxHealth;
		// A saved current health of 1 or less restores the pet at full health.
		if (currPetHealth > 1f)
			health.curHealth = currPetHealth;
		else
			health.curHealth = health.maxHealth;
		this.SendMessage("UpdateBars", SendMessageOptions.DontRequireReceiver);
		// A zero adjustment only refreshes the label and bar, or hides them in Sandbox.
		AddjustCurrentExperience(0);	
		AdjustSize();
	}

	private void OnDisable()
	{
		this.SaveStats();		
	}

	/// <summary>
	/// Growth is 5% per level up to 10, 10% per level from 10 to 29, and 15% per level beyond that.
	/// For example, level 5 needs round(100 × 1.276) = 128, and level 12 needs round(100 × 1.629 ×
	/// 1.21) = 197.
	/// </summary>
	private int CalculateMaxExp(int lvl)
	{
		var result = (float) BASE_MAX_EXP;
		result *= Mathf.Pow(1.05f, lvl >= 10 ? 10 : lvl);
		result *= Mathf.Pow(1.1f, lvl >= 29 ? 19 : Mathf.Max(0, lvl - 10));
		result *= Mathf.Pow(1.15f, Mathf.Max(0, lvl - 29));
		return Mathf.RoundToInt(result);
	}
	
	private void AdjustSize()
	{
		if (!fixedSize)
		{
			// About 4.7% larger per level, for example ×1.59 at level 10. The particle sizes are
			// scaled by the same factor from their Awake values.
			float adjustFactor = Mathf.Pow(1.0472f, (float)this.curLvl);
			realSize = adjustFactor * localSize;
			transform.localScale = new Vector3(realSize, realSize, realSize);

			if (rightParticle)
				rightParticle.startSize = rightParticleSize * adjustFactor;
			if (leftParticle)
				leftParticle.startSize = leftParticleSize * adjustFactor;

		}
		
		// Speed and attack range go from their minimums at level 0 to their maximums at maxLvl,
		// for example 24 / 49 ≈ 0.49 gives speed ≈ 1.49.
		motor.movement.maxForwardSpeed = Mathf.Lerp(minLvlSpeed, maxLvlSpeed, (float) this.curLvl / (float) this.maxLvl);
		controller.attackRange = Mathf.Lerp(minLvlAttackRange, maxLvlAttackRange, (float)this.curLvl / (float)this.maxLvl);
	}

	public void AddjustCurrentExperience(int adj) 
	{
		// In Sandbox, experience is never changed; the bar and label are just hidden.
		if (TerrainLoader.Mode == Syravia.Terrain.chunk.WorldMode.Sandbox)
		{
			expBar.gameObject.SetActive(false);
			label.gameObject.SetActiveRecursively(false);
			return;
		}

		curExp += adj;
		if (curExp < 0) curExp = 0;
		int oldLvl = curLvl;
		// The test is strict, so reaching exactly maxExp does not level up. One call can grant
		// several levels, but never beyond maxLvl.
		while (curExp > maxExp && curLvl < maxLvl) 
		{
			curExp = curExp - maxExp;
			curLvl++;
			maxExp = CalculateMaxExp(curLvl);
		}
		if (curLvl > oldLvl)
		{
			// Attack and health gains are multiplied by the number of levels gained in this call.
			float lvlGain = curLvl - oldLvl;
			var lvlEffect = (GameObject) Instantiate(levelUpEffect, transform.position, transform.rotation);
			lvlEffect.transform.parent = this.transform;

			//Adjust attack
			controller.attackDamage += attackEachLvl * lvlGain;
			controller.fireball.demage += attackEachLvl * lvlGain;
			health.maxHealth += hpEachLvl * lvlGain;
			this.StartCoroutine(Talk());
			
			// A fixed size still gets the level's speed and attack range.
			this.AdjustSize();

			if (OnLevelUp != null)
			{
				OnLevelUp();
			}

			if (OnLevelUpCheck != null)
			{
				OnLevelUpCheck(this.gameObject.name, curLvl);
			}

			Analytics.LogEvent("PetLvlUp", "pet:" + this.gameObject.name, "level:" + curLvl);

		}
		if (curLvl > maxLvl) curLvl = maxLvl;
		// At the top level, experience is pinned to maxExp, so the bar shows full.
		if (curLvl == maxLvl) curExp = maxExp;
		label.text = "Lv " + (curLvl + 1).ToString();
		expBar.value = (float) curExp / (float) maxExp;
		this.SaveStats();
	}

	public void LostExp()
    {
		// Loses 10% of current experience, truncated. For example, 57 loses 5, and anything under
		// 10 loses nothing.
		int loseExp = (int)(curExp * 0.1f);
		AddjustCurrentExperience(-loseExp);
		this.SaveStats();
	}

	public void SaveStats()
	{
		CharPrefs.Current().SetInt(this.gameObject.name + " Current Level", curLvl);
		CharPrefs.Current().SetInt(this.gameObject.name + " Current Experience", curExp);
		if (controller != null)
		{
			CharPrefs.Current().SetFloat(this.gameObject.name + " Attack", controller.attackDamage);
			CharPrefs.Current().SetFloat(this.gameObject.name + " Fireball", controller.fireball.demage);
		}
		if (health != null)
		{
			CharPrefs.Current().SetFloat(this.gameObject.name + " MaxHealth", health.maxHealth);
			CharPrefs.Current().SetFloat(this.gameObject.name + " CurHealth", health.curHealth);
		}

		// Flushes all the values set above.
		CharPrefs.Current().Save();
	}

	IEnumerator Talk()
	{
		// The level-up line is spoken two seconds after the level-up.
		yield return new WaitForSeconds(2f);
		if (speakControl != null)
		{
			speakControl.LvlUpSpeak();
		}
	}

}
