using System;
using System.Web;
using System.Web.Security;
using System.ComponentModel;
using System.Xml.Serialization;

using Coding4Fun.Web.Forum;


namespace Coding4Fun.Web.Forum
{
	#region Forum

	/// <summary>
	/// Forum.
	/// </summary>
	public class Forum
	{
		#region Members

		/// <summary>
		/// Collection
		/// </summary>
		internal ForumCollection		Collection;

		/// <summary>
		/// Id
		/// </summary>
		private int						m_Id;

		/// <summary>
		/// Guid
		/// </summary>
		private Guid					m_Guid = Guid.Empty;

		/// <summary>
		/// Title
		/// </summary>
		private string					m_Title;

		/// <summary>
		/// Threads.
		/// </summary>
		private ForumPostCollection		m_Threads;

		/// <summary>
		/// Posts.
		/// </summary>
		private ForumPostCollection		m_Posts;

		/// <summary>
		/// Description
		/// </summary>
		private string					m_Description;

		///<summary>
		/// Moderator
		/// </summary>
		private	string					m_Moderator;

		///<summary>
		/// AccessRoles
		/// </summary>
		private	string					m_AccessRoles;

		///<summary>
		/// PublishRoles
		/// </summary>
		private	string					m_PublishRoles;

		/// <summary>
		/// Category
		/// </summary>
		private int						m_CategoryId;

		/// <summary>
		/// Language
		/// </summary>
		private string					m_Language = "en";

		/// <summary>
		/// AllowEmoticons
		/// </summary>
		private	bool					m_AllowEmoticons = false;

		/// <summary>
		/// AllowImages
		/// </summary>
		private	bool					m_AllowImages = false;

		/// <summary>
		/// AllowFormating
		/// </summary>
		private	bool					m_AllowFormating = false;

		/// <summary>
		/// Created
		/// </summary>
		private DateTime?				m_Created;

		/// <summary>
		/// CreatedBy
		/// </summary>
		private string					m_CreatedBy;

		/// <summary>
		/// Modified
		/// </summary>
		private DateTime?				m_Modified;

		/// <summary>
		/// ModifiedBy
		/// </summary>
		private string					m_ModifiedBy;
		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Constructor
		/// </summary>
		public Forum()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		internal Forum(object[] values)
		{
			SetValues(values);
		}

		/// <summary>
		/// Sets the values for this instance
		/// </summary>
		internal void SetValues(object[] values)
		{
			// The order of reads below must match the column order the data layer supplies; adding
			// or moving a field means changing both together, or every later cast lands on the
			// wrong value.
			int i					= 0;
			m_Id					= (int)values[i++];
			m_Guid					= (Guid)values[i++];
			m_Title					= (string)values[i++];
			m_Language				= (string)values[i++];
			m_Description			= (string)values[i++];
			m_Moderator				= (string)values[i++];
			m_AccessRoles			= (string)values[i++];
			m_PublishRoles			= (string)values[i++];
			m_CategoryId			= (int)values[i++];
			// The three formatting flags may arrive as null, which is read as false; the fields
			// before and after are cast directly and have no such fallback.
			object value			= values[i++];
			m_AllowEmoticons		= (value != null) ? (bool)value : false;
			value					= values[i++];
			m_AllowImages			= (value != null) ? (bool)value : false;
			value					= values[i++];
			m_AllowFormating		= (value != null) ? (bool)value : false;
			m_Created				= (DateTime)values[i++];
			m_CreatedBy				= (string)values[i++];
			m_Modified				= (DateTime)values[i++];
			m_ModifiedBy			= (string)values[i++];
		}
		#endregion

		#region Methods

		/// <summary>
		/// Save the current instance
		/// </summary>
		public void Save()
		{
			ForumDataConnector		connector	= new ForumDataConnector();

			// The owning collection is refreshed only after the update, so a reload sees the saved
			// values; a forum not held by a collection skips this step.
			connector.Update(this);

			if (Collection != null)
			{
				Collection.RefreshCollection();
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets/sets the Id.
		/// </summary>
		[Description("Gets/sets the Id.")]
		public int Id
		{
			get { return m_Id; }
			set { m_Id = value;}
		}

		/// <summary>
		/// Gets/sets the Guid.
		/// </summary>
		[Description("Gets/sets the Guid.")]
		public Guid Guid
		{
			get { return m_Guid; }
			set { m_Guid = value;}
		}

		/// <summary>
		/// Gets/sets the Title.
		/// </summary>
		[Description("Gets/sets the Title.")]
		public string Title
		{
			get { return m_Title; }
			set { m_Title = value;}
		}

		/// <summary>
		/// Gets/sets the Language.
		/// </summary>
		[Description("Gets/sets the Language.")]
		public string Language
		{
			get { return m_Language; }
			set { m_Language = value;}
		}

		/// <summary>
		/// Gets the Threads.
		/// </summary>
		[Description("Gets the Threads.")]
		[XmlIgnore]
		public ForumPostCollection Threads
		{
			get
			{
				// Threads are loaded once, using the Id at first access. Changing Id afterwards
				// does not reload them.
				if (m_Threads == null)
				{
					m_Threads				= new ForumPostCollection(Id, true);
				}

				return m_Threads;
			}
		}

		/// <summary>
		/// Gets the Posts.
		/// </summary>
		[Description("Gets the Posts.")]
		[XmlIgnore]
		public int Posts
		{
			get
			{
				if (m_Posts == null)
				{
					// Posts and LatestPost share one lazily loaded collection, so whichever is
					// read first loads it for both.
					m_Posts					= new ForumPostCollection(Id, false);
				}

				return m_Posts.Count;
			}
		}
		
		/// <summary>
		/// Gets the LatestPost.
		/// </summary>
		[Description("Gets the LatestPost.")]
		[XmlIgnore]
		public ForumPost LatestPost
		{
			get
			{
				if (m_Posts == null)
				{
					m_Posts					= new ForumPostCollection(Id, false);
				}

				// The first element is returned as the latest post, and null when the forum has no
				// posts.
				return m_Posts.Count > 0 ? m_Posts[0] : null;
			}
		}

		/// <summary>
		/// Gets/sets the Description.
		/// </summary>
		[Description("Gets/sets the Description.")]
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value;}
		}

		/// <summary>
		/// Gets/sets the Moderator.
		/// </summary>
		[Description("Gets/sets the Moderator.")]
		public string Moderator
		{
			get { return m_Moderator; }
			set { m_Moderator = value;}
		}

		/// <summary>
		/// Gets/sets the AccessRoles.
		/// </summary>
		[Description("Gets/sets the AccessRoles.")]
		public string AccessRoles
		{
			get { return m_AccessRoles; }
			set { m_AccessRoles = value;}
		}

		/// <summary>
		/// Gets/sets the publish roles.
		/// </summary>
		[Description("Gets/sets the publish roles.")]
		public string PublishRoles
		{
			get { return m_PublishRoles; }
			set { m_PublishRoles = value;}
		}

		/// <summary>
		/// Gets/sets the Category.
		/// </summary>
		[Description("Gets/sets the Category.")]
		public int CategoryId
		{
			get { return m_CategoryId; }
			set { m_CategoryId = value;}
		}

		/// <summary>
		/// Gets/sets the AllowEmoticons.
		/// </summary>
		[Description("Gets/sets the AllowEmoticons.")]
		public bool AllowEmoticons
		{
			get { return m_AllowEmoticons; }
			set { m_AllowEmoticons = value;}
		}

		/// <summary>
		/// Gets/sets the AllowImages.
		/// </summary>
		[Description("Gets/sets the AllowImages.")]
		public bool AllowImages
		{
			get { return m_AllowImages; }
			set { m_AllowImages = value;}
		}

		/// <summary>
		/// Gets/sets the AllowFormating.
		/// </summary>
		[Description("Gets/sets the AllowFormating.")]
		public bool AllowFormating
		{
			get { return m_AllowFormating; }
			set { m_AllowFormating = value;}
		}

		/// <summary>
		/// Gets/sets the Created.
		/// </summary>
		[Description("Gets/sets the Created.")]
		public DateTime Created
		{
			// Until a value is set, every read returns the current time, so two reads of an
			// unsaved instance can differ.
			get { return m_Created.GetValueOrDefault(DateTime.Now); }
			set { m_Created = value;}
		}

		/// <summary>
		/// Gets/sets the CreatedBy.
		/// </summary>
		[Description("Gets/sets the CreatedBy.")]
		public string CreatedBy
		{
			get
			{
				// The fallback runs only for a null or empty name and writes into the field, so
				// later reads keep the same value even if the signed-in user changes.
				if (m_CreatedBy == null || m_CreatedBy.Length < 1)
				{
					// This needs a current HTTP request with a user; outside a request,
					// HttpContext.Current is null.
					m_CreatedBy				= HttpContext.Current.User.Identity.Name;
					// An anonymous request gives an empty name, which is recorded as "System".
					if (m_CreatedBy.Length < 1)
					{
						m_CreatedBy			= "System";
					}
				}

				return m_CreatedBy;
			}
			set { m_CreatedBy = value;}
		}

		/// <summary>
		/// Gets/sets the Modified.
		/// </summary>
		[Description("Gets/sets the Modified.")]
		public DateTime Modified
		{
			// As with Created, an unset value reads as the current time on each access.
			get { return m_Modified.GetValueOrDefault(DateTime.Now); }
			set { m_Modified = value;}
		}

		/// <summary>
		/// Gets/sets the ModifiedBy.
		/// </summary>
		[Description("Gets/sets the ModifiedBy.")]
		public string ModifiedBy
		{
			get
			{
				// Same defaulting as CreatedBy: it is filled from the signed-in user once, then
				// kept.
				if (m_ModifiedBy == null || m_ModifiedBy.Length < 1)
				{
					m_ModifiedBy			= HttpContext.Current.User.Identity.Name;
					if (m_ModifiedBy.Length < 1)
					{
						m_ModifiedBy			= "System";
					}
				}

				return m_ModifiedBy;
			}
			set { m_ModifiedBy = value;}
		}
		#endregion
	}
	#endregion

	#region ForumCategory

	/// <summary>
	/// ForumCategory.
	/// </summary>
	public class ForumCategory
	{
		#region Members

		/// <summary>
		/// Collection
		/// </summary>
		internal ForumCategoryCollection	Collection;

		/// <summary>
		/// Id
		/// </summary>
		private int							m_Id;

		/// <summary>
		/// Guid
		/// </summary>
		private Guid						m_Guid = Guid.Empty;

		/// <summary>
		/// Title
		/// </summary>
		private string						m_Title;

		/// <summary>
		/// Forums.
		/// </summary>
		private ForumCollection				m_Forums;

		/// <summary>
		/// OrderNumber
		/// </summary>
		private int							m_OrderNumber;

		/// <summary>
		/// Created
		/// </summary>
		private DateTime?					m_Created;

		/// <summary>
		/// CreatedBy
		/// </summary>
		private string						m_CreatedBy;

		/// <summary>
		/// Modified
		/// </summary>
		private DateTime?					m_Modified;

		/// <summary>
		/// ModifiedBy
		/// </summary>
		private string						m_ModifiedBy;
		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ForumCategory()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		internal ForumCategory(object[] values)
		{
			SetValues(values);
		}

		/// <summary>
		/// Sets the values for this instance
		/// </summary>
		internal void SetValues(object[] values)
		{
			// The order of reads must match the data layer's column order for categories; the two
			// are changed together.
			int i					= 0;
			m_Id					= (int)values[i++];
			m_Guid					= (Guid)values[i++];
			m_Title					= (string)values[i++];
			m_OrderNumber			= (int)values[i++];
			m_Created				= (DateTime)values[i++];
			m_CreatedBy				= (string)values[i++];
			m_Modified				= (DateTime)values[i++];
			m_ModifiedBy			= (string)values[i++];
		}
		#endregion

		#region Methods

		/// <summary>
		/// Save the current instance
		/// </summary>
		public void Save()
		{
			ForumCategoryDataConnector	connector	= new ForumCategoryDataConnector();

			// The category collection is refreshed after the update so its order and contents
			// reflect the saved change.
			connector.Update(this);

			if (Collection != null)
			{
				Collection.RefreshCollection();
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets/sets the Id.
		/// </summary>
		[Description("Gets/sets the Id.")]
		public int Id
		{
			get { return m_Id; }
			set { m_Id = value;}
		}

		/// <summary>
		/// Gets/sets the Guid.
		/// </summary>
		[Description("Gets/sets the Guid.")]
		public Guid Guid
		{
			get { return m_Guid; }
			set { m_Guid = value;}
		}

		/// <summary>
		/// Gets/sets the Title.
		/// </summary>
		[Description("Gets/sets the Title.")]
		public string Title
		{
			get { return m_Title; }
			set { m_Title = value;}
		}

		/// <summary>
		/// Gets the Forums.
		/// </summary>
		[Description("Gets the Forums.")]
		[XmlIgnore]
		public ForumCollection Forums
		{
			get
			{
				// Forums are loaded once for the Id at first access and are not reloaded when Id
				// changes.
				if (m_Forums == null)
				{
					m_Forums				= new ForumCollection(Id);
				}

				return m_Forums;
			}
		}

		/// <summary>
		/// Gets/sets the OrderNumber.
		/// </summary>
		[Description("Gets/sets the OrderNumber.")]
		public int OrderNumber
		{
			get { return m_OrderNumber; }
			set { m_OrderNumber = value;}
		}

		/// <summary>
		/// Gets/sets the Created.
		/// </summary>
		[Description("Gets/sets the Created.")]
		public DateTime Created
		{
			// An unset Created reads as the current time on every access.
			get { return m_Created.GetValueOrDefault(DateTime.Now); }
			set { m_Created = value;}
		}

		/// <summary>
		/// Gets/sets the CreatedBy.
		/// </summary>
		[Description("Gets/sets the CreatedBy.")]
		public string CreatedBy
		{
			get
			{
				// The first read of an empty value stores the signed-in user's name, or "System"
				// when the name is empty, so it stays fixed from then on.
				if (m_CreatedBy == null || m_CreatedBy.Length < 1)
				{
					// This depends on HttpContext.Current, so it only works during a web request.
					m_CreatedBy				= HttpContext.Current.User.Identity.Name;
					if (m_CreatedBy.Length < 1)
					{
						m_CreatedBy			= "System";
					}
				}

				return m_CreatedBy;
			}
			set { m_CreatedBy = value;}
		}

		/// <summary>
		/// Gets/sets the Modified.
		/// </summary>
		[Description("Gets/sets the Modified.")]
		public DateTime Modified
		{
			// An unset Modified reads as the current time on every access.
			get { return m_Modified.GetValueOrDefault(DateTime.Now); }
			set { m_Modified = value;}
		}

		/// <summary>
		/// Gets/sets the ModifiedBy.
		/// </summary>
		[Description("Gets/sets the ModifiedBy.")]
		public string ModifiedBy
		{
			get
			{
				// The same once-only defaulting as CreatedBy: the signed-in user's name, else
				// "System".
				if (m_ModifiedBy == null || m_ModifiedBy.Length < 1)
				{
					m_ModifiedBy			= HttpContext.Current.User.Identity.Name;
					if (m_ModifiedBy.Length < 1)
					{
						m_ModifiedBy		= "System";
					}
				}

				return m_ModifiedBy;
			}
			set { m_ModifiedBy = value;}
		}
		#endregion		
	}
	#endregion
}
