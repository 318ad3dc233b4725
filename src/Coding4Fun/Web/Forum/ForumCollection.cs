/*
 * Keeps an in-memory list of Forum objects read through a ForumDataConnector: with id 0 it holds
 * every forum, and with a non-zero id it holds the forums of one category that the current web
 * user may see. Loading is lazy. The first read of the indexer or Count calls RefreshCollection,
 * which clears and refills the base list and sets m_IsInitialised, and later reads reuse that
 * content until a refresh is called again. A foreach goes through the base enumerator and does not
 * trigger the load. The Create overloads hand out forums whose Collection points back here.
 */
namespace Coding4Fun.Web.Forum
{
	using System;
	using System.Web;
	using System.Web.Security;
	using System.Text;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
		
	public class ForumCollection : Collection<Forum>
	{
		#region Privates
		/// <summary>
		/// Role that skips the visibility clause in RefreshCollection(int); it is checked with
		/// IsInRole and does not come from the localized resources.
		/// </summary>
		private const string m_AdminRole = "Administrators";
		private const string m_ModeratorRole = "Moderators";
		        
		internal ForumDataConnector Connector;

		/// <summary>
		/// Category id; 0 means every forum is loaded, with no role filtering.
		/// </summary>
		private Int32 m_Id;
		/// <summary>
		/// Set by both refresh methods; until it is set, the indexer and Count load on first use.
		/// </summary>
		private bool m_IsInitialised = false;
		#endregion
		
		#region Constructors
		public ForumCollection()
			: base()
		{
			Connector = new ForumDataConnector();
		}

		public ForumCollection(int id)
		{
			m_Id = id;
			Connector = new ForumDataConnector();
		}
		#endregion
		
		#region Methods

		public void RefreshCollection()
		{
            // A collection of one category refreshes that category only.
            if (m_Id != 0)
            {
                this.RefreshCollection(m_Id);
                return;
            }

            Collection<Forum> forums = this.Connector.GetItems();
            this.Clear();
            for (int i = 0; i < forums.Count; i++)
            {
                base.Add(forums[i]);
            }
            m_IsInitialised = true;
		}

        public void RefreshCollection(int id)
        {
            Collection<Forum> forums;

            // Reads HttpContext.Current, which is null outside a web request, so this line throws
            // there. Administrators get every forum of the category.
            if (HttpContext.Current.User.IsInRole(ForumCollection.m_AdminRole))
            {
                forums = this.Connector.GetItems("WHERE [ForumCategoryId]=@ForumCategoryId",
                    new SqlParameter("@ForumCategoryId", id));
            }
            else
            {
                string[] roles = Roles.GetRolesForUser(HttpContext.Current.User.Identity.Name);

                // add forums and build query
                StringBuilder sb = new StringBuilder();
                Collection<SqlParameter> parameters = new Collection<SqlParameter>();

                // append roles
                sb.Append("WHERE [ForumCategoryId]=@ForumCategoryId ");
                parameters.Add(new SqlParameter("@ForumCategoryId", id));
                // Forums whose access roles are NULL, empty or '*' are visible to everyone.
                sb.Append(" AND (");
                sb.Append("[ForumAccessRoles] IS NULL ");
                sb.Append("OR [ForumAccessRoles]='' ");
                sb.Append("OR [ForumAccessRoles]='*' ");

                // Each role adds two equality tests. For the roles {Members, Editors} the
                // parameters are @ForumAccessRole0, @ForumPublishRole0, @ForumAccessRole1 and
                // @ForumPublishRole1. A column holding several roles in one string matches only
                // when it equals one role exactly.
                for (int i = 0; i < roles.Length; i++)
                {
                    sb.Append("OR [ForumAccessRoles]=@ForumAccessRole" + i + " ");
                    parameters.Add(new SqlParameter("@ForumAccessRole" + i, roles[i]));
                    sb.Append("OR [ForumPublishRoles]=@ForumPublishRole" + i + " ");
                    parameters.Add(new SqlParameter("@ForumPublishRole" + i, roles[i]));
                }

                // append moderator
                if (!string.IsNullOrEmpty(HttpContext.Current.User.Identity.Name))
                {
                    sb.AppendFormat("OR [ForumModerator]=@ForumModerator ");
                    parameters.Add(new SqlParameter("@ForumModerator", HttpContext.Current.User.Identity.Name));
                }

                // The parentheses keep the category test applied to every OR branch.
                sb.Append(")");

                SqlParameter[] p = new SqlParameter[parameters.Count];
                parameters.CopyTo(p, 0);

                // get items
                forums = this.Connector.GetItems(sb.ToString(), p);
            }

            // Clearing only after the query means a failing query leaves the old contents in
            // place.
            this.Clear();
            for (int i = 0; i < forums.Count; i++)
            {
                base.Add(forums[i]);
            }
            m_IsInitialised = true;
        }

        private new void Add(Forum forum)
        {

        }

        private new void Remove(Forum forum)
        {

        }

		public void Delete(Forum item)
		{
			// The store is deleted first, so if that throws, the item stays in the list. Setting
			// item to null below only clears the local parameter.
			this.Connector.Delete(item);
			base.Remove(item);
			item = null;
		}
		#endregion
		#region Indexer

		public new Forum this[Int32 index]
		{
			get
			{
				if (!m_IsInitialised)
				{
					if (m_Id != 0)
					{
						this.RefreshCollection(m_Id);
					}
					else
					{
						this.RefreshCollection();
					}
				}
				// Throws ArgumentOutOfRangeException unless index is below the loaded count.
				return base[index];
			}
		}
		#endregion

		#region Properties

		public new int Count
		{
			get
			{
				if (!m_IsInitialised)
				{
					if (m_Id != 0)
					{
						this.RefreshCollection(m_Id);
					}
					else
					{
						this.RefreshCollection();
					}
				}
				return base.Count;
			}
		}
		#endregion
		
		#region Reader Methods
		public Forum Create()
		{
			// The new forum is unsaved and is not added to the list.
			Forum rt = new Forum();
			rt.Collection = this;
			return rt;
		}

		public Forum Create(Int32 id)
		{
			// Null when no row matches; Collection is set only on a forum that was found.
			Forum rt = this.Connector.GetItemById(id);

			if (rt != null)
			{
				rt.Collection = this;
			}

			return rt;
		}

		public Forum Create(String guid)
		{
			// A null or empty guid gives a new Forum; a malformed string makes the Guid
			// constructor throw FormatException.
			if (String.IsNullOrEmpty(guid))
				return this.Create();

            Forum rt = this.Connector.GetItemByGuid(new Guid(guid));

			if (rt != null)
			{
				rt.Collection = this;
			}

			return rt;
		}

		public Forum Create(Guid guid)
		{
			Forum rt = this.Connector.GetItemByGuid(guid);

			if (rt != null)
			{
				rt.Collection = this;
			}

			return rt;
		}
		#endregion
	}
}
