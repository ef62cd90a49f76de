/// <summary>
/// Game-wide state shared by the menus, the shop and the logs.
/// </summary>
public class LDGameState
{
    public const string TAG_TERRAIN = "Terrain";
    public const string KEY_DEFAULT_WORLD = "DefaultWorld";
    public const string LEVEL_PLAYING_MOBILE = "PlayingMobile";
    public const string GAMEOBJECT_UI_ROOT = "UI Root (2D)";

    /// <summary>
    /// The build's package type is kept in GameCommon.quDaoID; this reads the same value.
    /// </summary>
    public static PackageType QuDaoID
    {
        get { return GameCommon.quDaoID; }
    }

    public static float ThirdTimeSum;

    /// <summary>
    /// Title and first info line of the first quest in the journal, for the action log; empty until
    /// the journal is first shown.
    /// </summary>
    public static string Quest1 = string.Empty;
    public static string Quest2 = string.Empty;

    /// <summary>
    /// Set when the player enters the first, second and third activity (dungeon) in a session.
    /// </summary>
    public static bool Act1;
    public static bool Act2;
    public static bool Act3;

    /// <summary>
    /// The player's VIP state as the server last reported it; GetVIPinfo is true once it did.
    /// </summary>
    public static bool VIP;
    public static bool GetVIPinfo;

    /// <summary>
    /// True once the server time has been received (see LDUtil.GetCurrentTime).
    /// </summary>
    public static bool hasGetServerTime;

    /// <summary>
    /// The product (GameCommon.payType value) being paid for, and the trade number of that payment.
    /// </summary>
    public static int CurrentOrder;
    public static string CurrentTradeId = string.Empty;

    /// <summary>
    /// The order sent to the server when a VIP payment is confirmed: the payment's trade number.
    /// </summary>
    public static string Orderid
    {
        get { return CurrentTradeId; }
    }
}
