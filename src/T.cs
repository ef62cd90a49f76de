/*
 * Translates keys through per-sheet tables that are loaded lazily from text resources and cached
 * in a static table. The public lookups each pick a sheet, translate falls back to the key itself,
 * and Format fills placeholders only when arguments are passed. The UI language is chosen from the
 * current UI culture when the class loads.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// UI text lookup. The keys are the English texts; with no translation sheet loaded a key stands for itself.
/// A sheet is the text asset Resources/Translations/&lt;SheetTitle&gt; with one "key=value" line an entry
/// ("\n" in a value is a line break); it holds the keys that are names rather than texts.
/// </summary>
public class T
{
    public static LanguageCode currentLanguage = LanguageOf(CultureInfo.CurrentUICulture);

    static readonly Dictionary<SheetTitle, Dictionary<string, string>> sheets = new Dictionary<SheetTitle, Dictionary<string, string>>();

    public static string UI(string key, params object[] args)
    {
        return Format(translate(SheetTitle.UI, key), args);
    }

    public static string Items(string key, params object[] args)
    {
        return Format(translate(SheetTitle.Items, key), args);
    }

    public static string ItemNames(string key, params object[] args)
    {
        return Format(translate(SheetTitle.ItemNames, key), args);
    }

    public static string Mobs(string key)
    {
        return translate(SheetTitle.Mobs, key);
    }

    public static string NPC_Speak(string key)
    {
        return translate(SheetTitle.NPC_Speak, key);
    }

    public static string translate(SheetTitle sheet, string key)
    {
        if (key == null)
        {
            return null;
        }
        string value;
        if (Sheet(sheet).TryGetValue(key, out value))
        {
            return value;
        }
        // A key missing from a loaded sheet also comes back unchanged, which is how untranslated
        // English text is shown.
        return key;
    }

    static string Format(string text, object[] args)
    {
        // Without arguments the text is returned untouched, so any braces in it are never parsed.
        // With arguments, "Earn the achievement {0}" plus a title gives the sentence with the
        // title in place of {0}.
        if (args == null || args.Length == 0)
        {
            return text;
        }
        return string.Format(text, args);
    }

    static Dictionary<string, string> Sheet(SheetTitle title)
    {
        // The lock lets several threads look up text while each sheet is still built only once.
        lock (sheets)
        {
            Dictionary<string, string> sheet;
            if (!sheets.TryGetValue(title, out sheet))
            {
                sheet = new Dictionary<string, string>();
                TextAsset asset = Resources.Load("Translations/" + title, typeof(TextAsset)) as TextAsset;
                if (asset != null)
                {
                    foreach (string line in asset.text.Split('\n'))
                    {
                        int eq = line.IndexOf('=');
                        // Lines without "=", with an empty key, or starting with "#" are skipped.
                        // Only the first "=" splits the line, so values may contain "=". A
                        // trailing \r from CRLF files is removed, and a repeated key keeps its
                        // last value.
                        if (eq > 0 && !line.StartsWith("#"))
                        {
                            sheet[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
                        }
                    }
                }
                // The table is cached even when the resource is missing, so each sheet is loaded
                // at most once.
                sheets[title] = sheet;
            }
            return sheet;
        }
    }

    static LanguageCode LanguageOf(CultureInfo culture)
    {
        string name = culture.Name;
        // The traditional-script regions are tested before the plain "zh" prefix. So "zh-Hant-TW"
        // gives ZH_TW, "zh-CN" gives ZH_CN, and any other name, including the invariant culture's,
        // gives EN.
        if (name.StartsWith("zh-TW") || name.StartsWith("zh-HK") || name.StartsWith("zh-MO") || name.StartsWith("zh-Hant"))
        {
            return LanguageCode.ZH_TW;
        }
        if (name.StartsWith("zh"))
        {
            return LanguageCode.ZH_CN;
        }
        return LanguageCode.EN;
    }
}
