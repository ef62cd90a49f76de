/// <summary>
/// Game-wide state shared by the menus, the shop and the logs.
/// </summary>
public class LDGameState
{
    /// <summary>
    /// The build's package type is kept in GameCommon.quDaoID; this reads the same value.
    /// </summary>
    public static PackageType QuDaoID
    {
        get { return GameCommon.quDaoID; }
    }

    public static float ThirdTimeSum;
}
