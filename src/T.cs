/// <summary>
/// UI text lookup. The keys are the English texts; with no translation sheet loaded a key stands for itself.
/// </summary>
public class T
{
    public static string UI(string key, params object[] args)
    {
        if (args == null || args.Length == 0)
        {
            return key;
        }
        return string.Format(key, args);
    }
}
