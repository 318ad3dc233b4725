/*
 * Keeps the galleries the current web user may see, loaded through a GalleryDataConnector when the
 * collection is built. RefreshCollection picks a query from the user's roles and replaces the list
 * contents. Count and the indexer reload first if no load has finished. Delete removes a gallery
 * from the database and then from the list, and the Create overloads return galleries linked back
 * to this collection.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Security;

#endregion

namespace Coding4Fun.Web.Gallery
{
	public class GalleryCollection : Collection<Gallery>
	{
		private const string m_AdminRole = "Administrators";

		internal GalleryDataConnector Connector;
		/// <summary>
		/// Becomes true only after a RefreshCollection call runs to its end without throwing; Count
		/// and the indexer reload while it is false.
		/// </summary>
		private bool m_IsInitialised = false;

		public GalleryCollection()
		{
			this.Connector = new GalleryDataConnector();
			RefreshCollection();
		}

		/// <summary>
		/// Queries the database again for the current user and replaces the list contents. It needs
		/// a current HTTP request with a user, because it reads HttpContext.Current.User.
		/// </summary>
		internal void RefreshCollection()
		{
			Collection<Gallery> coll;
			// Members of the administrators role get every gallery, newest first, with no filter.
			if(HttpContext.Current.User.IsInRole(m_AdminRole))
			{
				coll = Connector.GetItems("ORDER BY [GalleryCreated] DESC", new SqlParameter[0]);
			}
			else
			{
				// Other users see galleries whose role column is NULL, empty or '*', or equals one
				// of their role names as a whole value. With roles Editors and Members, the filter
				// gains "=@GalleryAccessRoles0" and "=@GalleryAccessRoles1". A user with no roles
				// gets an empty parameter array and only the open galleries.
				string[] roles = Roles.GetRolesForUser(HttpContext.Current.User.Identity.Name);
				StringBuilder sql = new StringBuilder();
				SqlParameter[] parameters = new SqlParameter[roles.Length];
				sql.Append("WHERE  ");
				sql.Append("(");
				sql.Append("[GalleryAccessRoles] IS NULL ");
				sql.Append("OR [GalleryAccessRoles]='' ");
				sql.Append("OR [GalleryAccessRoles]='*' "); 
				// cover Everyone role
				for(int i = 0; i < roles.Length; i++)
				{
					sql.Append("OR [GalleryAccessRoles]=@GalleryAccessRoles" + i + " ");
					parameters[i] = new SqlParameter("@GalleryAccessRoles" + i, roles[i]);
				}
				sql.Append(")");
				sql.Append(" ORDER BY [GalleryCreated] DESC");

				coll = Connector.GetItems(sql.ToString(), parameters);
			}
			// Old items are dropped so that a refresh replaces the contents rather than appending
			// to them.
			Clear();

			for(int i = 0; i < coll.Count; i++)
			{
				base.Add(coll[i]);
			}
			m_IsInitialised = true;
		}

		#region Methods

		private void Add(Gallery gallery)
		{

		}

		private void Remove(Gallery gallery)
		{

		}

		#endregion

		/// <summary>
		/// The row is deleted before the in-memory removal, so a database call that throws leaves
		/// the list unchanged.
		/// </summary>
		public void Delete(Gallery item)
		{
			Connector.Delete(item);
			base.Remove(item);
			item = null;
		}

		/// <summary>
		/// Declared with new, so reads through a Collection&lt;Gallery&gt; reference use the base
		/// member and skip the lazy reload.
		/// </summary>
		public new int Count
		{
			get
			{
				if(!m_IsInitialised)
				{
					RefreshCollection();
				}
				return base.Count;
			}
		}

		public new Gallery this[int index]
		{
			get
			{
				if(!m_IsInitialised)
				{
					RefreshCollection();
				}
				return base[index];
			}
		}

		#region Factory Methods

		public Gallery Create()
		{
			Gallery item = new Gallery();
			if(item != null)
			{
				item.Collection = this;
			}
			return item;
		}

		public Gallery Create(int id)
		{
			// Returns null when the connector finds no row; only found items get linked to this
			// collection.
			Gallery item = Connector.GetItemById(id);
			if(item != null)
			{
				item.Collection = this;
			}
			return item;
		}

		public Gallery Create(string guid)
		{
			// A null or empty string yields a new, unsaved gallery. Any other value must parse as
			// a Guid, or the Guid constructor throws.
			if(String.IsNullOrEmpty(guid))
			{
				return Create();
			}

			Gallery item = Connector.GetItemByGuid(new Guid(guid));
			if (item != null)
			{
				item.Collection = this;
			}
			return item;
		}

		public Gallery Create(Guid guid)
		{
			Gallery item = Connector.GetItemByGuid(guid);
			if(item != null)
			{
				item.Collection = this;
			}
			return item;
		}

		#endregion
	}
}
