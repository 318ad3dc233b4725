namespace Coding4Fun.Web.Gallery
{
	#region Using Directives

	using System;
	using System.Data.SqlClient;
	using System.Collections.ObjectModel;

	#endregion

	/// <summary>
	/// Collection of images read from the database: one gallery's, or with the parameterless
	/// constructor every image.
	/// </summary>
	public class GalleryImageCollection : Collection<GalleryImage>
	{
		internal GalleryImageDataConnector Connector;
		bool m_IsInitialised;
		int m_GalleryId;

		#region On Demand Methods
		
		public GalleryImageCollection(int galleryId)
		{
			Connector = new GalleryImageDataConnector();

			// populate the collection
			RefreshCollection(galleryId);
		}
		
		/// <summary>
		/// Replaces the contents with the gallery's images, and keeps the gallery for later
		/// refreshes.
		/// </summary>
		internal void RefreshCollection(int galleryId)
		{
			m_GalleryId = galleryId;

			// ok.. get the items from the database
			Collection<GalleryImage> items = Connector.GetItems("WHERE [GalleryImageGalleryId]=@GalleryId", new SqlParameter("GalleryId", galleryId));

			Clear();

			// loop through them
			for (int i = 0; i < items.Count;i++ )
			{
				base.Add(items[i]);
			}

			// Marks the collection loaded so Count and the indexer never trigger a second,
			// unfiltered load.
			m_IsInitialised = true;
		}
		#endregion
		#region Virtual Load
		public GalleryImageCollection()
		{
			Connector = new GalleryImageDataConnector();
			RefreshCollection();
		}

		/// <summary>
		/// Replaces the current contents with the images of the collection's gallery, or with
		/// every image row when it has none; item saves call this too.
		/// </summary>
		internal void RefreshCollection()
		{
			if (m_GalleryId != 0)
			{
				RefreshCollection(m_GalleryId);
				return;
			}

			// ok.. get the items from the database
			Collection<GalleryImage> items = Connector.GetItems();

			// clear what we've got :D
			Clear();
			
			// loop through them
			for (int i = 0; i < items.Count; i++)
			{
				base.Add(items[i]);
			}

			m_IsInitialised = true;
		}
		#endregion

		//custom collection, can extend later
		private void	Add(GalleryImage image){}

		/// <summary>
		/// Hides the base Add and Remove by name only; calls through a
		/// Collection&lt;GalleryImage&gt; reference still reach the base methods.
		/// </summary>
		private void	Remove(GalleryImage image){}

		/// <summary>
		/// Deletes the database row before removing the item from memory; if the delete throws, the
		/// collection is left unchanged.
		/// </summary>
		public void Delete(GalleryImage item)
		{
			Connector.Delete(item);
			base.Remove(item);
			// Clears only the local parameter; the caller's reference is unaffected.
			item = null;
		}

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

		public new GalleryImage this[int index]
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

		#region factory Methods
		/// <summary>
		/// Create an instance of a GalleryImage and bind it to this collection.
		/// </summary>
		public GalleryImage Create()
		{
			GalleryImage retVal = new GalleryImage();

			if (retVal != null)
				retVal.Collection = this;

			return retVal;
		}

		/// <summary>
		/// Create an instance of GalleryImage based on the id and bind it to this collection.
		/// </summary>
		public GalleryImage Create(int id)
		{
			GalleryImage retVal = Connector.GetItemById(id);

			if (retVal != null)
				retVal.Collection = this;

			return retVal;
		}

		/// <summary>
		/// Create an instance of GalleryImage based on the guid and bind it to this collection.
		/// </summary>
		public GalleryImage Create(string guid)
		{
			if (String.IsNullOrEmpty(guid))
				return Create();

			// Throws FormatException when the text is not a valid Guid.
			GalleryImage retVal = Connector.GetItemByGuid(new Guid(guid));

			if (retVal != null)
				retVal.Collection = this;

			return retVal;
		}

		/// <summary>
		/// Create an instance of GalleryImage based on the guid and bind it to this collection.
		/// </summary>
		public GalleryImage Create(Guid guid)
		{
			GalleryImage retVal = Connector.GetItemByGuid(guid);

			if (retVal != null)
				retVal.Collection = this;

			return retVal;
		}
		#endregion
	}
}
