using System;
using System.Text;

public class RandomUtils {

	public const String ALLCHAR = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";  
    public const String LETTERCHAR = "abcdefghijkllmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";  
	public const String NUMBERCHAR = "0123456789";

	public static string generateString(int length)  
    {  

        StringBuilder sb = new StringBuilder();  
        System.Random random = new System.Random();  
        char[] chars = ALLCHAR.ToCharArray();  
        for (int i = 0; i < length; i++)  
        {  
            sb.Append(chars[random.Next(chars.Length)]);  
        }  
        return sb.ToString();  
    } 
}
