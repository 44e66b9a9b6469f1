using System;
using System.Resources;

public class dsLanguage
{
    /// <summary>
    /// Returns the text named Form_Key in the language's resources ("en" or "se"); DefaultText
    /// when the language has no resources or no such text.
    /// </summary>
    public static string GetText(string Form, string Key, string LangID, string DefaultText)
    {
        ResourceManager Rm;
        if (LangID == "en")
            Rm = EnglishResources.ResourceManager;
        else if (LangID == "se")
            Rm = Resources.LocalizedStrings.ResourceManager;
        else
            return DefaultText;
        string Text = Rm.GetString(Form + "_" + Key);
        if (Text == null)
            return DefaultText;
        return Text;
    }
}
