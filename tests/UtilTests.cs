/*
 * Tests Util's configuration, cookie and translation helpers. Calls that need a page run in the
 * page load through frmcase_aspx.Run. A cookie that one run puts on its response is passed to the
 * next run as a request cookie, the way a browser sends it back. Tests that change appSettings
 * through SetAppSetting restore the configured value in finally, and the assembly attribute below
 * runs the tests one at a time because those settings are shared.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilTests
{
    [Fact]
    public void ImageUrlIsTheSettingOrItUnderThePageFolder()
    {
        string url = null;
        frmcase_aspx.Run(p => url = Util.GetImageUrl("imgLogo", p));
        Assert.Equal("http://localhost/app/images/logo.png", url);
        // Without a page the setting comes back as written, and a missing key gives null.
        Assert.Equal("images/logo.png", Util.GetImageUrl("imgLogo"));
        Assert.Null(Util.GetImageUrl("imgMissing"));
    }

    [Fact]
    public void UploadPathAndDocumentsUrlEndInOneSeparator()
    {
        // The values restored below show that the configured path lacks a trailing backslash and
        // the URL already ends in a slash: one separator is added and none is doubled.
        Assert.Equal(@"C:\Uploads\", Util.GetFileUploadPath());
        Assert.Equal("http://localhost/docs/", Util.GetDocumentsURL());
        try
        {
            frmcase_aspx.SetAppSetting("FileUploadPath", @"D:\Files\");
            frmcase_aspx.SetAppSetting("DocumentsURL", "http://intranet/docs");
            Assert.Equal(@"D:\Files\", Util.GetFileUploadPath());
            Assert.Equal("http://intranet/docs/", Util.GetDocumentsURL());
        }
        finally
        {
            frmcase_aspx.SetAppSetting("FileUploadPath", @"C:\Uploads");
            frmcase_aspx.SetAppSetting("DocumentsURL", "http://localhost/docs/");
        }
    }

    [Fact]
    public void DocumentUrlPrefixesOnlyBareNames()
    {
        Assert.Equal("http://localhost/docs/manual.pdf", Util.GetDocumentURL("manual.pdf"));
        // A relative path, a UNC path and a string with a scheme are returned unchanged.
        Assert.Equal("files/manual.pdf", Util.GetDocumentURL("files/manual.pdf"));
        Assert.Equal(@"\\server\share\manual.pdf", Util.GetDocumentURL(@"\\server\share\manual.pdf"));
        Assert.Equal("mailto:help@example.com", Util.GetDocumentURL("mailto:help@example.com"));
    }

    [Fact]
    public void LoginCookiesOnlyForOne()
    {
        // Only the value "1" turns login cookies on; "true" and a missing setting both count as
        // off.
        Assert.True(Util.UseLoginCookies());
        try
        {
            frmcase_aspx.SetAppSetting("UseLoginCookies", "true");
            Assert.False(Util.UseLoginCookies());
            frmcase_aspx.SetAppSetting("UseLoginCookies", null);
            Assert.False(Util.UseLoginCookies());
        }
        finally
        {
            frmcase_aspx.SetAppSetting("UseLoginCookies", "1");
        }
    }

    [Fact]
    public void SaveSettingKeepsTheOtherValuesAndOverwritesTheNamedOne()
    {
        HttpCookie sent = new HttpCookie("UserSettings");
        sent.Values.Add("Lang", "en");
        sent.Values.Add("Rows", "20");
        HttpContext context = frmcase_aspx.Run(p =>
        {
            // The second save must start from the cookie the first one wrote, or Lang would be
            // lost; Rows comes from the request cookie.
            Util.SaveSettingToCookie(p, "Lang", "se");
            Util.SaveSettingToCookie(p, "Theme", "dark");
        }, sent);
        HttpCookie saved = context.Response.Cookies["UserSettings"];
        Assert.Equal("se", saved.Values["Lang"]);
        Assert.Equal("20", saved.Values["Rows"]);
        Assert.Equal("dark", saved.Values["Theme"]);
        // The cookie expires one year after the save; the one-minute window allows for the time
        // the request took.
        Assert.InRange(saved.Expires, DateTime.Now.AddYears(1).AddMinutes(-1), DateTime.Now.AddYears(1));
        Assert.Equal("se", Util.LoadSettingFromCookie(context.Request, "Lang"));
    }

    [Fact]
    public void SettingsWithoutCookieAreNullAndTheFirstSaveMakesIt()
    {
        // These start as empty strings so the null checks prove that the calls ran and returned
        // null.
        object whole = "", one = "", fromRequest = "";
        HttpContext context = frmcase_aspx.Run(p =>
        {
            whole = Util.LoadSettingsFromCookie(p);
            one = Util.LoadSettingFromCookie(p, "Lang");
            fromRequest = Util.LoadSettingFromCookie(p.Request, "Lang");
            Util.SaveSettingToCookie(p, "Lang", "en");
        });
        Assert.Null(whole);
        Assert.Null(one);
        Assert.Null(fromRequest);
        // The first save creates the cookie holding only that one value.
        Assert.Equal("Lang=en", context.Response.Cookies["UserSettings"].Value);
    }

    [Fact]
    public void SettingsCollectionCarriesOverToTheNextRequest()
    {
        NameValueCollection settings = new NameValueCollection { { "Lang", "se" }, { "Rows", "50" } };
        HttpCookie saved = frmcase_aspx.Run(p => Util.SaveSettingsToCookie(p, settings)).Response.Cookies["UserSettings"];
        NameValueCollection loaded = null;
        string rows = null;
        frmcase_aspx.Run(p =>
        {
            loaded = Util.LoadSettingsFromCookie(p);
            rows = Util.LoadSettingFromCookie(p, "Rows");
        }, saved);
        // Keys keep the order in which they were saved.
        Assert.Equal(new[] { "Lang", "Rows" }, loaded.AllKeys);
        Assert.Equal("se", loaded["Lang"]);
        Assert.Equal("50", rows);
    }

    [Fact]
    public void UserNameIsRememberedForFiveMinutes()
    {
        string none = null, name = null;
        HttpCookie saved = frmcase_aspx.Run(p =>
        {
            none = Util.LoadUserNameFromCookie(p);
            Util.SaveUserNameToCookie(p, "anna");
        }).Response.Cookies["UserInfo"];
        // Unlike settings, a missing user name comes back as an empty string.
        Assert.Equal("", none);
        // The cookie expires five minutes after the save.
        Assert.InRange(saved.Expires, DateTime.Now.AddMinutes(4), DateTime.Now.AddMinutes(5));
        frmcase_aspx.Run(p => name = Util.LoadUserNameFromCookie(p), saved);
        Assert.Equal("anna", name);
    }

    [Fact]
    public void ContactRolesAreSwedishInEveryLanguageAndUnlistedValuesEmpty()
    {
        // Contact roles get Swedish text even for English; the values cast from 42 and a plain int
        // give empty text.
        Assert.Equal("Ägare", Util.GetEnumTranslation("en", "frmCase", CaseContactRole.DS_CASE_CONTACT_OWNER));
        Assert.Equal("Beslutsfattare", Util.GetEnumTranslation("se", "frmCase", CaseContactRole.DS_CASE_CONTACT_DECISIONMAKER));
        Assert.Equal("", Util.GetEnumTranslation("en", "frmCase", (CaseContactRole)42));
        Assert.Equal("", Util.GetEnumTranslation("en", "frmCase", (CaseStatus)42));
        Assert.Equal("", Util.GetEnumTranslation("en", "frmCase", 3));
    }

    [Fact]
    public void DBNullBecomesZero()
    {
        // DBNull becomes the integer 0; any other value comes back unchanged.
        Assert.Equal(0, Util.DBNullToZero(DBNull.Value));
        Assert.Equal("A1", Util.DBNullToZero("A1"));
    }
}
