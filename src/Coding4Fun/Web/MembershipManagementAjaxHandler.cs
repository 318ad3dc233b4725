/*
 * Serves the AJAX calls of the membership management control, but only for signed-in users in the
 * administrators role. The query string "m" picks an action and "p" carries its argument: deleting
 * a user, listing users by search text and page, showing details, or streaming an embedded image
 * as GIF. The HTML comes from MembershipData, and every admin request is ended once its action has
 * run.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.Cryptography;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace Coding4Fun.Web
{
    public class MembershipManagementAjaxHandler : IHttpHandler
    {
        #region Configuration
        private const string m_AdminRole = "Administrators";
        #endregion

        /// <summary>
        /// True lets ASP.NET reuse one instance for many requests, which works because the class
        /// holds no per-request fields.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            bool isAdmin = false;
            // Role names are matched by exact, case-sensitive comparison; users who are not
            // administrators get an empty response.
            foreach (string role in Roles.GetRolesForUser(HttpContext.Current.User.Identity.Name))
            {
                if (role == m_AdminRole)
                {
                    isAdmin = true;
                    break;
                }
            }
            if (isAdmin)
            {
                string mode = context.Request.QueryString["m"];
                string param = context.Request.QueryString["p"];

                MembershipData md = new MembershipData();
                switch (mode)
                {
                    case "DelUsers":
                        // Deletion happens only on POST, but the full list ("*", page 0) is
                        // returned for any method.
                        if (context.Request.HttpMethod == "POST")
                            Membership.DeleteUser(param);
                        context.Response.Write(md.GetMembers("*", 0));
                        break;
                    case "GetUsers":
                        string search = param;
                        int page = 1;
                        int parsedPage;

                        // A parameter like "jo|3" gives search "jo" and page 3; "jo|x" keeps the
                        // whole "jo|x" as search text on page 1.
                        if (param.IndexOf("|") > -1 && int.TryParse(param.Split('|')[1], out parsedPage))
                        {
                            search = param.Split('|')[0];
                            page = parsedPage;
                        }

                        context.Response.Write(md.GetMembers(search, page));
                        break;
                    case "ShowDetails":
                        context.Response.Write(md.ShowDetails());
                        break;
                    case "GetFile":
                        Assembly assembly = Assembly.GetExecutingAssembly();
                        // "p" names a manifest resource of this assembly, which is decoded as an
                        // image and re-encoded as GIF.
                        using (Stream stream = assembly.GetManifestResourceStream(param))
                        using (System.Drawing.Image img = System.Drawing.Image.FromStream(stream))
                            img.Save(context.Response.OutputStream, ImageFormat.Gif);

                        context.Response.End();
                        break;
                }
                // Ends the response for every mode, including unknown ones, which write nothing.
                context.Response.End();
            }
        }
    }
}
