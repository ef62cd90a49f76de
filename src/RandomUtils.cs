/*
 * Builds random strings of a given length from the 62 digits and ASCII letters in ALLCHAR, using
 * one System.Random shared by all calls.
 */
using System;
using System.Text;

public class RandomUtils {

	public const String ALLCHAR = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";  
    public const String LETTERCHAR = "abcdefghijkllmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";  
	public const String NUMBERCHAR = "0123456789";
	// One generator for every call: a new one per call is seeded from the clock, so two calls
	// in the same tick would return the same string.
	static System.Random random = new System.Random();

	public static string generateString(int length)  
    {  

        StringBuilder sb = new StringBuilder();  
        char[] chars = ALLCHAR.ToCharArray();  
        for (int i = 0; i < length; i++)  
        {  
            // Next(62) returns 0 to 61, so any character of ALLCHAR can appear; a length of 0 or
            // less gives an empty string.
            sb.Append(chars[random.Next(chars.Length)]);  
        }  
        return sb.ToString();  
    } 
}
