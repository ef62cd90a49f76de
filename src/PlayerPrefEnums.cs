/// <summary>
/// Keys of the values kept through playerPrefManager; each name is the stored key.
/// </summary>
public enum PlayerPrefEnums
{
    GiftDate,
    vipGiftDate,
    PlayerPref_DailyRewardInfo,
    PlayerPref_FirstPurchase,
    PlayerPref_CharacterNum,
    PlayerPref_WorldNum,
    PlayerPref_GetCoal,
    PlayerPref_YGYW,
    PlayerPref_CFLB,
    PlayerPref_SYLB,
    PlayerPref_GJLB,
    PlayerPref_LRLB,
    PlayerPref_HLLB,
    PlayerPref_YGYW_Day,
    PlayerPref_SYLB_Day,
    PlayerPref_GJLB_Day
}
