/*
 * Represents one gallery record. SetValues fills its fields from a value array in a fixed order,
 * or callers set them through properties. Save passes the object to GalleryDataConnector.Update
 * and then reloads the owning GalleryCollection when one is attached. The Images collection is
 * queried by the gallery's Id on first read. On read, the dates fall back to the current time, and
 * the user names fall back to the current web user's name or "System".
 */
namespace Coding4Fun.Web.Gallery
{
	#region Using Directives

	using System;
	using System.Web;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using Coding4Fun.Web.Gallery;

	#endregion

	public class Gallery
	{
		/// <summary>
		/// For internal use only
		/// </summary>
		internal GalleryCollection Collection;

		#region Private members
		int m_Id;
		Guid m_Guid;
		string m_Title;
		string m_Description;
		string m_AccessRoles;
		GalleryImageCollection m_Images;
		string m_ModifiedBy;
		string m_CreatedBy;
		DateTime? m_Modified;
		DateTime? m_Created;
		#endregion

		#region Standard collection class stuff
		internal Gallery(object[] values)
		{
			SetValues(values);
		}

		/// <summary>
		/// Fills object properties with the array.
		/// </summary>
		/// <param name="values"></param>
		internal void SetValues(object[] values)
		{
			// Expects nine entries in this order: id, guid, title, description, access roles,
			// modified, modified by, created, created by. Each cast unboxes an exact type, so an
			// entry of the wrong type throws InvalidCastException.
			int counter = 0;
			m_Id = (System.Int32)values[counter++];
			m_Guid = (System.Guid)values[counter++];
			m_Title = (System.String)values[counter++];
			m_Description = (System.String)values[counter++];
			m_AccessRoles = (System.String)values[counter++];
			m_Modified = (DateTime)values[counter++];
			m_ModifiedBy = (System.String)values[counter++];
			m_Created = (DateTime)values[counter++];
			m_CreatedBy = (System.String)values[counter++];
		}
		#endregion

		#region Storage/Persistence handler

		/// <summary>
		/// Force this object to save itself.
		/// </summary>
		public void Save()
		{
			GalleryDataConnector con = new GalleryDataConnector();
			con.Update(this);

			// The refresh comes after Update so that the reloaded collection holds the row as just
			// saved.
			if (Collection != null)
			{
				Collection.RefreshCollection();
			}
		}
		#endregion

		#region Constructors
		public Gallery()
		{
		}
		#endregion

		#region Properties
		[Description("Gets/sets the id.")]
		public int Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}

		[Description("Gets/sets the guid.")]
		public Guid Guid
		{
			get { return m_Guid; }
			set { m_Guid = value; }
		}

		[Description("Gets/sets the title.")]
		public string Title
		{
			get { return m_Title; }
			set { m_Title = value; }
		}

		[Description("Gets/sets the Description.")]
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		}

		[Description("Gets/sets the AccessRoles.")]
		public string AccessRoles
		{
			get { return m_AccessRoles; }
			set { m_AccessRoles = value; }
		}

		[Description("Gets/sets the Images.")]
		public GalleryImageCollection Images
		{
			get
			{
				// Built once, using the Id current at first read. Reading Images before Id is set
				// queries gallery 0 and keeps that result.
				if (m_Images == null)
				{
					m_Images = new GalleryImageCollection(Id);
				}
				return m_Images;
			}
			set { m_Images = value; }
		}

		[Description("Gets the GalleryPath.")]
		public string GalleryPath
		{
			// For example, Id 7 gives "Gallery_7".
			get { return String.Format("Gallery_{0}", m_Id); }
		}

		[Description("Gets/sets the date of the last modification.")]
		public DateTime Modified
		{
			// An unset date is not stored, so each read returns a fresh DateTime.Now and two reads
			// can differ.
			get { return m_Modified.GetValueOrDefault(DateTime.Now); }
			set { m_Modified = value; }
		}

		[Description("Gets/sets the name of the user who did the last modification.")]
		public string ModifiedBy
		{
			get
			{
				// A null or empty name is replaced by the current request's user name, or by
				// "System" when that name is empty. The result is cached, so later reads skip the
				// lookup.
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

		[Description("Gets/sets the date of creation.")]
		public DateTime Created
		{
			get { return m_Created.GetValueOrDefault(DateTime.Now); }
			set { m_Created = value; }
		}

		[Description("Gets/sets the name of the user who created this object.")]
		public string CreatedBy
		{
			get
			{
				if (m_CreatedBy == null || m_CreatedBy.Length < 1)
				{
					// Same fallback as ModifiedBy: the request's user name, else "System", kept in
					// the field.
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
