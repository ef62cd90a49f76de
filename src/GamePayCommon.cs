/// <summary>
/// One paid item as the channel SDK knows it.
/// </summary>
public class GamePayCommon
{
    public string name;
    public string price;
    public string ID;
}
