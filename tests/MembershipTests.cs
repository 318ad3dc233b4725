/*
 * Tests membership management through MembershipManagementAjaxHandler.ashx and Members.aspx, using
 * browsers logged in as the administrator, as a plain member and anonymously. Each test then
 * checks the membership and role stores directly inside the hosted site through Site.As. The tests
 * cover listing and searching, deletion, the details popup, saving edits, MemberCollection paging
 * and the embedded resource namespace. All classes in the "site" collection share one site, so
 * each test gives its members its own name prefix. That way users left behind by other tests only
 * appear where a test lists everyone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Security;
using System.Web.Utilities;
using Xunit;

namespace Coding4Fun.Web.Tests
{
    /// <summary>
    /// This collection shares the single Site fixture with the other classes of "site", and xUnit
    /// runs those classes one after another.
    /// </summary>
    [Collection("site")]
    public class MembershipTests
    {
        const string Handler = "MembershipManagementAjaxHandler.ashx";
        readonly Site m_Site;
        readonly Browser m_Admin;

        public MembershipTests(Site site)
        {
            m_Site = site;
            // The Browser constructor logs in and asserts the redirect, so every test starts with
            // a working administrator session.
            m_Admin = new Browser(site, Site.Admin, Site.AdminPassword);
        }

        [Fact]
        public void AdministratorsSeeTheListAndSearchByPrefixAndSuffix()
        {
            m_Site.CreateMember("search-anna", "search-Password");
            m_Site.CreateMember("search-bert", "search-Password");
            m_Site.CreateMember("search-zora", "search-Password", "Members");
            string page = m_Admin.Page("Members.aspx");
            Assert.Contains("var url='/" + Handler + "';", page);
            Assert.Contains("function ajaxInnerHTML(", page);
            Assert.Contains("ajaxInnerHTML('GetUsers', '', 'memberList')", page);

            // Query parameter m picks the handler method and p is its argument; an empty p lists
            // every user.
            string all = m_Admin.Page(Handler + "?m=GetUsers&p=");
            Assert.Contains(">search-anna</a>", all);
            Assert.Contains(">admin</a>", all);
            // "SEARCH-B" finds search-bert, so prefix matching ignores case. A leading * turns p
            // into a suffix match, where "*ra" finds only search-zora.
            string prefix = m_Admin.Page(Handler + "?m=GetUsers&p=SEARCH-B");
            Assert.Contains(">search-bert</a>", prefix);
            Assert.DoesNotContain("search-anna", prefix);
            string suffix = m_Admin.Page(Handler + "?m=GetUsers&p=*ra");
            Assert.Contains(">search-zora</a>", suffix);
            Assert.DoesNotContain("search-bert", suffix);

            var member = new Browser(m_Site, "search-zora", "search-Password");
            // A member outside the administrators is redirected away from Members.aspx and gets an
            // empty handler body, and an anonymous visitor is redirected too.
            Assert.Equal(HttpStatusCode.Found, member.Get("Members.aspx").StatusCode);
            Assert.Equal("", member.Page(Handler + "?m=GetUsers&p="));
            Assert.Equal(HttpStatusCode.Found, new Browser(m_Site).Get("Members.aspx").StatusCode);
        }

        [Fact]
        public void AnAdministratorDeletesAMemberButNotHimself()
        {
            m_Site.CreateMember("delete-o'gone", "delete-Password");
            string all = m_Admin.Page(Handler + "?m=GetUsers&p=");
            Assert.Contains(">delete-o&#39;gone</a>", all);
            Assert.Contains("ajaxInnerHTML('DelUsers', 'delete\\u002do\\u0027gone', 'memberList');", all);
            Assert.Contains("alert('You can not delete yourself.')", all);
            // The administrator's own row gets an alert instead of a delete call.
            Assert.DoesNotContain("'DelUsers', 'admin'", all);
            // A GET of DelUsers leaves the member listed. Only the POST that follows deletes it.
            Assert.Contains("delete-o&#39;gone", m_Admin.Page(Handler + "?m=DelUsers&p=delete-o'gone"));
            // A null form URL posts an empty form with no hidden fields taken from a page.
            string after = m_Admin.Post(null, Handler + "?m=DelUsers&p=delete-o'gone", new Dictionary<string, string>()).Content.ReadAsStringAsync().Result;
            Assert.DoesNotContain("delete-o", after);
            Assert.Contains(">admin</a>", after);
        }

        [Fact]
        public void TheDetailsPopupShowsThreeTabsWithServedImages()
        {
            m_Site.CreateMember("popup-member", "popup-Password", "Authors");
            string popup = m_Admin.Page(Handler + "?m=ShowDetails&p=popup-member");
            foreach (string tab in new[] { "GeneralTab", "AddressTab", "RolesTab" })
                Assert.Contains("switchTab('" + tab + "')", popup);
            Assert.Contains("function switchTab(", popup);
            Assert.Contains("function addItem(", popup);
            Assert.Contains("popup-member@example.org", popup);
            Assert.Contains("<option value=\"Authors\">Authors</option>", popup);
            Assert.Contains("?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_a_left.gif", popup);
            // Images are served by GetFile under their resource names, and the first four bytes
            // "GIF8" show that real GIF data comes back.
            var image = m_Admin.Get(Handler + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_a_left.gif");
            Assert.Equal("GIF8", System.Text.Encoding.ASCII.GetString(image.Content.ReadAsByteArrayAsync().Result, 0, 4));
            // An unknown user gets a page that closes the popup.
            Assert.Contains("window.close()", m_Admin.Page(Handler + "?m=ShowDetails&p=nobody"));

            m_Site.CreateMember("popup-o'brien", "popup-Password");
            popup = m_Admin.Page(Handler + "?m=ShowDetails&p=popup-o'brien");
            Assert.Contains("<td>popup-o&#39;brien</td>", popup);
            // The reload URL in the script escapes every punctuation character of the handler path
            // and user name.
            Assert.Contains("location.href = '\\u002fMembershipManagementAjaxHandler\\u002eashx\\u003fm\\u003dShowDetails\\u0026p\\u003dpopup\\u002do\\u0027brien&selElmId='", popup);
        }

        [Fact]
        public void ApplySavesEmailPasswordAndRoles()
        {
            m_Site.CreateMember("apply-member", "apply-Password");
            // Password and Confirmation differ here, so the password stays unchanged (checked
            // below), while email, profile fields and roles are saved.
            var answer = m_Admin.Post(null, Handler + "?m=ShowDetails&p=apply-member", new Dictionary<string, string>
            {
                { "selElmId", "General" }, { "Email", "apply@example.org" }, { "Password", "apply-Changed" }, { "Confirmation", "apply-Other" },
                { "FirstName", "Mia" }, { "LastName", "Four" }, { "Description", "apply \"boss\"" }, { "City", "apply-City" }, { "Phone", "apply-Phone" },
                { "RolesSelectedSave", "Members,Authors" }, { "Apply", "Apply" },
            });
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            string popup = m_Admin.Page(Handler + "?m=ShowDetails&p=apply-member");
            Assert.Contains("Mia Four", popup);
            // The exact rendered markup is matched, including its doubled style attribute.
            Assert.Contains("name=\"City\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"apply-City\"", popup);
            Assert.Contains("value=\"apply-Phone\"", popup);
            Assert.Contains("value=\"apply &quot;boss&quot;\"", popup);
            m_Site.As(null, () =>
            {
                Assert.Equal("apply@example.org", Membership.GetUser("apply-member").Email);
                Assert.Equal(new[] { "Authors", "Members" }, Roles.GetRolesForUser("apply-member").OrderBy(r => r).ToArray());
                Assert.True(Membership.ValidateUser("apply-member", "apply-Password"));
            });
            // With a matching confirmation and OK, the password changes. Logging in with it
            // succeeds only if the constructor sees the redirect, and the roles become exactly
            // Members.
            m_Admin.Post(null, Handler + "?m=ShowDetails&p=apply-member", new Dictionary<string, string>
            {
                { "Email", "apply@changed.example.org" }, { "Password", "apply-Changed" }, { "Confirmation", "apply-Changed" }, { "RolesSelectedSave", "Members" }, { "OK", "OK" },
            });
            new Browser(m_Site, "apply-member", "apply-Changed");
            m_Site.As(null, () =>
            {
                Assert.Equal("apply@changed.example.org", Membership.GetUser("apply-member").Email);
                Assert.Equal(new[] { "Members" }, Roles.GetRolesForUser("apply-member"));
            });
        }

        [Fact]
        public void MemberCollectionCreatesPagesUpdatesAndDeletes()
        {
            m_Site.As(Site.Admin, () =>
            {
                var members = new MemberCollection();
                for (int i = 0; i < 5; i++)
                    members.CreateUser("collection-user" + i, "collection-Password", "collection-" + i + "@example.org");
                var all = members.GetUsers();
                // A fresh collection's count equals the full list, which also holds users made by
                // other tests.
                Assert.Equal(new MemberCollection().GetNumberOfItems(), all.Count);
                Assert.True(Membership.GetUser("collection-user0").IsApproved);

                string[] names = all.Select(u => u.UserName).ToArray();
                // The first argument is a zero-based start index and the second a count: (2,2)
                // gives the third and fourth names.
                Assert.Equal(names.Skip(2).Take(2), members.GetUsers(2, 2).Select(u => u.UserName));
                Assert.Equal(names.Skip(4).Take(2), members.GetUsers(4, 2).Select(u => u.UserName));

                MembershipUser user = Membership.GetUser("collection-user1");
                user.Comment = "collection-comment";
                members.UpdateUser(user);
                Assert.Equal("collection-comment", Membership.GetUser("collection-user1").Comment);
                members.DeleteUser(user);
                Assert.Null(Membership.GetUser("collection-user1"));
            });
        }

        [Fact]
        public void TheResourceNamespaceIsCommonToTheEmbeddedResources()
        {
            Assert.Equal("Coding4Fun.Web.UI.Controls.", ResourceHelper.GetResourceNamespace(typeof(MemberCollection).Assembly, true));
        }
    }
}
