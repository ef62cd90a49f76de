/*
 * Builds random strings of letters and digits, drawing each character uniformly from the 62 in
 * Characters.
 */
using System;
using System.Text;

/// <summary>
/// Random keys for world seeds and transaction ids.
/// </summary>
public class UIInputSeed
{
    const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
    static readonly Random random = new Random();

    public static string GetUniqueKey(int length)
    {
        StringBuilder key = new StringBuilder(length);
        // System.Random is not thread-safe, so the shared instance is only used under this lock.
        lock (random)
        {
            for (int i = 0; i < length; i++)
            {
                key.Append(Characters[random.Next(Characters.Length)]);
            }
        }
        return key.ToString();
    }
}
