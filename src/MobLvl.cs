/*
 * Sets a mob's level from its distance to the world origin, or to maxLvl in Survival mode. It then
 * scales health, attack and experience reward geometrically with that level. The level is shown in
 * the name label, colored by how it compares with the player's level. All of this runs once, at
 * the end of the first frame.
 */
using UnityEngine;
using System.Collections;
using Syravia.Terrain.chunk;

public class MobLvl : MonoBehaviour
{
	private Health health;
	private BehaviourController behave;
	private int playerLvl;
	public int lvl = 1;
	public int minLvl = 1;
	public int maxLvl = 50;
	public float minLvlDistance = 200f;
	public float maxLvlDistance = 2000f;
	public float minStrModifier = 0.1f;
	public float maxStrModifier = 2f;
	public float minExpModifier = 1f;
	public float maxExpModifier = 4f;
	public float minSizeModifier = 0.5f;
	public float maxSizeModifier = 2f;
	private float lvlStrModifier = 1f;
	private float lvlExpModifier = 1f;
	private float sizeModifier = 1f;
	private string color = string.Empty;

	private IEnumerator Start ()
	{
		yield return new WaitForEndOfFrame();
		Calculate();
	}

	private void Calculate()
	{
		float distance = Vector3.Distance(this.gameObject.transform.position, new Vector3(0, 0, 0));

		if (distance < minLvlDistance)
		{
			lvl = minLvl;
		}
		else if (distance > maxLvlDistance)
		{
			lvl = maxLvl;
		}
		else
		{	
			// Linear between the two distances. With the defaults, a distance of 1100 gives (900 /
			// 1800) × 49 + 1 = 25.5, truncated to 25.
			lvl = (int) (((distance - minLvlDistance) / (maxLvlDistance - minLvlDistance)) * (maxLvl - minLvl) + minLvl);
		}

		if (lvl > maxLvl) lvl = maxLvl;
		if (lvl < minLvl) lvl = minLvl;	

		if (TerrainLoader.GlobalPersistence.Mode == WorldMode.Survival)
		{
			lvl = maxLvl;
		}
		
		// This is the per-level factor that turns minStrModifier into maxStrModifier at maxLvl.
		// With the defaults it is 20^(1/50) ≈ 1.062, so level 50 gives 0.1 × 20 = 2.
		float strMultiplier = Mathf.Pow(maxStrModifier / minStrModifier, 1.0f / maxLvl);
		float expMultiplier = Mathf.Pow(maxExpModifier / minExpModifier, 1.0f / maxLvl);
		
		lvlStrModifier = minStrModifier * Mathf.Pow(strMultiplier, lvl);
		// The extra 0.1 means the default experience modifier runs from about 0.1 up to 0.4 at
		// maxLvl.
		lvlExpModifier = minExpModifier * Mathf.Pow(expMultiplier, lvl) * 0.1f;
		playerLvl = GameObject.FindGameObjectWithTag("Player").GetComponent<Experience>().curLvl;
		
		
		// Green means more than 5 levels below the player, yellow means within 5 either way, and
		// red means more than 5 above.
		if (playerLvl - 5 > lvl)
		{
			color = "<color=#00FF00>";
		}
		else if (playerLvl - 5 <= lvl && playerLvl + 5 >= lvl)
		{
			color = "<color=#FFCC00>";
		}
		else if (playerLvl + 5 < lvl)
		{
			color = "<color=#FF0000>";
		}
		
		health = this.gameObject.GetComponent<Health>();
		behave = this.gameObject.GetComponent<BehaviourController>();
		
		health.nameLabel.text = health.GetName() + "\n" + color + "lv " + lvl + "</color>";
		// This multiplies the current values, so it relies on Calculate running only once per mob.
		// Survival mobs get a further 1.5×, and health is then refilled.
		health.maxHealth = health.maxHealth * lvlStrModifier;
		if (TerrainLoader.GlobalPersistence.Mode == WorldMode.Survival)
		{
			health.maxHealth *= 1.5f;
		}
		health.curHealth = health.maxHealth;
		health.UpdateBars();
		behave.attackDamage = behave.attackDamage * lvlStrModifier;
		// The reward is truncated but never drops below 1 experience.
		behave.experienceGain = Mathf.Max((int) (behave.experienceGain * lvlExpModifier), 1);

		float sizeMultiplier = Mathf.Pow(maxSizeModifier / minSizeModifier, 1.0f / maxLvl);
		sizeModifier = minSizeModifier * Mathf.Pow(sizeMultiplier, lvl);
	}
}
