/*
 * Models one forum post, filled by position from a database row or through its property setters.
 * Save persists the post through ForumPostDataConnector, and the owning collection, if there is
 * one, then reloads. Thread, Replies and LatestPost share one lazily built ForumPostCollection
 * that holds this post and its thread. FormatedText turns the stored text into HTML: it encodes
 * the text first, then replaces bracket tags, image tags, line breaks and emoticons. The audit
 * properties fall back to the clock and the current HTTP user when nothing has been set.
 */
namespace Coding4Fun.Web.Forum
{
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Web.Security;
    using System.Web.UI.WebControls;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Xml.Serialization;
    using Coding4Fun.Data;

    /// <summary>
    /// Represents a ForumPost object.
    /// </summary>
    public class ForumPost
    {
        internal ForumPostCollection Collection;
        /// <summary>
        /// Backs Thread, Replies and LatestPost. It is built on first use and never rebuilt, so
        /// replies added later are not seen by this instance.
        /// </summary>
        private ForumPostCollection m_Thread;

        private int m_Id;
        private Guid m_Guid;
        private int m_ParentId;
        private int m_ForumId;
        private int m_ThreadId;
        private string m_Title;
        private string m_Text;
        private string m_Name = string.Empty;
        private string m_Email;
        private string m_IpAddress;
        private bool m_Notify;
        private DateTime? m_Modified = null;
        private string m_ModifiedBy;
        private DateTime? m_Created = null;
        private string m_CreatedBy;

        public ForumPost()
        {
        }

        internal ForumPost(object[] values)
        {
            SetValues(values);
        }

        /// <summary>
        /// Reads fifteen values by position: Id, Guid, ParentId, ForumId, ThreadId, Title, Text,
        /// Name, Email, IpAddress, Notify, Modified, ModifiedBy, Created, CreatedBy. Only Notify
        /// accepts null, which it reads as false. A null in an int, Guid or DateTime slot throws on
        /// unboxing, and a value of the wrong type throws InvalidCastException.
        /// </summary>
        internal void SetValues(object[] values)
        {
            int cnt = 0;
			this.m_Id = (int)values[cnt++];
            this.m_Guid = (Guid)values[cnt++];
            this.m_ParentId = (int)values[cnt++];
            this.m_ForumId = (int)values[cnt++];
            this.m_ThreadId = (int)values[cnt++];
            this.m_Title = (string)values[cnt++];
            this.m_Text = (string)values[cnt++];
            this.m_Name = (string)values[cnt++];
            this.m_Email = (string)values[cnt++];
            this.m_IpAddress = (string)values[cnt++];
            object val = values[cnt++];
            this.m_Notify = (val == null ? false : (bool)val);
            this.m_Modified = (DateTime)values[cnt++];
            this.m_ModifiedBy = (string)values[cnt++];
            this.m_Created = (DateTime)values[cnt++];
            this.m_CreatedBy = (string)values[cnt++];
        }

        /// <summary>
        /// After Update, the attached collection queries the database again, so any posts read from
        /// it before this call are replaced by fresh instances.
        /// </summary>
        public void Save()
        {
            ForumPostDataConnector connector = new ForumPostDataConnector();
            connector.Update(this);

            if (Collection != null) Collection.RefreshCollection();
        }

        [XmlIgnore]
        public ForumPostCollection Thread
        {
            get
            {
                // Passes this.Id as the thread id, so the collection holds this post and every
                // post whose ThreadId equals it, oldest first.
                if (m_Thread == null) m_Thread = new ForumPostCollection(this.Id);
                return m_Thread;
            }
        }
        [XmlIgnore]
        [Description("Gets the Replies.")]
        public int Replies
        {
            get
            {
                if (m_Thread == null) m_Thread = new ForumPostCollection(this.Id);
                // The root post is counted in its own thread but is not a reply: 4 loaded posts
                // give 3 replies, and 1 or 0 loaded posts give 0.
                if (m_Thread.Count > 1) return m_Thread.Count - 1;
                return 0;
            }
        }
        [Description("Gets the LatestPost.")]
        [XmlIgnore]
        public ForumPost LatestPost
        {
            get
            {
                if (m_Thread == null) m_Thread = new ForumPostCollection(this.Id);
                // The thread is sorted by creation time in ascending order, so the last entry is
                // the newest post; with no replies, that is this post itself.
                if (m_Thread.Count > 0) return m_Thread[m_Thread.Count - 1];
                return null;
            }
        }
        [Description("Gets/sets the Id.")]
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        [Description("Gets/sets the Guid.")]
        public Guid Guid
        {
            get { return m_Guid; }
            set { m_Guid = value; }
        }
        [Description("Gets/sets the ParentId.")]
        public int ParentId
        {
            get { return m_ParentId; }
            set { m_ParentId = value; }
        }
        [Description("Gets/sets the ForumId.")]
        public int ForumId
        {
            get { return m_ForumId; }
            set { m_ForumId = value; }
        }
        [Description("Gets/sets the ThreadId.")]
        public int ThreadId
        {
            // A stored thread id of zero or less means the post starts its own thread: with
            // m_ThreadId 0 and Id 42, this returns 42.
            get { if (m_ThreadId > 0) return m_ThreadId; else return m_Id; }
            set { m_ThreadId = value; }
        }
        [Description("Gets/sets the Title.")]
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }
        [Description("Gets/sets the Text.")]
        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
		/// <summary>
		/// formated version of the supplied forum post string.
		/// </summary>
		public string FormatedText(bool formating, bool images, bool emoticons, string imagePath)
		{
			// Encoding first escapes any HTML the author typed, so only the tags added below reach
			// the output as markup. For the same reason, the later patterns look for encoded text
			// such as &quot; and &amp;.
			StringBuilder sb = new StringBuilder(HttpUtility.HtmlEncode(this.m_Text));

			if (formating)
			{
				sb.Replace("[b]", "<b>");
				sb.Replace("[/b]", "</b>");
				sb.Replace("[i]", "<i>");
				sb.Replace("[/i]", "</i>");
				sb.Replace("[u]", "<u>");
				sb.Replace("[/u]", "</u>");
				sb.Replace("[code]", "<pre>");
				sb.Replace("[/code]", "</pre>");
				sb.Replace("[quote]", "<blockquote>");
				sb.Replace("[/quote]", "</blockquote>");
				// Matches [url="..."] after encoding, where the quotes have become &quot;. The
				// character class accepts only lowercase letters, digits and . / : ? # |, and no
				// case-insensitive option is set. Each match's exact text is replaced everywhere
				// it occurs.
				Regex regexCode = new Regex(@"\[url\=&quot;(?<domain>[a-z|0-9|\.|\/|\:|\?|\#]*)&quot;\]", RegexOptions.None);
				MatchCollection mi = regexCode.Matches(sb.ToString());
				for(int i = 0; i != mi.Count; i++)
				{
					sb.Replace(mi[i].Value, @"<a target=""_blank"" class=""ForumPostLink"" href=""" + mi[i].Result("${domain}").ToString() + @""">");
				}
				// Handles [url]address[/url] and uses the address as both the link target and the
				// link text. It runs before the generic [/url] replacement so that the closing tag
				// is still there to match.
				regexCode = new Regex(@"\[url\]+(?<domain>[a-z|0-9|\.|\/|\:|\?|\#]*)\[\/url\]", RegexOptions.None);
				mi = regexCode.Matches(sb.ToString());
				for(int i = 0; i != mi.Count; i++)
				{
					sb.Replace(mi[i].Value, @"<a target=""_blank"" class=""ForumPostLink"" href=""" + mi[i].Result("${domain}").ToString() + @""">" + mi[i].Result("${domain}").ToString() + @"</a>");
				}
				sb.Replace("[/url]", "</a>");
			}

			if (images)
			{
				// Unlike the url patterns, this one accepts uppercase letters, underscores,
				// parentheses and encoded ampersands, so image query strings survive HtmlEncode.
				Regex regexCode = new Regex(@"\[img\]+(?<domain>(?:[A-Z|a-z|0-9|\.|_|\(|\)|\#|\/|\:|\?|\#]|&amp;)*)\[\/img\]", RegexOptions.None);
				MatchCollection mi = regexCode.Matches(sb.ToString());
				for(int i = 0; i != mi.Count; i++)
				{
					sb.Replace(mi[i].Value, @"<img src=""" + mi[i].Result("${domain}").ToString() + @""" />");
				}
			}

			sb.Replace("\n", "<br/>");
			// Newlines are already <br/> at this point, so '.', which never matches a newline, can
			// span a whole code block; the lazy *? stops at the first </pre>.
			Regex regexCode2 = new Regex(@"<pre>+(.)*?<\/pre>",RegexOptions.None);
			MatchCollection mi2 = regexCode2.Matches(sb.ToString());
			for(int i = 0; i != mi2.Count; i++)
			{
				// Restores real newlines inside code blocks, which <pre> shows as they are.
				sb.Replace(mi2[i].Value, mi2[i].Value.Replace("<br/>", "\n"));
			}

			// Runs after the code-block step, so emoticons inside [code] blocks are replaced too.
			if (emoticons)
			{
				sb.Replace(":-)", @"<img src=""" + imagePath + @"regular_smile.gif"" alt=""smile"" />");
				sb.Replace(":-D", @"<img src=""" + imagePath + @"teeth_smile.gif"" alt=""smile"" />");
				sb.Replace(":-O", @"<img src=""" + imagePath + @"omg_smile.gif"" alt=""smile"" />");
				sb.Replace(":-P", @"<img src=""" + imagePath + @"tounge_smile.gif"" alt=""smile"" />");
				sb.Replace(";-)", @"<img src=""" + imagePath + @"wink_smile.gif"" alt=""smile"" />");
				// The lookbehind skips a ";)" that ends an HTML entity. For example, encoding
				// "\")" gives "&quot;)", which a plain replace would turn into a wink image.
				sb = new StringBuilder(Regex.Replace(sb.ToString(), @"(?<!&#?\w+);\)", @"<img src=""" + imagePath + @"wink_smile.gif"" alt=""smile"" />"));
				sb.Replace(":-(", @"<img src=""" + imagePath + @"sad_smile.gif"" alt=""smile"" />");
				sb.Replace(":(", @"<img src=""" + imagePath + @"sad_smile.gif"" alt=""smile"" />");
				sb.Replace(":-S", @"<img src=""" + imagePath + @"confused_smile.gif"" alt=""smile"" />");
				sb.Replace(":-|", @"<img src=""" + imagePath + @"whatchutalkingabout_smile.gif"" alt=""smile"" />");
				sb.Replace(":'(", @"<img src=""" + imagePath + @"cry_smile.gif"" alt=""smile"" />");
				sb.Replace(":$", @"<img src=""" + imagePath + @"embaressed_smile.gif"" alt=""smile"" />");
				sb.Replace(":-$", @"<img src=""" + imagePath + @"embaressed_smile.gif"" alt=""smile"" />");
				sb.Replace("(H)", @"<img src=""" + imagePath + @"shades_smile.gif"" alt=""smile"" />");
				sb.Replace(":-@", @"<img src=""" + imagePath + @"angry_smile.gif"" alt=""smile"" />");
				sb.Replace(":@", @"<img src=""" + imagePath + @"angry_smile.gif"" alt=""smile"" />");
				sb.Replace("(6)", @"<img src=""" + imagePath + @"devil_smile.gif"" alt=""smile"" />");
				sb.Replace("(A)", @"<img src=""" + imagePath + @"angel_smile.gif"" alt=""smile"" />");
			}

			return sb.ToString();
		}

        [Description("Gets/sets the Name.")]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [Description("Gets/sets the Email.")]
        public string Email
        {
            get { return m_Email; }
            set { m_Email = value; }
        }

        [Description("Gets/sets the IpAddress.")]
        public string IpAddress
        {
            get { return m_IpAddress; }
            set { m_IpAddress = value; }
        }

        [Description("Gets/sets the Notify.")]
        public bool Notify
        {
            get { return m_Notify; }
            set { m_Notify = value; }
        }

        [Description("Gets/sets the Modified.")]
        public DateTime Modified
        {
            // An unset value reads as the current time on every call without being stored, so two
            // reads can differ until a value is set or loaded.
            get { return m_Modified.GetValueOrDefault(DateTime.Now); }
            set { m_Modified = value; }
        }

        [Description("Gets/sets the ModifiedBy.")]
        public string ModifiedBy
        {
            get
            {
                // An empty value is filled from the current request's user name and stored; an
                // empty name is stored as "System" instead. This path needs HttpContext.Current to
                // be set.
                if (m_ModifiedBy == null || m_ModifiedBy.Length < 1)
                {
                    m_ModifiedBy = HttpContext.Current.User.Identity.Name;
                    if (m_ModifiedBy.Length < 1)
                    {
                        m_ModifiedBy = "System";
                    }
                }
                return m_ModifiedBy;
            }
            set { m_ModifiedBy = value; }
        }

        [Description("Gets/sets the Created.")]
        public DateTime Created
        {
            get { return m_Created.GetValueOrDefault(DateTime.Now); }
            set { m_Created = value; }
        }

        [Description("Gets/sets the CreatedBy.")]
        public string CreatedBy
        {
            get
            {
                if (m_CreatedBy == null || m_CreatedBy.Length < 1)
                {
                    m_CreatedBy = HttpContext.Current.User.Identity.Name;
                    if (m_CreatedBy.Length < 1)
                    {
                        m_CreatedBy = "System";
                    }
                }
                return m_CreatedBy;
            }
            set { m_CreatedBy = value; }
        }
    }

}
