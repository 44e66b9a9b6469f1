using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.UI;

// A page's code-behind class; its name keys the texts that Util.GetEnumTranslation asks for.
public class frmCase : Page
{
    public Action<Page> Call;

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Call(this);
    }
}

// ASP.NET runs a generated subclass of the code-behind class, as this one stands in for.
public class frmcase_aspx : frmCase
{
    static Configuration appConfig;

    // Mono's HttpRuntime swaps in a configuration system that reads Web.config files only; the
    // tests put back the one that reads their App.config, and change its settings through it.
    static frmcase_aspx()
    {
        FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
        object system = field.GetValue(null);
        appConfig = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
        RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
        field.SetValue(null, system);
    }

    // Runs the Util call in the page's load as the site does, with the cookies the browser sent.
    public static HttpContext Run(Action<Page> call, params HttpCookie[] cookies)
    {
        HttpContext context = new HttpContext(new HttpRequest("Default.aspx", "http://localhost/app/Default.aspx", ""), new HttpResponse(new StringWriter()));
        foreach (HttpCookie cookie in cookies)
            context.Request.Cookies.Add(cookie);
        ((IHttpHandler)new frmcase_aspx { Call = call }).ProcessRequest(context);
        return context;
    }

    // Changes one appSettings value for a test; null removes it.
    public static void SetAppSetting(string key, string value)
    {
        appConfig.AppSettings.Settings.Remove(key);
        if (value != null)
            appConfig.AppSettings.Settings.Add(key, value);
    }
}
