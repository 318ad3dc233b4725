/*
 * Loads ForumPost rows through a ForumPostDataConnector, choosing one of four queries from the
 * forum id, the threads-only flag and the thread id given at construction. The two filtered
 * constructors load at once; the parameterless one waits for the first read of Count or the
 * indexer. Create attaches posts to this collection so that their Save reloads it. The Delete
 * methods remove a post and its replies from the database.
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
	/// Represents a collection of ForumPost objects.
	/// </summary>
	public class ForumPostCollection : Collection<ForumPost>
	{
		internal ForumPostDataConnector Connector;
		private bool m_IsInitialised;
		private bool m_OnlyThreads;
		private int m_ForumId;
		private int m_ThreadId;

		/// <summary>
		/// Initialises a new instance of the <see cref="ForumPostCollection"/> class.
		/// </summary>
		public ForumPostCollection()
		{
			Connector = new ForumPostDataConnector();
		}
		public ForumPostCollection(int threadId)
		{
			Connector = new ForumPostDataConnector();
			m_ThreadId = threadId;
			RefreshCollection();
		}
		public ForumPostCollection(int forumId, bool onlyThreads)
		{
			Connector = new ForumPostDataConnector();
			m_ForumId = forumId;
			m_OnlyThreads = onlyThreads;
			RefreshCollection();
		}

		/// <summary>
		/// Refreshes this instance.
		/// </summary>
		internal void RefreshCollection()
		{
			this.Clear();
			Collection<ForumPost> list;
			// Example: forumId 5 with onlyThreads true loads the top-level posts of forum 5
			// (ParentId 0), newest first. With no forum id and no threads flag, the last branch
			// runs, and the parameterless constructor leaves m_ThreadId at 0 for it.
			if (m_OnlyThreads && m_ForumId > 0)
			{
				list = Connector.GetItems("WHERE [ForumPostForumId]=@ForumPostForumId AND [ForumPostParentId]=0 ORDER BY [ForumPostCreated] DESC", new SqlParameter("@ForumPostForumId", m_ForumId));
			}
			else if (m_ForumId > 0)
			{
				list = Connector.GetItems("WHERE [ForumPostForumId]=@ForumPostForumId ORDER BY [ForumPostCreated] DESC", new SqlParameter("@ForumPostForumId", m_ForumId));
			}
			else if (m_OnlyThreads)
			{
				list = Connector.GetItems("WHERE [ForumPostParentId]=0 ORDER BY [ForumPostCreated] DESC", new SqlParameter[0]);
			}
			else
			{
				// A thread is its root post, matched by Id, plus every post whose ThreadId is the
				// root's Id, oldest first.
				list = Connector.GetItems("WHERE [ForumPostThreadId]=@ForumPostId OR [ForumPostId]=@ForumPostId ORDER BY [ForumPostCreated] ASC", new SqlParameter("@ForumPostId", m_ThreadId));
			}
			this.Clear();
			for (int i = 0; i < list.Count; i++)
			{
				base.Add(list[i]);
			}
			m_IsInitialised = true;
		}
		private void Add(ForumPost post) { }
		private void Remove(ForumPost post) { }

		/// <summary>
		/// Acts only when a post with item's Guid is in this collection. Thread posts are deleted
		/// when they are direct children, or when they sit deeper in the same thread. The Guid test
		/// keeps the root out of that branch, since its ThreadId getter returns its own Id and its
		/// ParentId is 0. The post itself is deleted last and removed from the list, and a failed
		/// removal is ignored.
		/// </summary>
		public void Delete(ForumPost item)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Guid == item.Guid)
				{
					for (int x = 0; x < this[i].Thread.Count; x++)
					{
						if (this[i].Id == this[i].Thread[x].ParentId)
						{
							Connector.Delete(this[i].Thread[x]);
						}
						else if (this[i].Id == this[i].Thread[x].ThreadId && this[i].Thread[x].ThreadId != this[i].Thread[x].ParentId && this[i].Thread[x].Guid != item.Guid)
						{
							Connector.Delete(this[i].Thread[x]);
						}
					}
					Connector.Delete(this[i]);
					try { base.Remove(this[i]); }
					catch { }
					break;
				}
			}
		}
		/// <summary>
		/// Returns false when no loaded post has the Guid. When the post has replies, Delete runs
		/// for each post in its thread, but it only affects posts that are also in this collection.
		/// </summary>
		public bool Delete(Guid guid)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Guid == guid)
				{
					if (this[i].Thread.Count > 1)
					{
						foreach (ForumPost temp in this[i].Thread)
						{
							Delete(temp);
						}
					}
					else
					{
						Delete(this[i]);
					}
					return true;
				}
			}
			return false;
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
		public new ForumPost this[int index]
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

		/// <summary>
		/// Fills the author fields from the current request. The Membership lookup expects the
		/// signed-in name to belong to a membership user; if it does not, the indexer gives null
		/// and reading Email throws.
		/// </summary>
		public ForumPost Create()
		{
			ForumPost temp = new ForumPost();
			if(temp != null)temp.Collection = this;
			temp.Created = DateTime.Now;
			temp.CreatedBy = HttpContext.Current.User.Identity.Name;
			temp.Email = Membership.FindUsersByName(HttpContext.Current.User.Identity.Name)[HttpContext.Current.User.Identity.Name].Email;
			temp.Name = HttpContext.Current.User.Identity.Name;
			temp.IpAddress = HttpContext.Current.Request.UserHostAddress;
		   return temp;
		}
		public ForumPost Create(int id)
		{
			ForumPost temp = Connector.GetItemById(id);
			if(temp != null)temp.Collection = this;
			return temp;
		}
		public ForumPost Create(string guid)
		{
			if (string.IsNullOrEmpty(guid)) return Create();
			ForumPost temp = Connector.GetItemByGuid(new Guid(guid));
			if(temp != null)temp.Collection = this;
			return temp;
		}
		public ForumPost Create(Guid guid)
		{
			ForumPost temp = Connector.GetItemByGuid(guid);
			if(temp != null)temp.Collection = this;
			return temp;
		}
	}

}
