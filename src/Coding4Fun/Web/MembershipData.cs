/*
 * Builds the HTML for a membership administration screen: a user list and a popup page for editing
 * one user. GetMembers returns a table of users, either one page of 20 or every user whose name
 * matches a pattern. Each row comes from GetUser and has a status icon, a link that opens the
 * ShowDetails popup and a delete link. ShowDetails reads the user named in the query string and,
 * on POST, applies the edits to the membership user, its roles and its profile. It then renders a
 * three-tab form that posts back to itself. Role names shown in the lists go through
 * GetLocalizedRoleName, which shares one static ResourceManager across calls.
 */
namespace Coding4Fun.Web
{
	using System;
	using System.Text;
	using System.Web;
	using System.Web.Security;
	using System.Diagnostics;
	using System.Web.Profile;
	using Coding4Fun.Web.UI.Controls.Properties;
	using System.Resources;
	using System.Reflection;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Builds markup only as strings; callers write the returned text into the response. Apart from
	/// the role name lookup, every method reads HttpContext.Current, so it must run inside a
	/// request.
	/// </summary>
	internal class MembershipData
	{
		/// <summary>
		/// Source of users for GetMembers. Each MembershipData instance holds its own collection.
		/// </summary>
		MemberCollection m_Members = new MemberCollection();
		/// <summary>
		/// Static, so it is created once by the first GetLocalizedRoleName call and reused by every
		/// instance after that.
		/// </summary>
		private static ResourceManager m_ResourceManager;

		/// <summary>
		/// The checks run in priority order, and the first match wins. A user who is locked out and
		/// online shows the locked icon. An approved user who is not locked out shows the online or
		/// offline icon.
		/// </summary>
		private string GetImage(MembershipUser user)
		{
			if (user.IsLockedOut) return "images/UserLocked.gif";
			if (!user.IsApproved) return "images/GreyNotApproved.gif";

			if (user.IsOnline)
				return "images/OnlineUser.gif";
			else
				return "images/OfflineUser.gif";
		}

		/// <summary>
		/// pos only decides the stripe colour: even pos gives white (#fff) and odd pos gives grey
		/// (#efefef). GetMembers passes the index in its full list, so when rows are filtered the
		/// stripes follow that index rather than the count of rows shown.
		/// </summary>
		private string GetUser(MembershipUser user, int pos)
		{
			string color;

			if (pos % 2 == 0)
				color = "#fff";
			else
				color = "#efefef";

			// The name link puts the URI-escaped user name into the p parameter and also uses it
			// as the popup window name. The delete link asks for confirmation first. For any other
			// user it calls the client-side ajaxInnerHTML with DelUsers, the escaped name and the
			// memberList target. For the signed-in user's own row it only shows an alert.
			return "<tr>" + 
				"<td style=\"background: " + color + ";\">" + 
				"<img src=\"" + GetImage(user) + "\" alt=\"user\">" +
				"</td>" + 
				"<td style=\"height: 22px;width: 100%; background: " + color + ";\">" + 
				"<a href=\"javascript: var w=window.open('MembershipManagementAjaxHandler.ashx?m=ShowDetails&p=" + 
				System.Uri.EscapeDataString(user.UserName) + "','" + System.Uri.EscapeDataString(user.UserName) + 
				"','width=400, height=425');\">" + HttpUtility.HtmlEncode(user.UserName) + "</a>" +
				"</td>" + 
				"<td style=\"background: " + color + ";text-align:right;\">" +
				"<a href=\"javascript: if(confirm('" + Resources.ReallyDeleteUser + 
				"')){" + (HttpContext.Current.User.Identity.Name != user.UserName ?
				"ajaxInnerHTML('DelUsers', '" + JScriptString(user.UserName) + "', 'memberList');" : "alert('" + Resources.CanNotDeletYourself + "')") + 
				"}\"" +
				"><img src=\"images/delete.gif\" alt\"delete\"/></a>" +
				"</td>" + 
				"</tr>";
		}


		/// <summary>
		/// Wraps script text in CDATA and HTML comment markers. The closing markers are appended
		/// straight after the script, so callers end the script with a newline to put them on their
		/// own line.
		/// </summary>
		private string JScriptBlock(string script)
		{
			return "<script type=\"text/javascript\">\n//<![CDATA[\n<!--\n" + script + "// -->\n//]]>\n</script>";
		}

		private static string JScriptString(string value)
		{
			// Capacity is only a starting size; every escaped character adds six characters.
			StringBuilder result = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (Char.IsLetterOrDigit(c))
					result.Append(c);
				else
					result.AppendFormat("\\u{0:x4}", (int)c);
			}
			return result.ToString();
		}

		private string GetLocalizedRoleName(string roleName)
		{
			// Created lazily on first use. The base name must match the embedded resources in this
			// assembly, or every lookup falls back.
			if (m_ResourceManager == null)
			{
				string baseName = "Coding4Fun.Web.UI.Controls.Properties.Resources";
                Assembly resourceAssembly = Assembly.GetExecutingAssembly();

                m_ResourceManager = new ResourceManager(baseName, resourceAssembly);
			}
			
			// Looks the role name up as a resource key in the current UI culture. A role with no
			// entry, such as "Admin" when the resources have no "Admin" key, is shown as "Admin".
			string localized = m_ResourceManager.GetString(roleName);

			if (localized != null)
				return localized;
			else
				return roleName;
		}

		internal string ShowDetails()
		{
			// The p query value is the user name. It is used for the lookup, the page title and
			// the indexer below.
			HttpRequest request = HttpContext.Current.Request;
			
			// Asks the membership provider for users by name. The result is checked for null or
			// empty before it is used.
			MembershipUserCollection users = Membership.FindUsersByName(request.QueryString["p"]);

			// After a POST, the hidden selElmId field carries the active tab. After the redirect
			// or a Refresh, it comes back in the query string instead. The form value is used only
			// when it is non-empty, so a GET falls through to the query.
			string selElement = String.IsNullOrEmpty(request.Form["selElmId"]) ? request.QueryString["selElmId"] : request.Form["selElmId"];

			// With no tab given anywhere, the General tab is shown open.
			if (String.IsNullOrEmpty(selElement))
				selElement = "General";

			StringBuilder buildString = new StringBuilder();
		
			buildString.Append("<html>");

			buildString.Append("<head>");
			buildString.Append("<title>");
			// The user name comes from the query string, so it is HTML-encoded before it goes into
			// the title.
			buildString.Append(HttpUtility.HtmlEncode(request.QueryString["p"]));
			buildString.Append("</title>");

			buildString.Append("<style type=\"text/css\"/>\n<!--\n");
			buildString.Append("body, td, input\n{\n");
			buildString.Append("font-family: Sergoe, Frutiger, Arial, Helvetica, Sans;");
			buildString.Append("font-size: 11px;");
			buildString.Append("}\n");
			buildString.Append("-->\n</style>");

			buildString.Append("</head>");

			buildString.Append("<body style=\"background:#E0DFE3;margin:0px;border:0px;\">");

			// The form has no action, so Apply and OK post back to this same URL, including p and
			// m.
			buildString.Append("<form method=\"POST\">");
			// Round-trips the active tab, so the POST branch and the button area know which tab to
			// keep open.
			buildString.Append("<input type=\"hidden\" name=\"selElmId\" id=\"selElmId\" value=\"");
			buildString.Append(HttpUtility.HtmlAttributeEncode(selElement));
			buildString.Append("\" />");

			// When no user is found, the popup closes itself and the method returns at once,
			// without rendering the form.
			if (users == null || users.Count == 0)
			{
				buildString.Append("<script type=\"text/javascript\">\n//<![CDATA[\n<!--\n");
				buildString.Append("window.close();");
				buildString.Append("\n// -->\n//]]>\n</script>");

				return buildString.ToString();
			}

			buildString.Append("<script type=\"text/javascript\">\n//<![CDATA[\n<!--\n");
			// Exposes the active tab id to the tab script from the resources, as the variable
			// selElmId.
			buildString.Append("var selElmId = '" + JScriptString(selElement) + "';");
			buildString.Append(Resources.Tabs);
			buildString.Append("\n// -->\n//]]>\n</script>");

			// The indexer picks the entry whose name equals p. The rest of the method assumes that
			// this entry exists.
			MembershipUser user = users[request.QueryString["p"]];

			// Loads the profile for the edited user, not the signed-in administrator, so the reads
			// and the final Save apply to that user.
			ProfileBase profile = ProfileBase.Create(user.UserName, false);
			profile.Initialize(user.UserName, true);

			// Applies posted changes before rendering, so the form below shows the values after
			// the update. Each field is written only when its form key is present, so a field
			// missing from the post keeps its stored value.
			if (request.HttpMethod == "POST")
			{
				
				// A checked checkbox posts its key and an unchecked one does not. Clearing the box
				// on a locked-out user therefore unlocks it. When the user is not locked out, the
				// box is rendered disabled, is never posted, and the user.IsLockedOut test keeps
				// this a no-op.
				if (request.Form["IsLockedOut"] == null && user.IsLockedOut) user.UnlockUser();
				// Only ever sets approval to true. No form field clears it here.
				if (request.Form["IsApproved"] != null) user.IsApproved = true;
				// Profile text is stored HTML-encoded. The inputs below decode it and then encode
				// it again, so "A&B" is stored as A&amp;B and appears in the value attribute as
				// A&amp;B, not A&amp;amp;B.
				if (request.Form["Description"] != null) profile.SetPropertyValue("Description", HttpContext.Current.Server.HtmlEncode(request.Form["Description"]));
				if (request.Form["Phone"] != null) profile.SetPropertyValue("Phone", HttpContext.Current.Server.HtmlEncode(request.Form["Phone"]));
				if (request.Form["Prefix"] != null) profile.SetPropertyValue("Prefix", HttpContext.Current.Server.HtmlEncode(request.Form["Prefix"]));
				if (request.Form["FirstName"] != null) profile.SetPropertyValue("FirstName", HttpContext.Current.Server.HtmlEncode(request.Form["FirstName"]));
				if (request.Form["LastName"] != null) profile.SetPropertyValue("LastName", HttpContext.Current.Server.HtmlEncode(request.Form["LastName"]));
				if (request.Form["AddressLine1"] != null) profile.SetPropertyValue("AddressLine1", HttpContext.Current.Server.HtmlEncode(request.Form["AddressLine1"]));
				if (request.Form["AddressLine2"] != null) profile.SetPropertyValue("AddressLine2", HttpContext.Current.Server.HtmlEncode(request.Form["AddressLine2"]));
				if (request.Form["ZipCode"] != null) profile.SetPropertyValue("ZipCode", HttpContext.Current.Server.HtmlEncode(request.Form["ZipCode"]));
				if (request.Form["City"] != null) profile.SetPropertyValue("City", HttpContext.Current.Server.HtmlEncode(request.Form["City"]));
				if (request.Form["CountryState"] != null) profile.SetPropertyValue("CountryState", HttpContext.Current.Server.HtmlEncode(request.Form["CountryState"]));
				if (request.Form["Country"] != null) profile.SetPropertyValue("Country", HttpContext.Current.Server.HtmlEncode(request.Form["Country"]));


				// A new password is applied only when it is non-empty and matches the confirmation
				// exactly. Otherwise both fields are ignored.
				if (!String.IsNullOrEmpty(request.Form["Password"]) && request.Form["Password"] == request.Form["Confirmation"])
				{
					try
					{
						// ResetPassword returns a freshly generated password, which then serves as
						// the old password for ChangePassword. The current password is never
						// needed. Either call may throw, for example when the provider demands a
						// password answer; the message is then shown in an alert and processing
						// continues.
						string token = user.ResetPassword();
						user.ChangePassword(token, request.Form["Password"]);
					}
					catch(Exception ex)
					{
						buildString.Append("<script type=\"text/javascript\">\n//<![CDATA[\n<!--\n");
						buildString.Append("alert('" + JScriptString(ex.Message) + "');");
						buildString.Append("\n// -->\n//]]>\n</script>");
					}
				}

				// Email is stored HTML-encoded. UpdateUser below persists it together with the
				// approval flag.
				if (request.Form["Email"] != null) user.Email = HttpContext.Current.Server.HtmlEncode(request.Form["Email"]);
				Membership.UpdateUser(user);
				
				try
				{
					
					// This is the comma-separated list of role names from the hidden
					// RolesSelectedSave field rendered in the Roles tab.
					string selectedRoles = request.Form["RolesSelectedSave"];

					string[] usersRoles = Roles.Provider.GetRolesForUser(user.UserName);

					// Roles are replaced, not merged. If the user holds A,B and the post sends
					// "B,C", A and B are removed and then B and C are added. An empty or missing
					// value leaves the user with no roles.
					if (usersRoles.Length > 0)
						Roles.RemoveUserFromRoles(user.UserName, usersRoles);

					if (!String.IsNullOrEmpty(selectedRoles))
					{
						// Split(',') keeps names exactly as they appear between the commas, so a
						// role name containing a comma cannot round-trip.
						string[] newRoles = selectedRoles.Split(',');
						Roles.AddUserToRoles(user.UserName, newRoles);
					}

					Membership.UpdateUser(user);

				}
				catch (Exception ex)
				{
					// Role failures are traced and shown as an alert. The profile is still saved
					// after them.
					Trace.Write(ex.Message);
					buildString.Append(JScriptBlock("alert('" + JScriptString(ex.Message) + "');\n"));
				}

				profile.Save();

				// OK closes the popup after saving. Apply redirects back to the page so the
				// refreshed values load with a GET, and a browser refresh then does not resend the
				// form.
				if (request.Form["OK"] != null)
				{
					buildString.Append("<script type=\"text/javascript\">\n//<![CDATA[\n<!--\n");
					buildString.Append("window.close();");
					buildString.Append("\n// -->\n//]]>\n</script>");
				}
				else
				{
					buildString.Append("<script type=\"text/javascript\">\n//<![CDATA[\n<!--\n");
					// Drops the old tab parameter, and anything after it, before appending the
					// current one. For example, ...&p=bob&selElmId=Roles with Address active
					// becomes ...&p=bob&selElmId=Address.
					if (request.RawUrl.IndexOf("&selElmId=") > -1)
					{
						string rawUrl = request.RawUrl.Substring(0, request.RawUrl.IndexOf("&selElmId="));

						buildString.Append("location.href = '" + JScriptString(rawUrl) + "&selElmId=" + JScriptString(selElement) + "';");
					}
					else
					{
						// With no tab parameter in the URL yet, one is appended. This relies on
						// RawUrl already having a query string, so that & is valid.
						buildString.Append("location.href = '" + JScriptString(request.RawUrl) + "&selElmId=" + JScriptString(selElement) + "';");
					}
					
					buildString.Append("\n// -->\n//]]>\n</script>");
				}

			}

			

			// Hier beginnt das Formular 

			buildString.Append("<div style=\"position: absolute; left: 0px; top: 26px; width: 100%; text-align: center; padding: 5px;\"> ");

			buildString.Append("\n<div style=\"position: absolute; left: 5px; top: 1px; text-align: left; border: 1px solid #919B9C; background-color: #FCFCFE; height: 360px; padding: 7px;\">");

			// --------

			// Der erste Tab GENERAL anfang

			string name = "General";

			// Each tab header is an absolutely positioned div placed 21px above the panel, stepped
			// 80px to the right: -1, 80, then 160. The selected tab uses the tab_a_ images, and
			// the others use tab_. Images are fetched from this same handler path with m=GetFile
			// and the embedded resource name.
			buildString.Append("\n<div onclick=\"switchTab(this.id)\" id=\"" + name + "Tab\" style=\"width: 80px; position: absolute; top:-21px; left:-1px; background-image: url('" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "bg.gif');\">");
			buildString.Append("\n<table width=\"80\" cellspacing=\"0\" cellpadding=\"0\" style=\"\">");

			buildString.Append("<tr>");

			buildString.Append("<td>");
			buildString.Append("<img id=\"" + name + "Left\" src=\"" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "left.gif\" alt=\"user\" />");
			buildString.Append("</td>");

			buildString.Append("<td style=\"text-align: center;\">");
			buildString.Append("<a href=\"javascript: switchTab('" + name + "Tab');\" style=\"color: #000; text-decoration: none;\">");
			buildString.Append(Resources.General);
			buildString.Append("</a></td>");


			buildString.Append("<td align=\"right\">");
			buildString.Append("<img  id=\"" + name + "Right\" src=\"" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "right.gif\" alt=\"user\" />");
			buildString.Append("</td>");

			buildString.Append("</tr>");

			buildString.Append("</table>");

			buildString.Append("</div>");

			// Only the selected tab's panel is visible. The tab script switches between them by
			// element id.
			buildString.Append("\n<div id=\"" + name + "\" style=\"" + (selElement == "General" ? "display: block; " : "display: none; ") + "width:375px;\">");
			
			buildString.Append("\n<table width=\"100%\" style=\"\">");
			
			buildString.Append("<tr>");
			buildString.Append("<td>");
			buildString.Append("<img src=\"" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.user.gif\" alt=\"user\" />");
			buildString.Append("</td>");
			buildString.Append("<td>");
			buildString.Append(HttpUtility.HtmlEncode(user.UserName));
			buildString.Append("</td>");
			buildString.Append("</tr>");
			buildString.Append("<tr>");
			buildString.Append("<td colspan=\"2\">");
			buildString.Append("&nbsp;");
			buildString.Append("</td>");
			buildString.Append("</tr>");



			// Reused for each of the three name parts. A null part is skipped, so a missing prefix
			// leaves no leading space.
			object profileData;

			buildString.Append("<tr>");
			buildString.Append("<td>");
			buildString.Append(Resources.FullName);
			buildString.Append("</td>");

			buildString.Append("<td>");
			// Values are appended as stored. Anything saved through this form is already
			// HTML-encoded.
			profileData = profile.GetPropertyValue("Prefix");
			if (profileData != null)
				buildString.Append(profileData + " ");

			profileData = profile.GetPropertyValue("FirstName");
			if (profileData != null)
				buildString.Append(profileData + " ");

			profileData = profile.GetPropertyValue("LastName");
			if (profileData != null)
				buildString.Append(profileData + " ");

			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td>");
			buildString.Append(Resources.Description);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"Description\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["Description"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td>");
			buildString.Append(Resources.Email);
			buildString.Append("</td>");
			buildString.Append("<td><input style=\"font-size: 11px;\" name=\"Email\" type=\"text\" style=\"width: 100%;\" value=\"" + user.Email + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td colspan=\"2\">");
			buildString.Append("<hr style=\"height: 1px;\" />");
			buildString.Append("</td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td colspan=\"2\">");
			// The box is enabled and checked only while the user is locked out. Unchecking it and
			// submitting triggers UnlockUser in the POST branch.
			buildString.Append("<input type=\"checkbox\" name=\"IsLockedOut\" " + (user.IsLockedOut ? "" : "disabled ") + (user.IsLockedOut ? "checked " : "") + "/><label for=\"IsLockedOut\" " + (user.IsLockedOut ? "" : "disabled ") + "/>");
			buildString.Append(Resources.IsLockedOut);
			buildString.Append("</label></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td colspan=\"2\">");
			buildString.Append("&nbsp;");
			buildString.Append("</td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.LastLockoutDate);
			buildString.Append("</td>");
			buildString.Append("<td width=\"100%\">");
			// The date cell stays empty when the year is 1754. Otherwise it shows the short date
			// and the long time, using the server culture.
			if (user.LastLockoutDate.Year != 1754)
			buildString.Append(user.LastLockoutDate.ToShortDateString() + " " + user.LastLockoutDate.ToLongTimeString());
			buildString.Append("</td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.LastPasswordChangedDate);
			buildString.Append("</td>");
			buildString.Append("<td width=\"100%\">");
			if (user.LastPasswordChangedDate.Year != 1754)
			buildString.Append(user.LastPasswordChangedDate.ToShortDateString() + " " + user.LastPasswordChangedDate.ToLongTimeString());
			buildString.Append("</td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.LastLoginDate);
			buildString.Append("</td>");
			buildString.Append("<td width=\"100%\">");
			if (user.LastLoginDate.Year != 1754)
			buildString.Append(user.LastLoginDate.ToShortDateString() + " " + user.LastLoginDate.ToLongTimeString());
			buildString.Append("</td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.LastActivityDate);
			buildString.Append("</td>");
			buildString.Append("<td width=\"100%\">");
			if (user.LastActivityDate.Year != 1754)
			buildString.Append(user.LastActivityDate.ToShortDateString() + " " + user.LastActivityDate.ToLongTimeString());
			buildString.Append("</td>");
			buildString.Append("</tr>");
			
			buildString.Append("<tr>");
			buildString.Append("<td colspan=\"2\">");
			buildString.Append("&nbsp;");
			buildString.Append("</td>");
			buildString.Append("</tr>");

			// The password inputs are rendered only when the provider stores passwords in clear
			// text or does not require a question and answer. The POST branch acts only on a
			// non-empty Password field.
			if (Membership.Provider.PasswordFormat == MembershipPasswordFormat.Clear || !Membership.Provider.RequiresQuestionAndAnswer)
			{
                buildString.Append("<tr>");
                buildString.Append("<td>");
                buildString.Append(Resources.Password);
                buildString.Append("</td>");
                buildString.Append("<td><input style=\"font-size: 11px;\" name=\"Password\" type=\"password\" style=\"width: 100%;\" value=\"\" /></td>");
                buildString.Append("</tr>");

                buildString.Append("<tr>");
                buildString.Append("<td>");
                buildString.Append(Resources.Confirmation);
                buildString.Append("</td>");
                buildString.Append("<td><input style=\"font-size: 11px;\" name=\"Confirmation\" type=\"password\" style=\"width: 100%;\" value=\"\" /></td>");
                buildString.Append("</tr>");
            }

			buildString.Append("</table>");

			buildString.Append("</div>");
			
			// Der erste Tab GENERAL ende

			// ----------

			// Der zweite Tab ADRESSE anfang


			name = "Address";

			// This is the second tab header, 80px to the right of General. It uses the same image
			// naming and the same switchTab call.
			buildString.Append("<div onclick=\"switchTab(this.id)\" id=\"" + name + "Tab\" style=\"width: 80px; position: absolute; top:-21px; left: 80px; background-image: url('" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "bg.gif');\">");
			buildString.Append("<table width=\"80\" cellspacing=\"0\" cellpadding=\"0\" style=\"\">");

			buildString.Append("<tr>");

			buildString.Append("<td>");
			buildString.Append("<img id=\"" + name + "Left\" src=\"" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "left.gif\" alt=\"user\" />");
			buildString.Append("</td>");

			buildString.Append("<td style=\"text-align: center;\">");
			buildString.Append("<a href=\"javascript: switchTab('" + name + "Tab');\" style=\"color: #000; text-decoration: none;\">");
			buildString.Append(Resources.Address);
			buildString.Append("</a></td>");


			buildString.Append("<td style=\"text-align:right;\">");
			buildString.Append("<img  id=\"" + name + "Right\" src=\"" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "right.gif\" alt=\"user\" />");
			buildString.Append("</td>");

			buildString.Append("</tr>");

			buildString.Append("</table>");

			buildString.Append("</div>");

			// A non-selected panel is hidden with display: none. The selected one gets no display
			// rule and shows by default.
			buildString.Append("<div id=\"" + name + "\" style=\"" + (selElement == name ? "" : "display: none; ") + "; width:375px;\">");
			
			buildString.Append("<table width=\"100%\" style=\"\">");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.Prefix);
			buildString.Append("</td>");
			// The same decode-then-encode step as Description, so stored encoded text is not
			// encoded twice in the value attribute.
			buildString.Append("<td width=\"100%\"><input name=\"Prefix\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["Prefix"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.FirstName);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"FirstName\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["FirstName"])) + "\" /></td>");
			buildString.Append("</tr>");
			
			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.LastName);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"LastName\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["LastName"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td colspan=\"2\">");
			buildString.Append("&nbsp;");
			buildString.Append("</td>");
			buildString.Append("</tr>");


			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.AddressLine1);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"AddressLine1\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["AddressLine1"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.AddressLine2);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"AddressLine2\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["AddressLine2"]))+ "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.ZipCode);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"ZipCode\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["ZipCode"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.City);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"City\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["City"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.CountryState);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"CountryState\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["CountryState"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.Country);
			buildString.Append("</td>");
			buildString.Append("<td><input name=\"Country\" style=\"font-size: 11px;\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["Country"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td colspan=\"2\">");
			buildString.Append("&nbsp;");
			buildString.Append("</td>");
			buildString.Append("</tr>");

			buildString.Append("<tr>");
			buildString.Append("<td style=\"white-space: nowrap;\">");
			buildString.Append(Resources.Phone);
			buildString.Append("</td>");
			buildString.Append("<td><input style=\"font-size: 11px;\" name=\"Phone\" type=\"text\" style=\"width: 100%;\" value=\"" + HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Server.HtmlDecode((string)profile["Phone"])) + "\" /></td>");
			buildString.Append("</tr>");

			buildString.Append("</table>");

			buildString.Append("</div>");

			// Der zweite Tab ADRESSE ende

			// ----------

			// Der dritte Tab ROLLEN anfang


			name = "Roles";


			// This is the third tab header, at 160px. Its panel holds the role switch box.
			buildString.Append("\n<div id=\"" + name + "Tab\" onclick=\"switchTab(this.id)\" id=\"" + name + "Tab\" style=\"width: 80px; position: absolute; top:-21px; left:160px; background-image:url('" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "bg.gif');\">");
			buildString.Append("\n<table width=\"80\" cellspacing=\"0\" cellpadding=\"0\" style=\"\">");

			buildString.Append("<tr>");

			buildString.Append("<td>");
			buildString.Append("<img id=\"" + name + "Left\" src=\"" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "left.gif\" alt=\"user\" />");
			buildString.Append("</td>");

			buildString.Append("<td style=\"text-align: center;\">");
			buildString.Append("<a href=\"javascript: switchTab('" + name + "Tab');\" style=\"color: #000; text-decoration: none;\">");
			buildString.Append(Resources.Roles);
			buildString.Append("</a></td>");


			buildString.Append("<td style=\"text-align: right;\">");
			buildString.Append("<img  id=\"" + name + "Right\" src=\"" + HttpContext.Current.Request.Path + "?m=GetFile&p=Coding4Fun.Web.UI.Controls.Images.tab_" + (selElement == name ? "a_" : "") + "right.gif\" alt=\"user\" />");
			buildString.Append("</td>");

			buildString.Append("</tr>");

			buildString.Append("</table>");

			buildString.Append("</div>");

			buildString.Append("\n<div id=\"" + name + "\" style=\"" + (selElement == name ? "" : "display: none; ") + "; width:375px;\">");
			
			

			// This is the prefix for every element id and name in the switch box.
			// RolesSelectedSave, read in the POST branch, is built from it.
			string elementId = "Roles";


			// The roles are read after any POST changes above, so the lists reflect the saved
			// assignment.
			string[] roles = Roles.Provider.GetAllRoles();
			string[] userRoles = Roles.Provider.GetRolesForUser(user.UserName);

			buildString.Append("\n<table border=\"0\">\n");
			buildString.Append("<tr>\n");

			buildString.Append("<td>");
			buildString.Append(Resources.Available);
			buildString.Append("<br/><input style=\"display: none;\" name=\"" + elementId + "AvailableSelect\" onkeyup=\"findAvailable('" + elementId + "')\" type=\"text\" id=\"" + elementId + "AvailableSelect\" style=\"width: 130px;\" /></td>\n");

			buildString.Append("<td>&nbsp;</td>\n");
			buildString.Append("<td>&nbsp;</td>\n");
			buildString.Append("<td>&nbsp;</td>\n");
			buildString.Append("<td>");
			buildString.Append(Resources.Selected);
			buildString.Append("<br/><input style=\"display: none;\" name=\"" + elementId + "SelectedSelect\" onkeyup=\"findSelected('" + elementId + "')\" type=\"text\" id=\"" + elementId + "SelectedSelect\" style=\"width: 130px;\" />");
			buildString.Append("</td>\n");
			buildString.Append("</tr>\n");

			buildString.Append("<tr>\n");
			buildString.Append("<td>");
			// The available list holds every role the user does not have. The nested loop compares
			// names exactly and case-sensitively.
			buildString.Append("<select name=\"" + elementId + "Available\" onchange=\"displayAvailable('" + elementId + "');\" size=\"10\" id=\"" + elementId + "Available\" style=\"border: 1px solid #c0c0c0; height: 200px; width: 130px;\" title=\"dubbleclick an item to add it \" ondblclick=\"addItem('" + elementId + "')\">");

			for (int roleNum = 0; roleNum < roles.Length; roleNum++)
			{
				bool inRole = false;
				for (int userRoleNum = 0; userRoleNum < userRoles.Length; userRoleNum++)
				{
					if (roles[roleNum] == userRoles[userRoleNum]) inRole = true;
				}
				if (!inRole)
				{
					// The option value is the raw role name that gets saved. Only the display text
					// is localized.
					buildString.Append("<option value=\"" + roles[roleNum] + "\">" + GetLocalizedRoleName(roles[roleNum]) + "</option>");
				}
			}
			// Pads with blank options, one for each role the user holds. If the user has B out of
			// roles A, B and C, this list is A, C and one blank, giving three entries.
			for (int userRoleNum = 0; userRoleNum < userRoles.Length; userRoleNum++)
			{
				buildString.Append("<option value=\"\"></option>");
			}

			buildString.Append("</select>");
			buildString.Append("</td>\n");

			buildString.Append("<td width=\"50\" style=\"text-align: center\">");
			buildString.Append("<input type=\"button\" style=\"display: none;\" name=\"" + elementId + "AvailableUp\" value=\"/\\\" onclick=\"moveAvailableUp('" + elementId + "');\" />");
			buildString.Append("<br/><input type=\"button\" name=\"" + elementId + "AvailableDown\" style=\"display: none;\" value=\"\\/\" onclick=\"moveAvailableDown('" + elementId + "');\" />");
			buildString.Append("</td>\n");

			buildString.Append("\n<td width=\"50\" style=\"text-align: center\">");
			buildString.Append("\n<input name=\"" + elementId + "AddAll\" title=\"" + Resources.AddAll + "\" onclick=\"addAllItems('" + elementId + "')\" style=\"width: 40px;\" type=\"button\" id=\"" + elementId + "AddAll\" value=\"&gt;&gt;\" />");
			buildString.Append("<br/>\n<input name=\"add\" title=\"" + Resources.AddSelected + "\" onClick=\"addItem('" + elementId + "')\" style=\"width: 40px;\" type=\"button\" id=\"" + elementId + "Add\" value=\"&gt;\" />");
			buildString.Append("<br/>\n<input name=\"" + elementId + "Del\" title=\"" + Resources.RemoveSelected + "\" onclick=\"delItem('" + elementId + "')\" style=\"width: 40px;\" type=\"button\" id=\"" + elementId + "Del\" value=\"&lt;\" />");
			buildString.Append("<br/>\n<input name=\"" + elementId + "DelAll\" title=\"" + Resources.RemoveAll + "\" onclick=\"delAllItems('" + elementId + "')\" style=\"width: 40px;\" type=\"button\" id=\"" + elementId + "DelAll\" value=\"&lt;&lt;\" />");
			
			// The hidden field starts as the user's current roles joined by commas, for example
			// "A,B", or empty when there are none. Whatever this field holds on submit replaces
			// the user's roles.
			buildString.Append("\n\n<input name=\"" + elementId + "SelectedSave\" type=\"hidden\" id=\"" + elementId + "SelectedSave\" value=\"");
						
			string save = "";
			for (int tnum = 0; tnum < userRoles.Length; tnum++)
			{
				// No comma is added after the last entry, so ["A","B"] gives "A,B".
				save += userRoles[tnum] + ((tnum + 1) == userRoles.Length? "" : ",");
			}

			buildString.Append(save);

			buildString.Append("\" />\n");


			buildString.Append("</td>\n");

			buildString.Append("<td width=\"50\" style=\"text-align: center\"><input style=\"display: none;\" type=\"button\" name=\"Submit\" value=\"/\\\" onclick=\"moveSelectedUp('" + elementId + "');\" />");
			buildString.Append("<br/><input style=\"display: none;\" type=\"button\" name=\"" + elementId + "SelectedDown\" value=\"\\/\" onclick=\"moveSelectedDown('" + elementId + "');\" />");
			buildString.Append("</td>\n");

			buildString.Append("<td>");
			buildString.Append("<select name=\"" + elementId + "Selected\" onchange=\"displaySelected('" + elementId + "');\" size=\"10\" id=\"" + elementId + "Selected\" style=\"height: 200px; border: 1px solid #c0c0c0; width: 130px;\" title=\"dubbleclick an item to delete it\" ondblclick=\"delItem('" + elementId + "')\">");
			// The selected list holds the user's current roles, localized for display in the same
			// way.
			for (int tnum = 0; tnum < userRoles.Length; tnum++)
			{
				buildString.Append("<option value=\"" + userRoles[tnum] + "\">" + GetLocalizedRoleName(userRoles[tnum]) + "</option>");
			}
			
			// Pads up to the total role count. In the A, B, C example it holds B and two blanks.
			// If the user holds more roles than exist in total, the count is negative and no
			// padding is added.
			for (int tnum = 0; tnum < (roles.Length - userRoles.Length); tnum++)
			{
				buildString.Append("<option value=\"\"></option>");
			}
			
			buildString.Append("</select>");
			buildString.Append("</td>\n");

			buildString.Append("</tr>\n");
			buildString.Append("</table>\n");

			// The switch box script comes from the resources and is emitted after both lists, so
			// their elements exist when it runs.
			buildString.Append(JScriptBlock(Resources.SwitchBoxScript));

			buildString.Append("</div>");

			buildString.Append("</div>");

			// Der dritte Tab ROLLEN ende

			// Der ButtonBereich anfang

			buildString.Append("<div style=\"font-size: 11px; position: absolute; left: 0px; top: 380px; width: 395px; text-align: right;\">");
			// Refresh reloads the page with a GET. It strips any old tab parameter and appends the
			// value of the hidden selElmId input, read when the button is clicked.
			if (request.RawUrl.IndexOf("&selElmId=") > -1)
			{
				string rawUrl = request.RawUrl.Substring(0, request.RawUrl.IndexOf("&selElmId="));

				buildString.Append("<input type=\"button\" style=\"width: 80px;\" value=\"" + Resources.Refresh + "\" OnClick=\"location.href = '" + JScriptString(rawUrl) + "&selElmId=' + document.getElementById('selElmId').value;\" />");
			}
			else
				buildString.Append("<input type=\"button\" style=\"width: 80px;\" value=\"" + Resources.Refresh + "\" OnClick=\"location.href = '" + JScriptString(request.RawUrl) + "&selElmId=' + document.getElementById('selElmId').value;\" />");

			// Cancel closes the popup without posting, so nothing is saved.
			buildString.Append("<input type=\"button\" style=\"width: 80px;\" value=\"" + Resources.Cancle + "\" OnClick=\"window.close();\" />");
			// Apply and OK both submit the form. The POST branch checks whether the OK key is
			// present to decide between closing and redirecting.
			buildString.Append("<input type=\"submit\" style=\"width: 80px;\" name=\"Apply\" value=\"" + Resources.Apply + "\" />");
			buildString.Append("<input type=\"submit\" style=\"width: 80px;\" name=\"OK\" value=\"" + Resources.OK + "\" />");
			buildString.Append("</div>");

			// Der ButtonBereich ende        


			buildString.Append("</div>");
			
			// Hier endet das Formular 

			buildString.Append("</form>");
			buildString.Append("</body>");

			buildString.Append("</html>");

			return buildString.ToString();
		}

		/// <summary>
		/// Zeigt die Benutzer an
		/// </summary>
		/// <returns>gibt die Liste der Benutzer als HTML code zurueck</returns>
		internal string GetMembers(string pattern, int page)
		{ 
			// This is the page size for the unfiltered list only. Pattern searches return every
			// match.
			int MaxRowCount = 20;

			StringBuilder buildString = new StringBuilder();

			buildString.Append("<table cellspacing=\"0\" cellpadding=\"1\" width=\"383\">");

			Collection<MembershipUser> items;

			if (string.IsNullOrEmpty(pattern))
			{
				// Pages are numbered from 1. Page 1 asks for users 0 to 19, and page 3 starts at
				// index 40.
				items = m_Members.GetUsers((page - 1) * MaxRowCount, MaxRowCount);

				for (int pos = 0; pos < items.Count; pos++)
				{
					buildString.Append(GetUser(items[pos], pos));
				}
			}
			else
			{
				// A leading * makes the search a suffix match on the rest of the pattern. "*son"
				// matches "Jackson", and "*" alone matches every user.
				if (pattern.StartsWith("*"))
				{
					items = m_Members.GetUsers();
					
					for (int pos = 0; pos < items.Count; pos++)
					{
						// Both sides are lower-cased with the invariant culture, so the comparison
						// ignores case in the same way on every server.
						if (items[pos].UserName.ToLowerInvariant().EndsWith(pattern.ToLowerInvariant().Substring(1)))
						{
							buildString.Append(GetUser(items[pos], pos));
						}
					}

				}
				else
				{
					// Without a *, the pattern is a prefix match, so "ja" matches "Jackson" but
					// not "Raja".
					items = m_Members.GetUsers();

					for (int pos = 0; pos < items.Count; pos++)
					{
						if (items[pos].UserName.ToLowerInvariant().StartsWith(pattern.ToLowerInvariant()))
						{
							buildString.Append(GetUser(items[pos], pos));
						}
					}
				}
			}


			// An empty result still yields a valid, empty table element.
			buildString.Append("</table>");

			return buildString.ToString();		
		}
	}
}
