/*
 * Holds forum categories that are loaded lazily from the database through a
 * ForumCategoryDataConnector. The first read of Count or the indexer calls RefreshCollection,
 * which replaces the contents with every row the connector returns and sets m_IsInitialised. The
 * Create overloads return categories whose Collection field points back here. Delete removes a
 * category from the database and then from the in-memory list, and GetForum searches the Forums
 * lists of the loaded categories by Guid.
 */
namespace Coding4Fun.Web.Forum
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.Security;

	/// <summary>
	/// Represents a collection of ForumCategory objects.
	/// </summary>
	public class ForumCategoryCollection : Collection<ForumCategory>
	{
		internal ForumCategoryDataConnector Connector;
		/// <summary>
		/// Set only by RefreshCollection, and false until the first load.
		/// </summary>
		private bool m_IsInitialised;

		/// <summary>
		/// Initialises a new instance of the <see cref="ForumCategoryCollection"/> class.
		/// </summary>
		public ForumCategoryCollection()
		{
			Connector = new ForumCategoryDataConnector();
		}

		/// <summary>
		/// Refreshes this instance.
		/// </summary>
		internal void RefreshCollection()
		{
			Collection<ForumCategory> list = Connector.GetItems();
			this.Clear();
			for (int i = 0; i < list.Count; i++)
			{
				base.Add(list[i]);
			}
			m_IsInitialised = true;
		}

		private void Add(ForumCategory category) { }
		private void Remove(ForumCategory category) { }

		public void Delete(ForumCategory item)
		{
			Connector.Delete(item);
			base.Remove(item);
		}

		/// <summary>
		/// Declared with new, so the lazy load runs only when the caller holds a
		/// ForumCategoryCollection reference; reads through a Collection&lt;ForumCategory&gt;
		/// reference skip it.
		/// </summary>
		public new ForumCategory this[int index]
		{
			get
			{
				if (!m_IsInitialised)
				{
					RefreshCollection();
				}
				return base[index];
			}
		}
		public new int Count
		{
			get
			{
				if (!m_IsInitialised)
				{
					RefreshCollection();
				}
				return base.Count;
			}
		}
		/// <summary>
		/// Returns the first forum with a matching Guid across all categories, or null. The guid
		/// string is parsed again for every forum compared, so a malformed string throws at the
		/// first forum reached but returns null when there are no forums.
		/// </summary>
		public Forum GetForum(string guid)
		{
			for (int i = 0; i < Count; i++)
			{
				for (int x = 0; x < this[i].Forums.Count; x++)
				{
					if (this[i].Forums[x].Guid.Equals(new Guid(guid)))
					{
						return this[i].Forums[x];
					}
				}
			}
			return null;
		}

		public ForumCategory Create()
		{
			ForumCategory temp = new ForumCategory();
			temp.Collection = this;
			return temp;
		}
		public ForumCategory Create(int id)
		{
			ForumCategory temp = Connector.GetItemById(id);
			temp.Collection = this;
			return temp;
		}
		public ForumCategory Create(string guid)
		{
			if (string.IsNullOrEmpty(guid)) return Create();
			ForumCategory temp = Connector.GetItemByGuid(new Guid(guid));
			temp.Collection = this;
			return temp;
		}
		public ForumCategory Create(Guid guid)
		{
			ForumCategory temp = Connector.GetItemByGuid(guid);
			temp.Collection = this;
			return temp;
		}
	}
}
