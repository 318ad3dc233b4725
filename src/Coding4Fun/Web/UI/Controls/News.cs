/*
 * Renders either the news list or one article as HTML inside an ASP.NET page. On each render it
 * loads the currently published entries into a new NewsEntryCollection. A Guid query value that
 * matches one of them selects the detail view, which also handles an administrator's delete
 * request. Any other request shows the list with teasers and links, plus add, edit and delete
 * links for administrators. In design mode it writes only placeholder text and does not touch the
 * database.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Globalization;
using System.Web.UI.WebControls;
using Coding4Fun.Web.News;

namespace Coding4Fun.Web.UI.Controls
{
    public class News : WebControl
    {
        #region fields
        /// <summary>
        /// Relative page address. Edit links append ?Guid= to it.
        /// </summary>
        private string m_EditPage = "EditNews.aspx";
        #endregion

        #region - properties -
        public string EditPage
        {
            get { return m_EditPage; }
            set { m_EditPage = value; }
        }
        #endregion

        #region - rendering methods -
        protected override void Render(HtmlTextWriter writer)
        {

            // Beim Design soll ein Vorschau-Text angezeigt werden
            if (this.DesignMode)
            {
                writer.Write("Hier werden zur Laufzeit die News angezeigt.");
                return;
            }

            // alle News laden
            NewsEntryCollection myNews = new NewsEntryCollection();

            bool details = false;
            Guid guid;

            // Detailansicht
            if (Page.Request.QueryString["Guid"] != null && Guid.TryParse(Page.Request.QueryString["Guid"], out guid))
            {
                for (int i = 0; i < myNews.Count; ++i)
                {
                    if ((myNews[i].Guid == guid))
                    {
                        // soll datensatz gelöscht werden?
                        if (Page.Request.QueryString["action"] == "del" && Page.Request.HttpMethod == "POST" && Page.User.IsInRole("Administrators"))
                        {
                            myNews.Delete(myNews[i]);
                            // neu aufrufen, ohne GET Parameter
                            Page.Response.Redirect("?");
                        }
                        writer.Write("<h2 class=\"ArticleTitle\">");
                        // Title and Subtitle are HTML-encoded, but Text is written as stored, so
                        // any markup in it is rendered.
                        writer.Write(HttpUtility.HtmlEncode(myNews[i].Title));
                        writer.Write("</h2>");
                        writer.Write("<p class=\"ArticleDate\">");
                        // Shows the Created date, not the publish start, in the current culture's
                        // long date pattern.
                        writer.Write(myNews[i].Created.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern));
                        writer.Write("</p>");
                        writer.Write("<h5 class=\"ArticleSubtitle\">");
                        writer.Write(HttpUtility.HtmlEncode(myNews[i].Subtitle));
                        writer.Write("</h5>");
                        writer.Write("<p>");
                        writer.Write(myNews[i].Text);                                                
                        writer.Write("</p>");
                        writer.Write("<p>");
                        // Link to Startpage News
                        writer.Write(String.Format("<a href=\"{0}\">", ResolveUrl("~/Default.aspx")));
                        writer.Write("Zurück");
                        writer.Write("</a>");
                        writer.Write("</p>\n");

                        details = true;
                        break;
                    }
                }
            }

            if (!details)
            {
                // The add link appears only in the list view and only for Administrators.
                if (Page.User.IsInRole("Administrators"))
                {
                    writer.Write("<p><a href=\"" + new Control().ResolveUrl(m_EditPage) + "\" >Neuen Eintrag hinzufügen...</a></p>");
                }

                for (int i = 0; i < myNews.Count; ++i)
                {
                    writer.Write("<p class=\"ArticleDate\">");
                    writer.Write(myNews[i].Created.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern));
                    writer.Write("</p>");
                    writer.Write("<h3 class=\"ArticleTitle\">");
                    // The Guid is written in its default hyphenated form, which Guid.TryParse
                    // above accepts, so the link leads back to this control's detail branch.
                    writer.Write("<a href=\"?Guid=" + myNews[i].Guid + "\" >" + HttpUtility.HtmlEncode(myNews[i].Title) + "</a>");
                    writer.Write("</h3>");
                    writer.Write("<h5 class=\"ArticleSubtitle\">");
                    writer.Write(HttpUtility.HtmlEncode(myNews[i].Subtitle));
                    writer.Write("</h5>");
                    // Author
                    if (!String.IsNullOrEmpty(myNews[i].Author))
                    {
                        writer.Write("<p class=\"ArticleAuthor\">");
                        writer.Write(HttpUtility.HtmlEncode(myNews[i].Author));
                        writer.Write("</p>");
                    }
                    writer.Write("<p class=\"ArticleTeaser\">");
                    // Like Text, the teaser is written without encoding.
                    writer.Write(myNews[i].Teaser);
                    writer.Write("</p>");
                    writer.Write("<p>");
                    // immer da
                    writer.Write("<a href=\"?Guid=" + myNews[i].Guid + "\" >Details</a>");

                    if (Page.User.IsInRole("Administrators"))
                    {
                        writer.Write(" <a href=\"" + new Control().ResolveUrl(m_EditPage) + "?Guid=" + myNews[i].Guid + "\" >Bearbeiten</a>");
                        // The href alone would send a GET, which the delete check rejects. The
                        // onclick builds a POST form aimed at the same URL, submits it, and
                        // returns false to cancel normal navigation. The &amp; is the encoded
                        // ampersand, so the browser sends action=del.
                        writer.Write(" <a href=\"?Guid=" + myNews[i].Guid + "&amp;action=del\" onclick=\"var f = document.createElement('form'); f.method = 'post'; f.action = this.href; document.body.appendChild(f); f.submit(); return false;\" >Löschen</a>");
                    }
                    writer.Write("</p>");
                }
            }
        }
        #endregion
    }
}
