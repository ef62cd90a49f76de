using UnityEngine;

public sealed partial class FilterHelper
{
    private const string str = "[0-9]";
    private const string str2 = "[a-zA-Z]";
    /// <summary>
    /// Matches one character in the CJK Unified Ideographs range 4E00–9FA5.
    /// </summary>
    private const string str3 = @"[\u4e00-\u9fa5]";
    /// <summary>
    /// Static, so one pattern list is shared by all callers.
    /// </summary>
    private static string[] pattens;
    private static bool _init;
}
