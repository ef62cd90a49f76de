/*
 * Offers a rewarded video ad in one of two modes set by askAdEnum: it shows a prompt when enabled
 * and grants diamonds when the ad's reward callback fires. ShowFunc must run before a reward
 * arrives, because it loads the stored view count that the callback then increments and writes
 * back.
 */
using System;
using UnityEngine;

public class AskADPanel : MonoBehaviour
{
	string recipeADDate = string.Empty;
	int recipeADTimes;
	string purchaseADDate = string.Empty;
	int purchaseADTimes;
	public UILabel showText;
	public AskAdPanelEnum askAdEnum;

	readonly string[] showTextArray = new[]
	{
		"请查看外星人带来的传单。",
		"休息一下，看看魔法师的书籍再回来。",
		"来自地狱恶魔的魔咒，请打开看一下，并消灭它。",
		"带给你的哥布林家族魔法，请一定掌握。",
		"龙族释放了尘封已久的咒语。",
		"魔法师托人给你稍了个口信儿。",
	};

	void OnEnable()
	{
		switch (askAdEnum)
		{
			case AskAdPanelEnum.RecipeAD:
				showText.text = GetRandomText();
				break;
			case AskAdPanelEnum.PurchaseAD:
				showText.text = "观看一段广告，立即获得1钻石奖励。";
				break;
		}
	}

	void ShowFunc()
	{
		switch (askAdEnum)
		{
			case AskAdPanelEnum.RecipeAD:
				recipeADDate = PlayerPrefs.GetString("RecipeAD", "0");
				var recipeArr = recipeADDate.Split('_');
				// The stored value is a short date and a count joined by an underscore. The
				// default "0" has no underscore, so the count starts at 0, while "<date>_4" gives
				// 4. Only the count part is read here.
				recipeADTimes = recipeArr.Length > 1 ? Convert.ToInt32(recipeArr[1]) : 0;

				Inventory.Instance.GameMode();
				SDKService.Instance.ShowAD(GetRecipeResult, null, null);
				break;
			case AskAdPanelEnum.PurchaseAD:
				purchaseADDate = PlayerPrefs.GetString("PurchaseAD", "0");
				var purchaseArr = purchaseADDate.Split('_');
				purchaseADTimes = purchaseArr.Length > 1 ? Convert.ToInt32(purchaseArr[1]) : 0;

				Inventory.Instance.GameMode();
				SDKService.Instance.ShowAD(GetPurchaseResult, null, null);
				break;
		}
	}

	void GetRecipeResult()
	{
		recipeADTimes++;
		// Writes today's short date with the new count, so "<date>_4" becomes "<today>_5". Recipe
		// views award 2 diamonds; purchase views award 1.
		PlayerPrefs.SetString("RecipeAD", DateTime.Now.ToShortDateString() + "_" + recipeADTimes);
		Notify.Notification("获得广告视频奖励", Color.green, 2f);
		DiamondManager.Award(2);
		DiamondDataPrefs.GetInstance().awardDiamond(2, DateTime.Now.ToString());
	}

	void GetPurchaseResult()
	{
		purchaseADTimes++;
		PlayerPrefs.SetString("PurchaseAD", DateTime.Now.ToShortDateString() + "_" + purchaseADTimes);
		Notify.Notification("获得广告视频奖励", Color.green, 2f);
		DiamondManager.Award(1);
		DiamondDataPrefs.GetInstance().awardDiamond(1, DateTime.Now.ToString());
	}

	string GetRandomText()
	{
		return showTextArray[UnityEngine.Random.Range(0, showTextArray.Length)];
	}

	public enum AskAdPanelEnum
	{
		RecipeAD,
		PurchaseAD,
	}
}
