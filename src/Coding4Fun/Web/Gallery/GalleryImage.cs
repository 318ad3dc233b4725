/*
 * Represents one image record of a gallery. SetValues fills it from a value array in a fixed
 * order. Save passes it to GalleryImageDataConnector.Update and then reloads the
 * GalleryImageCollection that the collection's Create overloads bind it to. ThumbnailUrl is
 * derived from Url on first read and cached. The dates and user names fall back on read as in
 * Gallery.
 */
namespace Coding4Fun.Web.Gallery
{
	#region Using Directives
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Web;
	using System.Xml.Serialization;
	using Coding4Fun.Web.Gallery;

	#endregion

	public class GalleryImage
	{
		/// <summary>
		/// For internal use only
		/// </summary>
		internal GalleryImageCollection Collection;

		#region Private members
		int m_Id;
		Guid m_Guid;
		int m_GalleryId;
		/// <summary>
		/// Held apart from m_GalleryId. SetValues never fills it, so it stays null unless it is
		/// assigned through the Gallery property.
		/// </summary>
		Gallery m_Gallery;
		string m_Title;
		string m_Url;
		string m_ThumbnailUrl;
		int m_Width;
		int m_Height;
		bool m_IsLandscape;
		bool m_IsWidescreen;
		string m_ModifiedBy;
		string m_CreatedBy;
		DateTime? m_Modified;
		DateTime? m_Created;
		#endregion

		#region general class information
		internal GalleryImage(object[] values)
		{
			SetValues(values);
		}

		/// <summary>
		/// Fills object properties with the array.
		/// </summary>
		/// <param name="values"></param>
		internal void SetValues(object[] values)
		{
			// Expects thirteen entries in this order: id, guid, gallery id, title, url, width,
			// height, landscape flag, widescreen flag, modified, modified by, created, created by.
			// Any entry of the wrong type makes its cast throw.
			int counter = 0;
			m_Id = (System.Int32)values[counter++];
			m_Guid = (System.Guid)values[counter++];
			m_GalleryId = (System.Int32)values[counter++];
			m_Title = (System.String)values[counter++];
			m_Url = (System.String)values[counter++];
			m_Width = (System.Int32)values[counter++];
			m_Height = (System.Int32)values[counter++];

			// Only the two flags accept null, which reads as false. Any non-null entry must be a
			// boxed bool.
			object o = values[counter++];
			m_IsLandscape = o != null && (bool)o;

			o = values[counter++];
			m_IsWidescreen = o != null && (bool)o;
			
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
			GalleryImageDataConnector con = new GalleryImageDataConnector();
			con.Update(this);

			// Update runs first, so the refreshed collection reloads the saved row.
			if (Collection != null) Collection.RefreshCollection();
		}
		#endregion

		#region Constructors
		public GalleryImage()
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

		[Description("Gets/sets the GalleryId.")]
		public int GalleryId
		{
			get { return m_GalleryId; }
			set { m_GalleryId = value; }
		}

		[Description("Gets/sets the Gallery.")]
		public Gallery Gallery
		{
			get { return m_Gallery; }
			set { m_Gallery = value; }
		}

		[Description("Gets/sets the title.")]
		public string Title
		{
			get { return m_Title; }
			set { m_Title = value; }
		}

		[Description("Gets/sets the Url.")]
		public string Url
		{
			get { return m_Url; }
			set { m_Url = value; }
		}

		/// <summary>
		/// The property is read-only and derived, so XmlSerializer leaves it out.
		/// </summary>
		[XmlIgnore]
		[Description("Gets/sets the ThumbnailUrl.")]
		public string ThumbnailUrl
		{
			get
			{
				// Computed once from Url and cached, so changing Url afterwards does not change
				// the thumbnail path.
				if (m_ThumbnailUrl == null)
				{
					// Inserts "_s" before every ".gif" or ".jpg", so "img/cat.jpg" becomes
					// "img/cat_s.jpg". A URL with any other extension comes back unchanged.
					m_ThumbnailUrl = m_Url.Replace(".gif", "_s.gif").Replace(".jpg", "_s.jpg");
				}
				return m_ThumbnailUrl;
			}
		}

		[Description("Gets/sets the Width.")]
		public int Width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		[Description("Gets/sets the Height.")]
		public int Height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		[Description("Gets/sets the IsLandscape.")]
		public bool IsLandscape
		{
			get { return m_IsLandscape; }
			set { m_IsLandscape = value; }
		}

		[Description("Gets/sets the IsWidescreen.")]
		public bool IsWidescreen
		{
			get { return m_IsWidescreen; }
			set { m_IsWidescreen = value; }
		}

		[Description("Gets/sets the date of the last modification.")]
		public DateTime Modified
		{
			// While unset, each read returns a fresh DateTime.Now without storing it, so repeated
			// reads can differ.
			get { return m_Modified.GetValueOrDefault(DateTime.Now); }
			set { m_Modified = value; }
		}

		[Description("Gets/sets the name of the user who did the last modification.")]
		public string ModifiedBy
		{
			get
			{
				// A null or empty name is filled from the current request's user name, falling
				// back to "System", and cached for later reads.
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
