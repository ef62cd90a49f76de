/*
 * Turns the name text red. Then, only for a player-side controller while the player is below level
 * 10, it calms the cave wizard. When this mob is a wizard, it also removes its anger and may heal
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using Syravia.Terrain.HUD;
using System;

public class NameColor : MonoBehaviour
{
	private UnityEngine.UI.Text nameText;
	public Color angryNameColor;
	private bool isWizard;
	private Health _health;
	private BehaviourController _BehaviourController;
	
	private void Start()
	{
		nameText=GetComponent<UnityEngine.UI.Text>();
		_health = GetComponentInParent<Health>();
        _BehaviourController = GetComponentInParent<BehaviourController>();
		if(_health)
			isWizard = _health.mobType == Syravia.Terrain.chunk.MOBTypes.FantasyWizard;
	}
	private void ChangeNameColor()
	{
		nameText.color=Color.red;
		if (!_health)
			return;
        if (!_BehaviourController.IsPlayer())
            return;
		if(PlayerHealth.instance.transform.GetComponent<Experience>().curLvl>9)
			return;

        if (XinShouCunCaveSpawn.instance.mobWizard)
            XinShouCunCaveSpawn.instance.mobWizard.GetComponent<Health>().PeacefulWizard();
		if(isWizard)
		{
            _health.RemoveAngry();
				// Integer division gives 0..99, so roll > 33 succeeds in 66 of 100 cases. The
				// wizard gains 20% of its max health only if it is at least 66% healthy.
				float roll=UnityEngine.Random.Range(0,10000)/100;
				if(_health.curHealth >= _health.maxHealth * 0.66f && roll > 33)
					_health.curHealth += _health.maxHealth * 0.2f;
		}
	}
}
