using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Security;
using System.Web.Utilities;
using Xunit;

namespace Coding4Fun.Web.Tests
{
    [Collection("site")]
    public class MembershipTests
    {
        const string Handler = "MembershipManagementAjaxHandler.ashx";
        readonly Site m_Site;
        readonly Browser m_Admin;

        public MembershipTests(Site site)
        {
            m_Site = site;
            m_Admin = new Browser(site, Site.Admin, Site.AdminPassword);
        }

        [Fact]
        public void AdministratorsSeeTheListAndSearchByPrefixAndSuffix()
        {
            m_Site.CreateMember("m1-anna", "m1-Password");
            m_Site.CreateMember("m1-bert", "m1-Password");
            m_Site.CreateMember("m1-zora", "m1-Password", "Members");
            string page = m_Admin.Page("Members.aspx");
            Assert.Contains("var url='/" + Handler + "';", page);
            Assert.Contains("function ajaxInnerHTML(", page);
            Assert.Contains("ajaxInnerHTML('GetUsers', '', 'memberList')", page);

            string all = m_Admin.Page(Handler + "?m=GetUsers&p=");
            Assert.Contains(">m1-anna</a>", all);
            Assert.Contains(">admin</a>", all);
            string prefix = m_Admin.Page(Handler + "?m=GetUsers&p=M1-B");
            Assert.Contains(">m1-bert</a>", prefix);
            Assert.DoesNotContain("m1-anna", prefix);
            string suffix = m_Admin.Page(Handler + "?m=GetUsers&p=*ra");
            Assert.Contains(">m1-zora</a>", suffix);
            Assert.DoesNotContain("m1-bert", suffix);

            var member = new Browser(m_Site, "m1-zora", "m1-Password");
            Assert.Equal(HttpStatusCode.Found, member.Get("Members.aspx").StatusCode);
            Assert.Equal("", member.Page(Handler + "?m=GetUsers&p="));
            Assert.Equal(HttpStatusCode.Found, new Browser(m_Site).Get("Members.aspx").StatusCode);
        }

        [Fact]
        public void AnAdministratorDeletesAMemberButNotHimself()
        {
            m_Site.CreateMember("m2-o'gone", "m2-Password");
            string all = m_Admin.Page(Handler + "?m=GetUsers&p=");
            Assert.Contains(">m2-o&#39;gone</a>", all);
            Assert.Contains("ajaxInnerHTML('DelUsers', 'm2\\u002do\\u0027gone', 'memberList');", all);
            Assert.Contains("alert('You can not delete yourself.')", all);
            Assert.DoesNotContain("'DelUsers', 'admin'", all);
            Assert.Contains("m2-o&#39;gone", m_Admin.Page(Handler + "?m=DelUsers&p=m2-o'gone"));
            string after = m_Admin.Post(null, Handler + "?m=DelUsers&p=m2-o'gone", new Dictionary<string, string>()).Content.ReadAsStringAsync().Result;
            Assert.DoesNotContain("m2-o", after);
            Assert.Contains(">admin</a>", after);
        }

        [Fact]
        public void TheDetailsPopupShowsThreeTabsWithServedImages()
        {
            m_Site.CreateMember("m3-member", "m3-Password", "Authors");
            string popup = m_Admin.Page(Handler + "?m=ShowDetails&p=m3-member");
            foreach (string tab in new[] { "GeneralTab", "AddressTab", "RolesTab" })
                Assert.Contains("switchTab('" + tab + "')", popup);
            Assert.Contains("function switchTab(", popup);
            Assert.Contains("function addItem(", popup);
            Assert.Contains("m3-member@example.org", popup);
            Assert.Contains("<option value=\"Authors\">Authors</option>", popup);
            Assert.Contains("?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_a_left.gif", popup);
            var image = m_Admin.Get(Handler + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_a_left.gif");
            Assert.Equal("GIF8", System.Text.Encoding.ASCII.GetString(image.Content.ReadAsByteArrayAsync().Result, 0, 4));
            Assert.Contains("window.close()", m_Admin.Page(Handler + "?m=ShowDetails&p=nobody"));

            m_Site.CreateMember("m3-o'brien", "m3-Password");
            popup = m_Admin.Page(Handler + "?m=ShowDetails&p=m3-o'brien");
            Assert.Contains("<td>m3-o&#39;brien</td>", popup);
            Assert.Contains("location.href = '\\u002fMembershipManagementAjaxHandler\\u002eashx\\u003fm\\u003dShowDetails\\u0026p\\u003dm3\\u002do\\u0027brien&selElmId='", popup);
        }

        [Fact]
        public void ApplySavesEmailPasswordAndRoles()
        {
            m_Site.CreateMember("m4-member", "m4-Password");
            var answer = m_Admin.Post(null, Handler + "?m=ShowDetails&p=m4-member", new Dictionary<string, string>
            {
                { "selElmId", "General" }, { "Email", "m4@example.org" }, { "Password", "m4-Changed" }, { "Confirmation", "m4-Other" },
                { "FirstName", "Mia" }, { "LastName", "Four" }, { "Description", "m4 \"boss\"" }, { "City", "m4-City" }, { "Phone", "m4-Phone" },
                { "RolesSelectedSave", "Members,Authors" }, { "Apply", "Apply" },
            });
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            string popup = m_Admin.Page(Handler + "?m=ShowDetails&p=m4-member");
            Assert.Contains("Mia Four", popup);
            Assert.Contains("name=\"City\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"m4-City\"", popup);
            Assert.Contains("value=\"m4-Phone\"", popup);
            Assert.Contains("value=\"m4 &quot;boss&quot;\"", popup);
            m_Site.As(null, () =>
            {
                Assert.Equal("m4@example.org", Membership.GetUser("m4-member").Email);
                Assert.Equal(new[] { "Authors", "Members" }, Roles.GetRolesForUser("m4-member").OrderBy(r => r).ToArray());
                Assert.True(Membership.ValidateUser("m4-member", "m4-Password"));
            });
            m_Admin.Post(null, Handler + "?m=ShowDetails&p=m4-member", new Dictionary<string, string>
            {
                { "Email", "m4@changed.example.org" }, { "Password", "m4-Changed" }, { "Confirmation", "m4-Changed" }, { "RolesSelectedSave", "Members" }, { "OK", "OK" },
            });
            new Browser(m_Site, "m4-member", "m4-Changed");
            m_Site.As(null, () =>
            {
                Assert.Equal("m4@changed.example.org", Membership.GetUser("m4-member").Email);
                Assert.Equal(new[] { "Members" }, Roles.GetRolesForUser("m4-member"));
            });
        }

        [Fact]
        public void MemberCollectionCreatesPagesUpdatesAndDeletes()
        {
            m_Site.As(Site.Admin, () =>
            {
                var members = new MemberCollection();
                for (int i = 0; i < 5; i++)
                    members.CreateUser("m5-user" + i, "m5-Password", "m5-" + i + "@example.org");
                var all = members.GetUsers();
                Assert.Equal(new MemberCollection().GetNumberOfItems(), all.Count);
                Assert.True(Membership.GetUser("m5-user0").IsApproved);

                string[] names = all.Select(u => u.UserName).ToArray();
                Assert.Equal(names.Skip(2).Take(2), members.GetUsers(2, 2).Select(u => u.UserName));
                Assert.Equal(names.Skip(4).Take(2), members.GetUsers(4, 2).Select(u => u.UserName));

                MembershipUser user = Membership.GetUser("m5-user1");
                user.Comment = "m5-comment";
                members.UpdateUser(user);
                Assert.Equal("m5-comment", Membership.GetUser("m5-user1").Comment);
                members.DeleteUser(user);
                Assert.Null(Membership.GetUser("m5-user1"));
            });
        }

        [Fact]
        public void TheResourceNamespaceIsCommonToTheEmbeddedResources()
        {
            Assert.Equal("Coding4Fun.Web.UI.Controls.", ResourceHelper.GetResourceNamespace(typeof(MemberCollection).Assembly, true));
        }
    }
}
