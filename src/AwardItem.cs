/*
 * Fills one daily-award cell from an InvGameItem: its icon, its name, a count label that is blank
 * for a stack of 1, and a tip. It then shows tweens or a mark chosen by the result code.
 */
using System;
using UnityEngine;

public class AwardItem : MonoBehaviour{
	public UISlicedSprite icon;
	public UILabel count;
	public string enName;
	public UILabel itemName;
	public RecipeItemClick itemClick;
	public InvGameItem gameItem;
	public bool isTodayAward;
	public UISprite reciveIcon;
	public int today;
	public UILabel tip;
	public TweenScale scale;
	public UISprite vipSprite;
	public TweenAlpha vipTweenAlpha;

	public void Init(InvGameItem _gameItem,bool _isTodayAward, int result, int _day, string _tip){
		gameItem = _gameItem;
		enName = gameItem.name;
		itemName.text = gameItem.itemName;
		count.text = gameItem.stackCount == 1 ? string.Empty: gameItem.stackCount.ToString();
		icon.atlas = gameItem.iconAtlas;
		icon.spriteName = gameItem.iconName;
		icon.color = gameItem.color;
		isTodayAward = _isTodayAward;
		// Multiplies the passed item's count by its durability in place, so the caller's item is
		// changed before itemClick receives it.
		_gameItem.count *= _gameItem.durability;
		itemClick.PassItem(gameItem, gameItem.color, null, false);
		today = _day;
		tip.text = _tip;
		scale.enabled = false;

		// With 0 the mark stays hidden, and today's normal award pulses or, for a "VIP" tip, the
		// VIP sprite fades in. With 1 the mark shows xuanzhong, and with -1 it shows cha; both
		// stop the tweens. Any other value changes nothing here.
		switch (result)
		{
			case 0:
			{ 	// 0: 未开启
				reciveIcon.enabled=false;
				if(_isTodayAward && !_tip.Equals("VIP")){
					scale.Play(true);
				}
				if(vipSprite != null && _tip.Equals("VIP")){
					vipSprite.enabled = true;
					vipTweenAlpha.Play(true);
				}
			}break;
				
			case 1:
			{	//1：已领取
				reciveIcon.enabled=true;
				reciveIcon.spriteName = "xuanzhong";
				scale.enabled = false;
				if(vipSprite != null){
					vipSprite.enabled = false;
					vipTweenAlpha.enabled = false;
				}
			}break;
			
			case -1:
			{	//-1：未领取
				reciveIcon.enabled=true;
				reciveIcon.spriteName = "cha";
				scale.enabled = false;
				if(vipSprite != null){
					vipSprite.enabled = false;
					vipTweenAlpha.enabled = false;
				}
			}break;
		}

	}
}
