using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The older MiniJSON interface that the channel SDK callback reads: objects as Hashtable, arrays as
/// ArrayList and every number as double. The parsing itself is BlockStory.MiniJSON.Json's.
/// </summary>
public class MiniJSON
{
    /// <summary>
    /// Returns null for text that is not JSON.
    /// </summary>
    public static object jsonDecode(string json)
    {
        return Convert(BlockStory.MiniJSON.Json.Deserialize(json));
    }

    static object Convert(object value)
    {
        Dictionary<string, object> table = value as Dictionary<string, object>;
        if (table != null)
        {
            Hashtable result = new Hashtable();
            foreach (KeyValuePair<string, object> pair in table)
            {
                result[pair.Key] = Convert(pair.Value);
            }
            return result;
        }
        List<object> list = value as List<object>;
        if (list != null)
        {
            ArrayList result = new ArrayList();
            foreach (object item in list)
            {
                result.Add(Convert(item));
            }
            return result;
        }
        if (value is long)
        {
            return (double)(long)value;
        }
        return value;
    }
}
