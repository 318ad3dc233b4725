/*
 * Renders a member search box and list panel for administrators, and fills the list from the AJAX
 * handler. Before rendering, it emits a script block that sets the handler's URL and adds the
 * embedded AJAX script. Each keystroke in the box sends GetUsers with the typed text and puts the
 * reply into the memberList div.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.Utilities;

namespace Coding4Fun.Web.UI.Controls
{
    public class MembershipManagement : Control
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (!Page.ClientScript.IsClientScriptBlockRegistered("Ajax"))
            {
                // Registered under type MembershipManagement and key "Ajax", the url variable is
                // declared before the script that follows it.
                Page.ClientScript.RegisterClientScriptBlock(typeof(MembershipManagement), "Ajax", "<script type=\"text/javascript\">\n//<![CDATA[\n<!--\nvar url='" + ResolveUrl("~/MembershipManagementAjaxHandler.ashx") + "';" + Properties.Resources.AJAX + "// -->\n//]]>\n</script>");
            }
        }


        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);


            // Outside the designer, non-administrators are redirected to the site root before any
            // markup is written.
            if (!DesignMode && !Page.User.IsInRole("Administrators"))
            {
                Page.Response.Redirect("~/");
                return;
            }

            writer.Write("<div style=\"padding: 10px; width: 400px; background:#E0DFE3; border: 1px solid #c0c0c0;\">");
            writer.Write("<div style=\"padding-top: 3px; text-align:right; white-space:nowrap;\">");

            string searchBox = "<input style=\"width: 100%;\" type=\"text\"";
            if (!DesignMode)
                searchBox += " onkeyup=\"ajaxInnerHTML('GetUsers', this.value, 'memberList')\" ";
            // The box starts with the bracketed Search text, which focus clears only while it is
            // unchanged.
            searchBox += " value=\"[" + Properties.Resources.Search + "]\" onfocus=\"if(this.value=='[" + 
                Properties.Resources.Search + "]'){this.value='';}\" />";

            writer.Write(searchBox);
            writer.Write("</div>");

            writer.Write("<br/><div id=\"memberList\" style=\"background: #FFF; border: 1px solid #c0c0c0; width: 400px; height: 175px; overflow: auto;\"></div>");

            if (!DesignMode)
            {
                // An empty search goes to the handler as search "" on page 1, so the list loads
                // once when the page renders.
                writer.Write("<script type=\"text/javascript\">\r\n<!--\r\najaxInnerHTML('GetUsers', '', 'memberList') ;\r\n// -->\r\n</script>");
            }

            writer.Write("</div>");
        }
    }
}
