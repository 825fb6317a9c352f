/*
 * Picks a language tag once from the system language: Chinese variants map to chinese, Russian,
 * Ukrainian and Belarusian to russian, and everything else to default. GetLocalizedTag stores the
 * result on the item, replacing default with the item's own DefaultTag.
 */
using System;

using UnityEngine;
using UTXmlParser;

public class UtLocalization
{
    const String CHINESE = "chinese";
    const String RUSSIAN = "russian";
    const String DEFAULT = "default";

    /// <summary>
    /// The choice is cached in static state for the process lifetime, so a later change of system
    /// language is not picked up.
    /// </summary>
    static bool languageInit = false;
    static String languageTag = DEFAULT;

    static void InitLanguageTag()
    {
        if (!languageInit) {
            if (Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                Application.systemLanguage == SystemLanguage.ChineseTraditional ||
                Application.systemLanguage == SystemLanguage.Chinese)
            {
                languageTag = CHINESE;
            }
            else if (Application.systemLanguage == SystemLanguage.Russian ||
                Application.systemLanguage == SystemLanguage.Ukrainian ||
                Application.systemLanguage == SystemLanguage.Belarusian)
            {
                languageTag = RUSSIAN;
            }
            else {
                languageTag = DEFAULT;
            }

            languageInit = true;
        }
    }

    public static String GetLocalizedTag(ILocalized localizeItem)
    {
        InitLanguageTag();

        localizeItem.LocalizedTag = languageTag == DEFAULT ?
            localizeItem.DefaultTag : languageTag;

        return localizeItem.LocalizedTag;
    }
}
