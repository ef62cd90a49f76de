/*
 * A Health for pets. It sets up its damage bar on Awake and takes its label from PetNames by
 * petType. On destruction it raises OnDestroyed, and raises OnChongSheng with its position when
 * isChongSheng is set.
 */
using UnityEngine;
using System;

public class PetHealth : Health
{
	public event Action OnDestroyed;
	public event Action<Vector3> OnChongSheng;
    public PetNames.Type petType = PetNames.Type.Length;

    protected override void Awake()
    {
        base.Awake();
        InitDamageBar();
    }

	protected override void Start()
	{
		base.Start();
		ReloadNames();
	}

	/// <summary>The label shows the pet's name from PetNames, sent by PetNames.SaveNames.</summary>
	void ReloadNames()
	{
		nameLabel.text = PetNames.GetPetName(petType);
	}

	void OnDestroy()
	{
		// Fires on every destruction, including scene unloads, for anyone who subscribed.
		if (OnDestroyed != null)
			OnDestroyed();
		if (OnChongSheng != null && this.isChongSheng )
			OnChongSheng(transform.position);
	}
}
