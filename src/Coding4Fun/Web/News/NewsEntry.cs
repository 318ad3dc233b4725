/*
 * Holds one news row as an editable object: the data connector builds it from a positional value
 * array, callers change it through the properties, and Save writes it back and reloads the owning
 * NewsEntryCollection. The audit properties fill in defaults when read. Modified and Created fall
 * back to the current time if they were never set. ModifiedBy and CreatedBy fall back to the
 * signed-in user's name, or "System", and keep that value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;

namespace Coding4Fun.Web.News
{
    public class NewsEntry
    {
        /// <summary>
        /// Owning collection, set only by the NewsEntryCollection.Create overloads. It stays null
        /// for entries built any other way, and Save then skips the refresh.
        /// </summary>
        internal NewsEntryCollection Collection;
        private Int32 m_Id;
        private Guid m_Guid;
        private String m_Title;
        private String m_Subtitle;
        private String m_Text;
        private String m_Teaser;
        private String m_Image;
        private String m_Language;
        private String m_Bibliography;
        private String m_Author;
        /// <summary>
        /// Both publish dates default to the moment the entry object is constructed, including its
        /// time of day.
        /// </summary>
        private DateTime m_PublishStartDate = DateTime.Now;
        private DateTime m_PublishEndDate = DateTime.Now;
        /// <summary>
        /// Null means never set; the Modified getter then reports the current time instead.
        /// </summary>
        private Nullable<DateTime> m_Modified = null;
        private String m_ModifiedBy;
        private Nullable<DateTime> m_Created = null;
        private String m_CreatedBy;

        internal NewsEntry() { }
        internal NewsEntry(object[] values) { this.SetValues(values); }

        /// <summary>
        /// Reads the values by position in the column order of NewsEntryDataConnector.SelectSql,
        /// which gives 13 slots from Id to CreatedBy. Image, Language and Bibliography are not in
        /// the array and keep their current values. Each slot must hold exactly the type cast here;
        /// a DBNull in any slot makes its cast throw InvalidCastException.
        /// </summary>
        internal void SetValues(object[] values)
        {
            Int32 i = 0;
            m_Id = (Int32)values[i++];
            m_Guid = (Guid)values[i++];
            m_Title = (String)values[i++];
            m_Subtitle = (String)values[i++];
            m_Text = (String)values[i++];
            m_Teaser = (String)values[i++];
            m_Author = (String)values[i++];
            m_PublishStartDate = (DateTime)values[i++];
            m_PublishEndDate = (DateTime)values[i++];
            // Wrapping the value marks it as set, so the Modified getter returns it rather than
            // the current time.
            m_Modified = new Nullable<DateTime>((DateTime)values[i++]);
            m_ModifiedBy = (String)values[i++];
            m_Created = new Nullable<DateTime>((DateTime)values[i++]);
            m_CreatedBy = (String)values[i++];
        }

        /// <summary>
        /// Passes this entry to a new connector's Update. It then reloads the owning collection,
        /// which may gain or lose this entry depending on whether its publish window covers today.
        /// </summary>
        public void Save()
        {
            NewsEntryDataConnector connector = new NewsEntryDataConnector();
            connector.Update(this);
            if (Collection != null)
            {
                Collection.RefreshCollection();
            }
        }

        #region -- properties --

        [Description("Gets/sets the Id.")]
        public Int32 Id
        {
            get { return m_Id; }
            set { m_Id = value;}
        }
        [Description("Gets/sets the Guid.")]
        public Guid Guid
        {
            get { return m_Guid; }
            set { m_Guid = value;}
        }
        [Description("Gets/sets the Title.")]
        public String Title
        {
            get { return m_Title; }
            set { m_Title = value;}
        }
        [Description("Gets/sets the Subtitle.")]
        public String Subtitle
        {
            get { return m_Subtitle; }
            set { m_Subtitle = value;}
        }
        [Description("Gets/sets the Text.")]
        public String Text
        {
            get { return m_Text; }
            set { m_Text = value;}
        }
        [Description("Gets/sets the Teaser.")]
        public String Teaser
        {
            get { return m_Teaser; }
            set { m_Teaser = value;}
        }
        [Description("Gets/sets the Image.")]
        public String Image
        {
            get { return m_Image; }
            set { m_Image = value;}
        }
        [Description("Gets/sets the Language.")]
        public String Language
        {
            get { return m_Language; }
            set { m_Language = value;}
        }
        [Description("Gets/sets the contents of the bibliography.")]
        public String Bibliography
        {
            get { return m_Bibliography; }
            set { m_Bibliography = value;}
        }
        [Description("Gets/sets the Author.")]
        public String Author
        {
            get { return m_Author; }
            set { m_Author = value;}
        }
        [Description("Gets/sets the PublishStartDate.")]
        public DateTime PublishStartDate
        {
            get { return m_PublishStartDate; }
            set { m_PublishStartDate = value;}
        }
        [Description("Gets/sets the PublishEndDate.")]
        public DateTime PublishEndDate
        {
            get { return m_PublishEndDate; }
            set { m_PublishEndDate = value;}
        }
        [Description("Gets/sets the Modified.")]
        public DateTime Modified
        {
            // A never-set value reads as the current time, so two reads can differ, and GetData
            // sends the time of its own call.
            get { return m_Modified.GetValueOrDefault(DateTime.Now); }
            set { m_Modified = new Nullable<DateTime>(value);}
        }
        [Description("Gets/sets the ModifiedBy.")]
        public String ModifiedBy
        {
            get
            {
                // Lazily fills an empty name from the signed-in user and caches it in the field,
                // so later reads agree. An anonymous user gives an empty name, which becomes
                // "System". Outside an HTTP request HttpContext.Current is null, and this read
                // throws.
                if ((m_ModifiedBy == null) || (m_ModifiedBy.Length < 1))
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
            set { m_Created = new Nullable<DateTime>(value);}
        }
        [Description("Gets/sets the CreatedBy.")]
        public String CreatedBy
        {
            get
            {
                // Same lazy default as ModifiedBy: user name, else "System", cached once read.
                if ((m_CreatedBy == null) || (m_CreatedBy.Length < 1))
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

        #endregion

    }
}
