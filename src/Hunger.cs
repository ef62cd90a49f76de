/*
 * Keeps a pet's hunger meter. Start scales the maximum by 1.05 per saved level, restores the saved
 * hunger and, when hungerPerSec is positive, starts a loop that drains hunger each second and
 * tries to eat. Foods are resolved once from the foodDesired names into items with their hunger
 * and health effects. Every hunger change is clamped, saved to CharPrefs and pushed to the bar and
 * icon. Each level-up refills the meter to the new maximum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hunger : MonoBehaviour {

	public float curHunger;
	public float maxHunger;
	public float hungerPerSec;
	public float barObjectSize = 400f;
	public UnityEngine.UI.Slider hungerBarObject;
	public UnityEngine.UI.Image hungerBarIcon;
	private float hungerBarLength;
	public PetNames.Type type;
	
	public GameObject hitLable;
	private PetExperience exp;
	private float baseMaxHunger;
	public float hungerDamage;
	private SpeakBubbleControl speakControl;

	public InventoryCollector collector;
	public List<string> foodDesired;
	private class Consumable {
		public InvBaseItem item;
		public InvEffect hunger;
		public InvEffect health;
	}
	private List<Consumable> foodItems = new List<Consumable>();
	private Health _health;
	public Health health { get { return _health; } }

	/// <summary>
	/// Static, so it is looked up once and shared by every Hunger in the scene.
	/// </summary>
	static AudioSource eatSound;
	void Start()
	{
		if (eatSound == null)
			eatSound = GameObject.FindWithTag ("EatSounds").audio;
		_health = GetComponent<Health>();

		// A pet with no drain never subscribes to level-ups and never runs the eat loop.
		if (hungerPerSec > 0f)
		{
			speakControl = GetComponent <SpeakBubbleControl>();
			exp = GetComponent<PetExperience>();
			int lvl = CharPrefs.Current().GetInt(name + " Current Level", 0);
			baseMaxHunger = maxHunger;
			// For example, level 10 with a base of 100 gives 1.05^10 × 100 ≈ 162.9.
			maxHunger = Mathf.Pow(1.05f, lvl) * baseMaxHunger;
			// With no saved value this defaults to full. A saved value above a smaller maximum is
			// cut down to it.
			curHunger = Mathf.Min(CharPrefs.Current().GetFloat(name + " Hunger", maxHunger), maxHunger);
			UpdateBars();
			exp.OnLevelUp += UpdateMaxHunger;
			StartCoroutine(PetHunger());
		}

		if (foodDesired.Count > 0)
		{
			foodItems = new List<Consumable>();
			foreach (string itemName in foodDesired)
			{
				Consumable food = new Consumable();
				food.item = InvDatabase.FindByName (itemName);
				food.hunger = food.item.FindEffect (InvEffect.GetKey(InvEffect.Identifier.HungerMagic, InvEffect.Modifier.Added));
				food.health = food.item.FindEffect(InvEffect.GetKey(InvEffect.Identifier.HealthMagic, InvEffect.Modifier.Added));
				foodItems.Add(food);
			}
		}
		else
		{
			Debug.LogWarning("HUNGER: " + this.name + " cannot satisfy hunger");
		}
		// The names are not kept once they are resolved into foodItems. With an empty list,
		// foodItems stays empty and CanConsume returns false.
		foodDesired = null;
	}

	public IEnumerator PetHunger()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			// Hunger stops draining at zero, but the loop keeps offering food every second.
			if (curHunger > 0)
			{
				AddjustCurrentHunger(-hungerPerSec);
			}
			Eat();
		}
	}

	/// <summary>
	/// A hungry pet (below 90%, as its icon shows) eats one food it likes from its storage (the collector's).
	/// </summary>
	void Eat()
	{
		// The 90% threshold is the same one UpdateBars uses to show the icon.
		if (collector == null || foodItems == null || curHunger >= maxHunger * 0.9f)
			return;
		foreach (Consumable food in foodItems)
		{
			// When the collector cannot give one of this food, the next liked food is tried. The
			// first success in list order is eaten, and only one item is eaten per call.
			if (!collector.Remove(food.item.name, 0, 1))
				continue;
			if (food.hunger != null) food.hunger.Apply(gameObject, gameObject, food.item);
			if (food.health != null) food.health.Apply(gameObject, gameObject, food.item);
			if (eatSound != null) eatSound.Play();
			return;
		}
	}

	public bool CanConsume(InvBaseItem item)
	{
		foreach (Consumable food in foodItems)
		{
			if (food.item == item)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps curHunger within 0..maxHunger and saves it on every call, including the once-a-second
	/// drain.
	/// </summary>
	public void AddjustCurrentHunger(float adj) {
		curHunger += adj;
		if (curHunger >= maxHunger) curHunger = maxHunger;
		if (curHunger < 0) curHunger = 0;
		if (hitLable != null && adj > 0) {
			GameObject go = Instantiate(hitLable, new Vector3(transform.position.x + Random.Range(-0.5f, 0.5f), transform.position.y, transform.position.z + Random.Range(-0.5f, 0.5f)), transform.rotation) as GameObject;
			// Only gains get a floating label. For example, an adj of 2.5 shows "+2.5" in blue.
			go.SendMessage ("SetLable", "+" + adj.ToString("F1"), SendMessageOptions.DontRequireReceiver);
			go.SendMessage ("SetColor", Color.blue, SendMessageOptions.DontRequireReceiver);
			go.transform.parent = transform;
			go.transform.localScale *= 0.7f;
		}
		CharPrefs.Current().SetFloat(name + " Hunger", curHunger);
		UpdateBars();
	}

	public void UpdateBars()
	{
		if (hungerBarObject != null && hungerBarIcon != null) {

			// The bar's fill fraction, for example 45 / 100 gives 0.45.
			hungerDamage = curHunger / maxHunger;
			hungerBarObject.value = hungerDamage;
			if (hungerBarLength > 0) {
				hungerBarObject.value = hungerDamage;
			}
		
			if (curHunger < maxHunger * 0.9f)
			{
				hungerBarIcon.enabled = true;
				// Talk runs on every update while the pet is hungry.
				Talk();
			}
			else
			{
				hungerBarIcon.enabled = false;
			}
		}
	}

	public void UpdateMaxHunger()
	{
		maxHunger = Mathf.Pow(1.05f, exp.curLvl) * baseMaxHunger;
		// A level-up also fully refills the pet.
		curHunger = maxHunger;
		UpdateBars();
	}

	private void Talk()
	{
		// Range with ints excludes 30, so a roll of 1 is a 1-in-30 chance per update.
		int roll = UnityEngine.Random.Range(0, 30);
		if (speakControl != null && roll == 1)
		{
			if (curHunger > maxHunger * 0.6f){
				speakControl.HungerSpeak(0);
			} else if (curHunger > maxHunger * 0.3f)
			{
				speakControl.HungerSpeak(1);
			}
			else
			{
				speakControl.HungerSpeak(	2);
			}
		}
	}
}
