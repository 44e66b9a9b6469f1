<%@ Page Language="C#" %>
<script runat="server">
    string Lang;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            Util.SaveSettingToCookie(this, "Lang", lstLang.SelectedValue);
            Util.SaveUserNameToCookie(this, txtUserName.Text);
            Response.Redirect(Request.Path);
        }
        Lang = Util.LoadSettingFromCookie(this, "Lang") ?? "se";
        lstLang.SelectedValue = Lang;
        txtUserName.Text = Util.LoadUserNameFromCookie(this);
        lblLanguage.Text = Lang == "en" ? EnglishResources.frmDefaultMaster_Language : Resources.LocalizedStrings.frmDefaultMaster_Language;
        lblUserName.Text = Lang == "en" ? EnglishResources.ucLoginPart_lblUserName : Resources.LocalizedStrings.ucLoginPart_lblUserName;
        btnSave.Text = Lang == "en" ? EnglishResources.frmCase_btnSave : Resources.LocalizedStrings.frmCase_btnSave;
        lstCategories.DataSource = Util.GetCaseCategories(this);
        lstCategories.DataBind();
    }
</script>
<html>
<body>
<form runat="server">
    <img src="<%= Util.GetImageUrl("imgLogo", this) %>" alt="logo" />
    <p>
        <asp:Label ID="lblLanguage" runat="server" />
        <asp:DropDownList ID="lstLang" runat="server">
            <asp:ListItem Value="en">English</asp:ListItem>
            <asp:ListItem Value="se">Svenska</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblUserName" runat="server" />
        <asp:TextBox ID="txtUserName" runat="server" />
        <asp:Button ID="btnSave" runat="server" />
    </p>
    <p>Remembered user name: <%= Server.HtmlEncode(Util.LoadUserNameFromCookie(this)) %></p>
    <ul>
    <% foreach (CaseStatus status in Enum.GetValues(typeof(CaseStatus))) { %>
        <li><%= status %>: <%= Util.GetEnumTranslation(Lang, "frmCase", status) %></li>
    <% } %>
    <% foreach (CasePriority priority in Enum.GetValues(typeof(CasePriority))) { %>
        <li><%= priority %>: <%= Util.GetEnumTranslation(Lang, "frmCase", priority) %></li>
    <% } %>
        <li><%= CaseContactRole.DS_CASE_CONTACT_HANDLER %>: <%= Util.GetEnumTranslation(Lang, "frmCase", CaseContactRole.DS_CASE_CONTACT_HANDLER) %></li>
    </ul>
    <asp:ListBox ID="lstCategories" runat="server" DataTextField="Name" DataValueField="Code" Rows="10" />
    <p><a href="<%= Util.GetDocumentURL("manual.pdf") %>">manual.pdf</a></p>
    <p>Upload folder: <%= Server.HtmlEncode(Util.GetFileUploadPath()) %></p>
    <p>Login cookies: <%= Util.UseLoginCookies() %></p>
</form>
</body>
</html>
