/*
 * Loads a banned-word list from a Unity text resource into one alternation pattern, then checks or
 * masks strings against it. Checking validates a name and reports why it failed through returnStr.
 * ReplaceIllegalCharacter removes spaces, keeps masking matches with asterisks of the same length,
 * then puts the spaces back where they were. IsHAVEIllegalCharacter picks the pattern by the
 * current channel type. ReplaceIllegalCharacter_uc splits the pattern into words and masks the
 * first listed word it finds.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

public sealed partial class FilterHelper
{
    private const string str2 = "[a-zA-Z]";
    private const string str3 = @"[\u4e00-\u9fa5]";
    private static string[] pattens;
    private static bool _init;

    //名字特殊符屏蔽
    //需要限定的字符跟正则表达式;包括英文和中文;
    const string numpatten = @"[0-9]";
    const string letterpatten = @"[a-zA-Z]";
    const string CHpatten = @"[\u4e00-\u9fa5]";
    //非法词汇
    static string CHstr;
    static string UCstr;
    /// <summary>
    /// Fills both banned-word patterns once, before any member reads them.
    /// </summary>
    static FilterHelper()
    {
        TextAsset words = Resources.Load<TextAsset>("BannedWords");
        // Lines split on CR and LF with empty ones dropped, so the lines "ab" and "cd" become
        // "ab|cd"; both fields get the same string.
        CHstr = UCstr = string.Join("|", words.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
    }
    //检查是否合格
    public static bool Checking(string temp, ref string returnStr)
    {

        if (temp.Length == 0)
        {
            // The message is written only when the caller passes a non-null returnStr, so a null
            // argument gives a bare true/false check.
            if (returnStr != null)
            {
                returnStr = "名字不能为空";
            }
            return false;
        }
        temp = temp.Replace(" ", string.Empty);
        if (temp.Length == 0)
        {
            if (returnStr != null)
            {
                returnStr = "名字不能为空";
            }
            return false;
        }
        for (int i = 0; i < temp.Length; i++)
        {
            // Each character is tested alone against ideograph, ASCII letter and digit ranges;
            // "Tom_1" fails at the underscore.
            if (!(Regex.IsMatch(temp[i].ToString(),CHpatten) || Regex.IsMatch(temp[i].ToString(),letterpatten) ||
                Regex.IsMatch(temp[i].ToString(), numpatten)))
            {
                if (returnStr != null)
                {
                    returnStr = "名字不能包含标点或特殊字符";
                }
                return false;
            }
        }
        // This runs after spaces are removed, so a banned word broken up by spaces still matches.
        if (Regex.IsMatch(temp, CHstr))
        {
            if (returnStr != null)
            {
                returnStr = "名字不能包含非法词汇";
            }
            return false;
        }
        return true;
    }
    //屏蔽获取的字符
    public static bool ReplaceIllegalCharacter_uc(ref string temp)
    {
        if (!_init)
        {
            //非法字符转数组
            pattens = UCstr.Split('|');
            // The split happens once; a later change to UCstr is not seen by this method.
            _init = true;
        }

        for (int i = 0; i < pattens.Length; i++)
        {
            if (string.IsNullOrEmpty(pattens[i].Trim()))
            {
                continue;
            }
            // Every occurrence of the first matching entry becomes "***" whatever its length, and
            // later entries are not checked.
            if (Regex.IsMatch(temp, @"(" + pattens[i] + ")"))
            {
                Debug.LogError(true + pattens[i]);
                temp = temp.Replace(pattens[i], "***");
                return true;
            }
        }

        return false;
    }
    public static bool ReplaceIllegalCharacter(ref string temp)
    {
        if (temp.Length == 0)
        {
            // Empty or space-only input is turned into a single space and reported as false.
            temp = " ";
            return false;
        }
        // Positions are taken from the original string so they can be restored after masking.
        List<int> spaceIndexes = new List<int>();
        int templength = temp.Length;
        for (int i = 0; i < templength; i++)
        {
            if (temp[i].Equals(' '))
            {
                spaceIndexes.Add(i);
            }
        }
        temp = temp.Replace(" ", string.Empty);
        if (temp.Length == 0)
        {
            temp = " ";
            return false;
        }

        Match m;
        // Each pass replaces every capture with as many asterisks as it has characters, so "abc"
        // becomes "***" and the length stays the same.
        while (IsHAVEIllegalCharacter(out m, ref temp))
        {
            for (int i = 0; i < m.Groups.Count; i++)
            {
                Group group = m.Groups[i];

                for (int j = 0; j < group.Captures.Count; j++)
                {
                    string newStr = "";
                    for (int k = 0; k < group.Captures[j].Length; k++)
                    {
                        newStr += "*";
                    }
                    temp = temp.Replace(group.Captures[j].Value, newStr);
                }
            }
        }
        // Since masking keeps the length, inserting in ascending order restores the layout: "a b"
        // becomes "ab", then a space goes back at index 1.
        for (int i = 0; i < spaceIndexes.Count; i++)
        {
            if (spaceIndexes[i] <= temp.Length)
                temp = temp.Insert(spaceIndexes[i], " ");
        }
        return true;
    }
    /// <summary>
    /// m holds the first match in temp, and the result is false when there is none.
    /// </summary>
    private static bool IsHAVEIllegalCharacter(out Match m, ref string temp)
    {

        
        // These two channel types are checked against UCstr; all others use CHstr.
        if (GameCommon.curQDType == EQDTYPE.ET_uc || GameCommon.curQDType == EQDTYPE.ET_wandoujia)
        {
            Regex regex = new Regex(UCstr);

           m = regex.Match(temp);
        }
        else//中文
        {
            Regex regex = new Regex(CHstr);
            m = regex.Match(temp);
        }
        return m.Success;
    }
}
