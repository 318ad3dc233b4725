<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Import Namespace="Coding4Fun.Web.News" %>
<%@ Import Namespace="System.Globalization" %>
<script runat="server">
    NewsEntry entry;

    void Page_Load(object sender, EventArgs e)
    {
        if (!User.IsInRole("Administrators"))
        {
            FormsAuthentication.RedirectToLoginPage();
            Response.End();
        }
        NewsEntryCollection news = new NewsEntryCollection();
        entry = news.Create(Request.QueryString["Guid"]) ?? news.Create();
        if (Request.HttpMethod == "POST")
        {
            entry.Title = Request.Form["Title"];
            entry.Subtitle = Request.Form["Subtitle"];
            entry.Teaser = Request.Form["Teaser"];
            entry.Text = Request.Form["Text"];
            entry.Author = Request.Form["Author"];
            entry.PublishStartDate = DateTime.Parse(Request.Form["PublishStartDate"], CultureInfo.InvariantCulture);
            entry.PublishEndDate = DateTime.Parse(Request.Form["PublishEndDate"], CultureInfo.InvariantCulture);
            if (entry.Id == 0)
            {
                entry.Created = DateTime.Now;
                entry.CreatedBy = User.Identity.Name;
            }
            entry.Modified = DateTime.Now;
            entry.ModifiedBy = User.Identity.Name;
            entry.Save();
            Response.Redirect("~/Default.aspx");
        }
    }

    string Value(string text)
    {
        return HttpUtility.HtmlAttributeEncode(text);
    }
</script>
<html>
<head><title>Edit news</title></head>
<body>
<form method="post">
    <p>Title<br /><input type="text" name="Title" value="<%= Value(entry.Title) %>" /></p>
    <p>Subtitle<br /><input type="text" name="Subtitle" value="<%= Value(entry.Subtitle) %>" /></p>
    <p>Author<br /><input type="text" name="Author" value="<%= Value(entry.Author) %>" /></p>
    <p>Teaser<br /><textarea name="Teaser" rows="3" cols="60"><%= HttpUtility.HtmlEncode(entry.Teaser) %></textarea></p>
    <p>Text<br /><textarea name="Text" rows="10" cols="60"><%= HttpUtility.HtmlEncode(entry.Text) %></textarea></p>
    <p>Publish from<br /><input type="text" name="PublishStartDate" value="<%= entry.PublishStartDate.ToString("yyyy-MM-dd") %>" /></p>
    <p>Publish until<br /><input type="text" name="PublishEndDate" value="<%= entry.PublishEndDate.ToString("yyyy-MM-dd") %>" /></p>
    <p><input type="submit" value="Save" /> <a href="Default.aspx">Back</a></p>
</form>
</body>
</html>
