/*
 * Static helpers for an ASP.NET Web Forms app. They read application settings (image URLs, the
 * upload path, the documents URL and the login-cookie switch), turn case enum values into display
 * text, and keep user settings and a short-lived user name in cookies. They also build a
 * three-level indented category list from the database. The cookie helpers share the cookie names
 * "UserSettings" and "UserInfo", so a value saved by one is read back by the matching load method
 * on a later request. The category builder loads level-one rows first and then inserts level-two
 * and level-three rows under their parents, so its queries must run in that order.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

/// <summary>
/// Util has only static members; the public constructor adds nothing.
/// </summary>
public class Util
{
    public Util()
    {
    }

    public static string GetImageUrl(string ImageId, Page Page)
    {
        return Page.Request.Url.AbsoluteUri.Substring(0, Page.Request.Url.AbsoluteUri.LastIndexOf("/") + 1) + GetImageUrl(ImageId);
    }

    /// <summary>
    /// Looks the image id up as an appSettings key and returns null when no such key exists.
    /// </summary>
    public static string GetImageUrl(string ImageId)
    {
        return ConfigurationManager.AppSettings[ImageId];
    }

    public static string GetFileUploadPath()
    {
        string path = ConfigurationManager.AppSettings["FileUploadPath"];
        if (path.Substring(path.Length - 1) != @"\")
            return path + @"\";
        else
            return path;
    }

    /// <summary>
    /// Only the exact string "1" turns login cookies on; any other value or a missing key gives
    /// false.
    /// </summary>
    public static bool UseLoginCookies()
    {
        string useCookies = ConfigurationManager.AppSettings["UseLoginCookies"];
        return useCookies == "1";
    }

    /// <summary>
    /// Form must be a Control or the cast throws. The base type's name is used because a page
    /// compiled from markup runs as a generated subclass of its code-behind class.
    /// </summary>
    public static string GetEnumTranslation(string LangID, object Form, object EnumValue) // Form is Control, not string...
    {
        Control F = (Control)Form;
        string strForm = F.GetType().BaseType.Name;
        return GetEnumTranslation(LangID, strForm, EnumValue);
    }

    /// <summary>
    /// Chooses a branch by the runtime type of EnumValue. Status and priority values go through
    /// dsLanguage.GetText with a per-value key and a fixed text. Any other type, or a number
    /// outside the named members such as (CasePriority)5, falls through to the empty string. A null
    /// EnumValue throws at GetType.
    /// </summary>
    public static string GetEnumTranslation(string LangID, string strForm, object EnumValue)
    {
        Type EnumType = EnumValue.GetType();
        if (EnumType == typeof(CaseStatus))
        {
            switch ((CaseStatus)EnumValue)
            {
                case CaseStatus.DS_CASE_STATUS_NEW:
                    return dsLanguage.GetText(strForm, "CaseStatusNew", LangID, "Nytt");
                case CaseStatus.DS_CASE_STATUS_RECEIVED:
                    return dsLanguage.GetText(strForm, "CaseStatusReceived", LangID, "Mottaget");
                case CaseStatus.DS_CASE_STATUS_ASSIGNED:
                    return dsLanguage.GetText(strForm, "CaseStatusAssigned", LangID, "Tilldelat");
                case CaseStatus.DS_CASE_STATUS_WORKING:
                    return dsLanguage.GetText(strForm, "CaseStatusWorking", LangID, "Arbetar");
                case CaseStatus.DS_CASE_STATUS_TESTING:
                    return dsLanguage.GetText(strForm, "CaseStatusTesting", LangID, "Testar");
                case CaseStatus.DS_CASE_STATUS_WAITING:
                    return dsLanguage.GetText(strForm, "CaseStatusWaiting", LangID, "Väntar");
                case CaseStatus.DS_CASE_STATUS_PAUSED:
                    return dsLanguage.GetText(strForm, "CaseStatusPaused", LangID, "Pausat");
                case CaseStatus.DS_CASE_STATUS_POSTPONED:
                    return dsLanguage.GetText(strForm, "CaseStatusPostponed", LangID, "Uppskjutet");
                case CaseStatus.DS_CASE_STATUS_CANCELLED:
                    return dsLanguage.GetText(strForm, "CaseStatusCancelled", LangID, "Avbrutet");
                case CaseStatus.DS_CASE_STATUS_DONE:
                    // The Done member uses the key "CaseStatusFinished", not a key that matches
                    // its own name.
                    return dsLanguage.GetText(strForm, "CaseStatusFinished", LangID, "Klart");
                case CaseStatus.DS_CASE_STATUS_STOPPED:
                    return dsLanguage.GetText(strForm, "CaseStatusStopped", LangID, "Stoppat");
                case CaseStatus.DS_CASE_STATUS_APPROVED:
                    return dsLanguage.GetText(strForm, "CaseStatusApproved", LangID, "Godkänt");
                case CaseStatus.DS_CASE_STATUS_NOTAPPROVED:
                    return dsLanguage.GetText(strForm, "CaseStatusNotApproved", LangID, "Ej Godkänt");
            }
        }
        else if (EnumType == typeof(CasePriority))
        {
            switch ((CasePriority)EnumValue)
            {
                case CasePriority.DS_CASE_PRIO_LOW:
                    return dsLanguage.GetText(strForm, "CasePriorityLow", LangID, "Låg");
                case CasePriority.DS_CASE_PRIO_NORMAL:
                    return dsLanguage.GetText(strForm, "CasePriorityNormal", LangID, "Normal");
                case CasePriority.DS_CASE_PRIO_HIGH:
                    return dsLanguage.GetText(strForm, "CasePriorityHigh", LangID, "Hög");
            }
        }
        else if (EnumType == typeof(CaseContactRole))
        {
            // Contact-role text skips the language lookup, so it is the same for every LangID and
            // form.
            switch ((CaseContactRole)EnumValue)
            {
                case CaseContactRole.DS_CASE_CONTACT_NORMAL:
                    return "Kontaktperson";
                case CaseContactRole.DS_CASE_CONTACT_HANDLER:
                    return "Handläggare";
                case CaseContactRole.DS_CASE_CONTACT_OWNER:
                    return "Ägare";
                case CaseContactRole.DS_CASE_CONTACT_ORDERER:
                    return "Beställare";
                case CaseContactRole.DS_CASE_CONTACT_TESTER:
                    return "Testare";
                case CaseContactRole.DS_CASE_CONTACT_DECISIONMAKER:
                    return "Beslutsfattare";
            }
        }
        return "";
    }

    /// <summary>
    /// Same trailing-separator rule as the upload path, but with a forward slash; the setting must
    /// exist and be non-empty.
    /// </summary>
    public static string GetDocumentsURL()
    {
        string Url = ConfigurationManager.AppSettings["DocumentsURL"];
        if (Url.Substring(Url.Length - 1) != "/")
            return Url + "/";
        else
            return Url;
    }

    public static string GetDocumentURL(string Document)
    {
        if (Document.Contains("/") || Document.Contains(@"\") || Document.Contains(":"))
            return Document;
        else
            return GetDocumentsURL() + Document;
    }

    /// <summary>
    /// Returns a copy of the settings cookie's pairs, or null when the browser sent no such cookie.
    /// </summary>
    public static NameValueCollection LoadSettingsFromCookie(Page P)
    {
        HttpCookie UserCookie = P.Request.Cookies["UserSettings"];
        if (UserCookie != null)
            return new NameValueCollection(UserCookie.Values);
        return null;
    }

    /// <summary>
    /// Replaces the whole settings cookie, so pairs not in Coll are lost on the client; it lasts
    /// one year.
    /// </summary>
    public static void SaveSettingsToCookie(Page P, NameValueCollection Coll)
    {
        HttpCookie UserCookie = new HttpCookie("UserSettings");
        UserCookie.Expires = DateTime.Now.AddYears(1);
        UserCookie.Values.Add(Coll);
        P.Response.Cookies.Add(UserCookie);
    }

    /// <summary>
    /// Reuses the request cookie so that the other values the browser sent are kept when it is
    /// written back.
    /// </summary>
    public static void SaveSettingToCookie(Page P, string Name, string Value)
    {
        HttpCookie UserCookie = P.Request.Cookies["UserSettings"];
        if (UserCookie == null)
        {
            UserCookie = new HttpCookie("UserSettings");
            UserCookie.Values.Add(Name, Value);
        }
        else if (UserCookie.Values[Name] != null)
            UserCookie.Values[Name] = Value;
        else
            UserCookie.Values.Add(Name, Value);
        // Request cookies carry no expiry, so without resetting it here the written-back cookie
        // would become a session cookie.
        UserCookie.Expires = DateTime.Now.AddYears(1);
        P.Response.Cookies.Add(UserCookie);
    }

    /// <summary>
    /// Returns null both when the cookie is missing and when it lacks the name.
    /// </summary>
    public static string LoadSettingFromCookie(Page P, string Name)
    {
        HttpCookie UserCookie = P.Request.Cookies["UserSettings"];
        if (UserCookie != null)
            return UserCookie.Values[Name];
        else
            return null;
    }

    /// <summary>
    /// Same lookup for callers that have only the request and no Page.
    /// </summary>
    public static string LoadSettingFromCookie(System.Web.HttpRequest req, string Name)
    {
        HttpCookie UserCookie = req.Cookies["UserSettings"];
        if (UserCookie != null)
            return UserCookie.Values[Name];
        else
            return null;
    }

    /// <summary>
    /// Returns an empty string, never null, when the cookie or its UserName value is missing.
    /// </summary>
    public static string LoadUserNameFromCookie(Page P)
    {
        HttpCookie myCookie;
        String strUserName = "";

        myCookie = P.Request.Cookies["UserInfo"];
        if (myCookie != null)
        {
            if (myCookie["UserName"] != null)
                strUserName = myCookie["UserName"];

        }
        return strUserName;
    }

    public static void SaveUserNameToCookie(Page P, string UserName)
    {
        // Cookie expires in 5 minutes
        HttpCookie userInfo = new HttpCookie("UserInfo");
        // The new cookie replaces any earlier one, so each save restarts the expiry window and
        // holds only the user name.
        userInfo["UserName"] = UserName;
        userInfo.Expires = DateTime.Now.AddMinutes(5);
        P.Response.Cookies.Add(userInfo);
    }

    private static string Indent(Page P, int Blanks)
    {
        StringBuilder Sb = new StringBuilder();
        // Zero or a negative Blanks gives an empty string.
        for (int i = 0; i < Blanks; i++)
            Sb.Append("&nbsp;");
        // HtmlDecode turns each "&nbsp;" into a non-breaking space character, so the indent
        // survives in controls that HTML-encode their text.
        return P.Server.HtmlDecode(Sb.ToString());
    }

    /// <summary>
    /// Returns a view over a table with Code and Name columns in display order: each level-one
    /// category, then its level-two children, each followed by its level-three children. Child
    /// codes are joined with ';'. Example: level one "A", level two "B" and level three "C" give
    /// the codes "A", "A;B" and "A;B;C", with names indented by 3 and 6 spaces.
    /// </summary>
    public static ICollection GetCaseCategories(Page P)
    {
        DataTable T;
        DataRow Row;

        string ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["DuoSTATIONConnectionString"].ConnectionString;
        System.Data.SqlClient.SqlConnection SqlCon = new System.Data.SqlClient.SqlConnection(ConnectionString);
        System.Data.SqlClient.SqlDataReader SqlReader;
        System.Data.SqlClient.SqlCommand SqlCmd = new System.Data.SqlClient.SqlCommand();
        T = new DataTable();
        T.Columns.Add(new DataColumn("Code", typeof(System.String)));
        T.Columns.Add(new DataColumn("Name", typeof(System.String)));

        SqlCmd.Connection = SqlCon;
        // Level-one rows, in ascending code order, form the skeleton that the later inserts attach
        // to.
        SqlCmd.CommandText = "SELECT * FROM CategoriesLevel1 ORDER BY Code";
        SqlCon.Open();
        try
        {
            SqlReader = SqlCmd.ExecuteReader();
            while (SqlReader.Read())
            {
                Row = T.NewRow();
                Row[0] = SqlReader["Code"].ToString();
                Row[1] = SqlReader["Name"].ToString();
                T.Rows.Add(Row);
            }
            SqlReader.Close();

            string S;
            string Category1;
            string Category2;
            string Code;
            // Children are read in descending order and each is inserted right after its parent,
            // so the last one read ends up first. Example: reading B2 and then B1 leaves B1 above
            // B2 under the parent.
            SqlCmd.CommandText = "SELECT * FROM CategoriesLevel2 ORDER BY Category1 DESC, Code DESC";
            SqlReader = SqlCmd.ExecuteReader();
            while (SqlReader.Read())
            {
                Category1 = SqlReader["Category1"].ToString();
                Code = SqlReader["Code"].ToString();
                S = Indent(P, 3) + SqlReader["Name"].ToString();
                // Rows.Count is read again on every pass, so a newly inserted row is visited next.
                // Its code "A;B" cannot equal the plain parent code, so it is not matched again.
                for (int i = 0; i < T.Rows.Count; i++)
                {
                    // A level-two row whose Category1 has no level-one row matches nothing and is
                    // left out.
                    if ((string)T.Rows[i][0] == Category1)
                    {
                        Row = T.NewRow();
                        Row[0] = T.Rows[i][0] + ";" + Code;
                        Row[1] = S;
                        T.Rows.InsertAt(Row, i + 1);
                    }
                }
            }
            SqlReader.Close();

            SqlCmd.CommandText = "SELECT * FROM CategoriesLevel3 ORDER BY Category1 DESC, Category2 DESC, Code DESC";
            SqlReader = SqlCmd.ExecuteReader();
            while (SqlReader.Read())
            {
                Category1 = SqlReader["Category1"].ToString();
                Category2 = SqlReader["Category2"].ToString();
                Code = SqlReader["Code"].ToString();
                S = Indent(P, 6) + SqlReader["Name"].ToString();
                for (int i = 0; i < T.Rows.Count; i++)
                {
                    // Matching on the combined "Category1;Category2" code attaches level-three
                    // rows only to level-two rows already inserted; rows without such a parent are
                    // left out.
                    if ((string)T.Rows[i][0] == Category1 + ";" + Category2)
                    {
                        Row = T.NewRow();
                        Row[0] = T.Rows[i][0] + ";" + Code;
                        Row[1] = S;
                        T.Rows.InsertAt(Row, i + 1);
                    }
                }
            }
        }
        finally
        {
            // The reader from the third query is left open here; closing the connection is what
            // releases it, also when a query or read throws.
            SqlCon.Close();
        }
        // A DataView is returned so that callers can bind it as an ICollection data source.
        return new DataView(T);
    }

    /// <summary>
    /// Turns a database null into a boxed int 0 and passes every other value, including null,
    /// through unchanged.
    /// </summary>
    public static object DBNullToZero(object obj)
    {
        if (obj is DBNull)
            return 0;
        else
            return obj;
    }
}

/// <summary>
/// Numeric contact-role codes; GetEnumTranslation maps each one to fixed text.
/// </summary>
public enum CaseContactRole
{
    DS_CASE_CONTACT_NORMAL = 0,
    DS_CASE_CONTACT_HANDLER = 1,
    DS_CASE_CONTACT_OWNER = 2,
    DS_CASE_CONTACT_ORDERER = 3,
    DS_CASE_CONTACT_TESTER = 4,
    DS_CASE_CONTACT_DECISIONMAKER = 5
}

/// <summary>
/// Low is -1, so a higher number means a higher priority, and Normal is 0.
/// </summary>
public enum CasePriority
{
    DS_CASE_PRIO_LOW = -1,
    DS_CASE_PRIO_NORMAL = 0,
    DS_CASE_PRIO_HIGH = 1
}

/// <summary>
/// Status codes run from 0 to 12, and each has its own translation key in GetEnumTranslation.
/// </summary>
public enum CaseStatus
{
    DS_CASE_STATUS_NEW = 0,
    DS_CASE_STATUS_RECEIVED = 1,
    DS_CASE_STATUS_ASSIGNED = 2,
    DS_CASE_STATUS_WORKING = 3,
    DS_CASE_STATUS_TESTING = 4,
    DS_CASE_STATUS_WAITING = 5,
    DS_CASE_STATUS_PAUSED = 6,
    DS_CASE_STATUS_POSTPONED = 7,
    DS_CASE_STATUS_CANCELLED = 8,
    DS_CASE_STATUS_DONE = 9,
    DS_CASE_STATUS_STOPPED = 10,
    DS_CASE_STATUS_APPROVED = 11,
    DS_CASE_STATUS_NOTAPPROVED = 12
}
