/*
 * Tests the news pages over HTTP. It covers the list that shows entries whose publish window
 * contains today, details chosen by Guid, adding and editing through EditNews.aspx, and deletion
 * that only an administrator's POST performs. It also covers NewsEntryCollection in-process. Save
 * posts the edit form and expects a redirect to Default.aspx, and GuidOf scrapes an entry's Guid
 * from the list links so later requests can address it. The site is shared, so each test prefixes
 * its titles.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Coding4Fun.Web.News;
using Xunit;

namespace Coding4Fun.Web.Tests
{
    [Collection("site")]
    public class NewsTests
    {
        readonly Site m_Site;

        public NewsTests(Site site)
        {
            m_Site = site;
        }

        /// <summary>
        /// Dates are offsets from today in yyyy-MM-dd form, for example -3 for three days ago.
        /// </summary>
        static string Day(int offset)
        {
            return DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Teaser and text carry the title plus optional markup, so assertions can find each field
        /// and see whether markup passes through unescaped.
        /// </summary>
        static void Save(Browser admin, string url, string title, int start, int end, string author = "", string markup = "")
        {
            var answer = admin.Post(null, url, new Dictionary<string, string>
            {
                { "Title", title }, { "Subtitle", title + " subtitle" }, { "Teaser", title + " teaser" + markup }, { "Text", title + " text" + markup },
                { "Author", author }, { "PublishStartDate", Day(start) }, { "PublishEndDate", Day(end) },
            });
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
            Assert.EndsWith("/Default.aspx", answer.Headers.Location.ToString());
        }

        static string GuidOf(string page, string title)
        {
            // The title is matched literally between "> and <. With no match, Groups[1].Value is
            // an empty string.
            return Regex.Match(page, "Guid=([0-9a-f-]+)\" >" + title + "<").Groups[1].Value;
        }

        [Fact]
        public void SignInWorksOnlyWithTheRightPassword()
        {
            // The first login proves the right password gives the redirect, which Browser asserts.
            // The wrong one gets 200, meaning the login page is shown again.
            new Browser(m_Site, Site.Admin, Site.AdminPassword);
            var browser = new Browser(m_Site);
            var answer = browser.Post("Login.aspx", "Login.aspx", new Dictionary<string, string> { { "Login$UserName", Site.Admin }, { "Login$Password", "wrong" }, { "Login$LoginButton", "Log In" } });
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
        }

        [Fact]
        public void ListShowsTheEntriesOfTodayNewestStartFirst()
        {
            var admin = new Browser(m_Site, Site.Admin, Site.AdminPassword);
            // Windows relative to today: older covers -3..2 and newer -1..0, both including today.
            // Future starts tomorrow and past ended two days ago. Newer starts later, so it is
            // listed first.
            Save(admin, "EditNews.aspx", "window-older", -3, 2);
            Save(admin, "EditNews.aspx", "window-newer", -1, 0);
            Save(admin, "EditNews.aspx", "window-future", 1, 5);
            Save(admin, "EditNews.aspx", "window-past", -9, -2);
            string page = new Browser(m_Site).Page("Default.aspx");
            int newer = page.IndexOf(">window-newer<"), older = page.IndexOf(">window-older<");
            Assert.True(newer > 0 && older > newer);
            Assert.Contains("window-newer subtitle", page);
            Assert.Contains("window-newer teaser", page);
            Assert.DoesNotContain("window-future", page);
            Assert.DoesNotContain("window-past", page);
            // An anonymous visitor gets no edit link and no delete action.
            Assert.DoesNotContain("EditNews.aspx", page);
            Assert.DoesNotContain("action=del", page);
            Assert.Equal("utf-8", new Browser(m_Site).Get("Default.aspx").Content.Headers.ContentType.CharSet);
        }

        [Fact]
        public void DetailsShowOneEntryAndAnUnknownGuidShowsTheList()
        {
            var admin = new Browser(m_Site, Site.Admin, Site.AdminPassword);
            Save(admin, "EditNews.aspx", "details-entry", 0, 0);
            string guid = GuidOf(admin.Page("Default.aspx"), "details-entry");
            string details = new Browser(m_Site).Page("Default.aspx?Guid=" + guid);
            Assert.Contains("<h2 class=\"ArticleTitle\">details-entry</h2>", details);
            Assert.Contains("details-entry text", details);
            Assert.Contains("href=\"/Default.aspx\"", details);
            Assert.DoesNotContain("details-entry teaser", details);
            // An unknown Guid falls back to the full list with teasers.
            string list = new Browser(m_Site).Page("Default.aspx?Guid=" + Guid.NewGuid());
            Assert.Contains("details-entry teaser", list);
        }

        [Fact]
        public void AnAdministratorAddsAndEditsThroughTheEditPage()
        {
            var admin = new Browser(m_Site, Site.Admin, Site.AdminPassword);
            Assert.Contains("href=\"/EditNews.aspx\"", admin.Page("Default.aspx"));
            Save(admin, "EditNews.aspx", "edit-entry", 0, 1);
            string guid = GuidOf(admin.Page("Default.aspx"), "edit-entry");
            Assert.Contains("value=\"edit-entry\"", admin.Page("EditNews.aspx?Guid=" + guid));
            // Saving to the Guid URL keeps the same Guid, and the markup appears raw in teaser and
            // text.
            Save(admin, "EditNews.aspx?Guid=" + guid, "edit-edited", 0, 1, "Jane Roe", " <b>bold</b>");
            string page = admin.Page("Default.aspx");
            Assert.Equal(guid, GuidOf(page, "edit-edited"));
            Assert.DoesNotContain(">edit-entry<", page);
            Assert.Contains("<p class=\"ArticleAuthor\">Jane Roe</p><p class=\"ArticleTeaser\">edit-edited teaser <b>bold</b></p>", page);
            Assert.Contains("edit-edited text <b>bold</b>", admin.Page("Default.aspx?Guid=" + guid));
            Assert.Contains("value=\"Jane Roe\"", admin.Page("EditNews.aspx?Guid=" + guid));
            // An anonymous visitor is redirected away from the edit page.
            Assert.Equal(HttpStatusCode.Found, new Browser(m_Site).Get("EditNews.aspx").StatusCode);

            m_Site.As(Site.Admin, () =>
            {
                var news = new NewsEntryCollection();
                // Count is read before Create, so a single Save must raise it by one.
                int count = news.Count;
                NewsEntry entry = news.Create();
                entry.Title = "edit-library";
                entry.PublishStartDate = entry.PublishEndDate = DateTime.Today;
                entry.Save();
                Assert.Equal(count + 1, news.Count);
            });
        }

        [Fact]
        public void OnlyAnAdministratorDeletes()
        {
            var admin = new Browser(m_Site, Site.Admin, Site.AdminPassword);
            Save(admin, "EditNews.aspx", "removed-entry", 0, 0);
            string guid = GuidOf(admin.Page("Default.aspx"), "removed-entry");
            m_Site.CreateMember("removedmember", "removed-Password", "Members");
            // Neither an anonymous visitor nor a member can delete by GET.
            foreach (var other in new[] { new Browser(m_Site), new Browser(m_Site, "removedmember", "removed-Password") })
            {
                other.Get("Default.aspx?Guid=" + guid + "&action=del");
                Assert.Contains(">removed-entry<", other.Page("Default.aspx"));
            }
            // The administrator's delete link builds a POST form in its onclick. A bare GET (next
            // line) leaves the entry, while the POST redirects and removes it.
            Assert.Contains("action=del\" onclick=\"var f = document.createElement('form'); f.method = 'post';", admin.Page("Default.aspx"));
            admin.Get("Default.aspx?Guid=" + guid + "&action=del");
            Assert.Contains(">removed-entry<", admin.Page("Default.aspx"));
            Assert.Equal(HttpStatusCode.Found, admin.Post(null, "Default.aspx?Guid=" + guid + "&action=del", new Dictionary<string, string>()).StatusCode);
            Assert.DoesNotContain(">removed-entry<", admin.Page("Default.aspx"));
        }
    }
}
