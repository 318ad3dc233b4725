/*
 * Lists the news entries whose publish window covers today, loaded through NewsEntryDataConnector
 * when the collection is constructed. RefreshCollection reloads that list whenever an entry linked
 * to this collection is saved. The Create overloads hand out blank or loaded entries linked back
 * here, and Delete removes both the database row and the list item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;

namespace Coding4Fun.Web.News
{
    public class NewsEntryCollection : Collection<NewsEntry>
    {

        internal NewsEntryDataConnector Connector;
        private bool m_IsInitialised = false;

        public NewsEntryCollection()
        {
            // Init Connector
            this.Connector = new NewsEntryDataConnector();
            this.RefreshCollection();
        }

        internal void RefreshCollection() 
        {
            // Compares against today's midnight. At 15:30 the parameter is today 00:00, so an
            // entry starting at 09:00 today is left out, while one ending at 09:00 today is kept.
            DateTime today = DateTime.Now;
            Collection<NewsEntry> NewsEntryList = Connector.GetItems("WHERE [NewsEntryPublishStartDate]<=@CurrentDate AND [NewsEntryPublishEndDate]>=@CurrentDate ORDER BY [NewsEntryPublishStartDate] DESC", new SqlParameter("@CurrentDate", new DateTime(today.Year, today.Month, today.Day)));

            // Clearing first replaces the list instead of merging it, in newest-start-first order.
            this.Clear();
            for (int i = 0; i < NewsEntryList.Count; ++i)
            {
                base.Add(NewsEntryList[i]);
            }

            m_IsInitialised = true;
        }


        private void Add(NewsEntry newsEntry)
        {
        }

        private void Remove(NewsEntry newsEntry)
        {
        }

        /// <summary>
        /// Deletes the row first, then removes the item from the list. Collection&lt;T&gt;.Remove
        /// matches by reference here, so a different instance with the same Guid only loses its
        /// row.
        /// </summary>
        public void Delete(NewsEntry item)
        {
            this.Connector.Delete(item);
            base.Remove(item);
        }

        #region -- indexers --

        /// <summary>
        /// The lazy check applies only through a NewsEntryCollection-typed reference. Through
        /// Collection&lt;NewsEntry&gt; or IList, the base Count is used instead.
        /// </summary>
        public new int Count
        {
            get
            {
                if (!this.m_IsInitialised)
                {
                    this.RefreshCollection();
                }
                return base.Count;
            }
        }
        public new NewsEntry this[int index]
        {
            get
            {
                if (!this.m_IsInitialised)
                {
                    this.RefreshCollection();
                }
                return base[index];
            }
        }

        #endregion

        #region -- create --

        /// <summary>
        /// Returns an unsaved entry with Id 0 and an empty Guid, linked so that Save refreshes this
        /// list.
        /// </summary>
        public NewsEntry Create()
        {
            NewsEntry item = new NewsEntry();
            if (item != null)
            {
                item.Collection = this;
            }
            return item;
        }

        /// <summary>
        /// A null from the connector is returned as is, without a link.
        /// </summary>
        public NewsEntry Create(int id)
        {
            NewsEntry item = this.Connector.GetItemById(id);
            if (item != null)
            {
                item.Collection = this;
            }
            return item;
        }

        public NewsEntry Create(string guid)
        {
            // A null or empty string gives a blank entry. new Guid throws FormatException on a
            // malformed string.
            if (String.IsNullOrEmpty(guid))
            {
                return this.Create();
            }
            NewsEntry item = this.Connector.GetItemByGuid(new Guid(guid));
            if (item != null)
            {
                item.Collection = this;
            }
            return item;
        }

        public NewsEntry Create(Guid guid)
        {
            NewsEntry item = this.Connector.GetItemByGuid(guid);
            if (item != null)
            {
                item.Collection = this;
            }
            return item;
        }

        #endregion

    }
}
