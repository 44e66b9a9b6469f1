/*
 * Checks the English and Swedish resource classes that dsLanguage.GetText reads, and the labels
 * that Util.GetEnumTranslation returns for each language and page name.
 */
using System;
using System.Reflection;
using Xunit;

public class ResourceTests
{
    [Theory]
    [InlineData(typeof(EnglishResources))]
    [InlineData(typeof(Resources.LocalizedStrings))]
    public void EveryTextIsThere(Type resources)
    {
        // Each text appears as a static string property; a null or empty one fails, with its
        // property name as the message.
        foreach (PropertyInfo text in resources.GetProperties(BindingFlags.Public | BindingFlags.Static))
            if (text.PropertyType == typeof(string))
                Assert.False(string.IsNullOrEmpty((string)text.GetValue(null)), text.Name);
    }

    [Fact]
    public void LabelsOfAPageAreInItsLanguage()
    {
        string[] en = null, se = null;
        frmcase_aspx.Run(p =>
        {
            en = Labels("en", p);
            se = Labels("se", p);
        });
        Assert.Equal(new[] { "New", "Finished", "High" }, en);
        Assert.Equal(new[] { "Nytt", "Klart", "Hög" }, se);
    }

    static string[] Labels(string lang, object page)
    {
        return new[]
        {
            Util.GetEnumTranslation(lang, page, CaseStatus.DS_CASE_STATUS_NEW),
            Util.GetEnumTranslation(lang, page, CaseStatus.DS_CASE_STATUS_DONE),
            Util.GetEnumTranslation(lang, page, CasePriority.DS_CASE_PRIO_HIGH),
        };
    }

    [Fact]
    public void SwedishFallbackWithoutResourcesOrText()
    {
        // Swedish comes back both for a language with no resources and for English under the page
        // name frmCases; high priority under that same name still gives English.
        Assert.Equal("Uppskjutet", Util.GetEnumTranslation("de", "frmCase", CaseStatus.DS_CASE_STATUS_POSTPONED));
        Assert.Equal("Uppskjutet", Util.GetEnumTranslation("en", "frmCases", CaseStatus.DS_CASE_STATUS_POSTPONED));
        Assert.Equal("High", Util.GetEnumTranslation("en", "frmCases", CasePriority.DS_CASE_PRIO_HIGH));
    }
}
