/*
 * Maps GalleryImage objects to the GalleryImage table for ObjectDataConnector, in the same shape
 * as GalleryDataConnector. It provides a table name, four SQL statements, and conversions between
 * an image and its values or SQL parameters. Each image row carries GalleryImageGalleryId, which
 * links it to a gallery, along with its URL, pixel width and height, and two orientation flags.
 */
#region Using

using System.Data.SqlClient;

using Coding4Fun.Data;

#endregion

namespace Coding4Fun.Web.Gallery
{
	#region GalleryImageDataConnector

	public class GalleryImageDataConnector : ObjectDataConnector<Coding4Fun.Web.Gallery.GalleryImage>
	{
		#region Constructors


		#endregion



		#region Protected Properties

		/// <summary>
		/// Also forms the primary key parameter name in GetPrimaryKey, so changing it changes that
		/// name as well.
		/// </summary>
		protected override string TableName
		{
			get
			{
				return "GalleryImage";
			}
		}

		/// <summary>
		/// Selects thirteen columns: the keys, the gallery link, the title and URL, the size and
		/// flags, and then the audit columns.
		/// </summary>
		protected override string SelectSql
		{
			get
			{
				return "\r\nSELECT \r\n    [GalleryImageId], \r\n    [GalleryImageGuid], \r\n    [GalleryImageGalleryId], \r\n    [GalleryImageTitle], \r\n    [GalleryImageUrl], \r\n    [GalleryImageWidth], \r\n    [GalleryImageHeight], \r\n    [GalleryImageIsLandscape], \r\n    [GalleryImageIsWidescreen], \r\n    [GalleryImageModified], \r\n    [GalleryImageModifiedBy], \r\n    [GalleryImageCreated], \r\n    [GalleryImageCreatedBy] \r\nFROM \r\n\t[GalleryImage]";
			}
		}

		/// <summary>
		/// Matches on id or guid, like the gallery table. The gallery link is in the SET list, so
		/// an update can move an image to a different gallery.
		/// </summary>
		protected override string UpdateSql
		{
			get
			{
				return "\r\nUpdate \r\n\t[GalleryImage] \r\nSET \r\n    [GalleryImageGalleryId]=@GalleryImageGalleryId, \r\n    [GalleryImageTitle]=@GalleryImageTitle, \r\n    [GalleryImageUrl]=@GalleryImageUrl, \r\n    [GalleryImageWidth]=@GalleryImageWidth, \r\n    [GalleryImageHeight]=@GalleryImageHeight, \r\n    [GalleryImageIsLandscape]=@GalleryImageIsLandscape, \r\n    [GalleryImageIsWidescreen]=@GalleryImageIsWidescreen, \r\n    [GalleryImageModified]=@GalleryImageModified, \r\n    [GalleryImageModifiedBy]=@GalleryImageModifiedBy, \r\n    [GalleryImageCreated]=@GalleryImageCreated, \r\n    [GalleryImageCreatedBy]=@GalleryImageCreatedBy\r\nWHERE \r\n\t[GalleryImageId]=@GalleryImageId \r\nOR \r\n\t[GalleryImageGuid]=@GalleryImageGuid";
			}
		}

		/// <summary>
		/// Eleven columns are inserted; the id and guid are left out, so a new row does not take
		/// them from the GalleryImage object.
		/// </summary>
		protected override string InsertSql
		{
			get
			{
				return "\r\nINSERT INTO \r\n\t[GalleryImage] \r\n(\r\n    [GalleryImageGalleryId], \r\n    [GalleryImageTitle], \r\n    [GalleryImageUrl], \r\n    [GalleryImageWidth], \r\n    [GalleryImageHeight], \r\n    [GalleryImageIsLandscape], \r\n    [GalleryImageIsWidescreen], \r\n    [GalleryImageModified], \r\n    [GalleryImageModifiedBy], \r\n    [GalleryImageCreated], \r\n    [GalleryImageCreatedBy] \r\n) \r\nVALUES\r\n(\r\n    @GalleryImageGalleryId, \r\n    @GalleryImageTitle, \r\n    @GalleryImageUrl, \r\n    @GalleryImageWidth, \r\n    @GalleryImageHeight, \r\n    @GalleryImageIsLandscape, \r\n    @GalleryImageIsWidescreen, \r\n    @GalleryImageModified, \r\n    @GalleryImageModifiedBy, \r\n    @GalleryImageCreated, \r\n    @GalleryImageCreatedBy\r\n) ";
			}
		}

		/// <summary>
		/// Deletes any row whose id or guid matches the image's values.
		/// </summary>
		protected override string DeleteSql
		{
			get
			{
				return "\r\nDELETE FROM \r\n\t[GalleryImage]\r\nWHERE \r\n\t[GalleryImageId]=@GalleryImageId \r\nOR \r\n\t[GalleryImageGuid]=@GalleryImageGuid";
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Passes one row's raw value array straight to the GalleryImage constructor.
		/// </summary>
		protected override Coding4Fun.Web.Gallery.GalleryImage Create(object[] data)
		{
			return new Coding4Fun.Web.Gallery.GalleryImage(data);
		}

		/// <summary>
		/// Used to refresh an existing image object in place rather than build a new one.
		/// </summary>
		protected override void SetValues(Coding4Fun.Web.Gallery.GalleryImage item, object[] data)
		{
			item.SetValues(data);
		}

		protected override SqlParameter GetPrimaryKey(Coding4Fun.Web.Gallery.GalleryImage item)
		{
			// Gives @GalleryImageId, the same name the update and delete statements use.
			return new SqlParameter("@" + TableName + "Id", item.Id);
		}

		/// <summary>
		/// Produces every placeholder the update, insert and delete statements need, so one array
		/// serves all three.
		/// </summary>
		protected override SqlParameter[] GetData(Coding4Fun.Web.Gallery.GalleryImage item)
		{
			System.Collections.Generic.List<SqlParameter> parameters = new System.Collections.Generic.List<SqlParameter>();
			// Id and Guid are sent even for inserts, where InsertSql does not reference them.
			parameters.Add(new SqlParameter("@GalleryImageId", item.Id));
			parameters.Add(new SqlParameter("@GalleryImageGuid", item.Guid));
			parameters.Add(new SqlParameter("@GalleryImageGalleryId", item.GalleryId));
			// The string fields go through DBNull.Value, because a SqlParameter whose Value is
			// null is not sent at all. The gallery id, size, flags, keys and dates are passed as
			// they are.
			parameters.Add(new SqlParameter("@GalleryImageTitle", item.Title != null ? (object)item.Title : System.DBNull.Value));
			parameters.Add(new SqlParameter("@GalleryImageUrl", item.Url != null ? (object)item.Url : System.DBNull.Value));
			parameters.Add(new SqlParameter("@GalleryImageWidth", item.Width));
			parameters.Add(new SqlParameter("@GalleryImageHeight", item.Height));
			parameters.Add(new SqlParameter("@GalleryImageIsLandscape", item.IsLandscape));
			parameters.Add(new SqlParameter("@GalleryImageIsWidescreen", item.IsWidescreen));
			parameters.Add(new SqlParameter("@GalleryImageModified", item.Modified));
			parameters.Add(new SqlParameter("@GalleryImageModifiedBy", item.ModifiedBy != null ? (object)item.ModifiedBy : System.DBNull.Value));
			parameters.Add(new SqlParameter("@GalleryImageCreated", item.Created));
			parameters.Add(new SqlParameter("@GalleryImageCreatedBy", item.CreatedBy != null ? (object)item.CreatedBy : System.DBNull.Value));
			SqlParameter[] data = new SqlParameter[parameters.Count];
			parameters.CopyTo(data);
			return data;
		}

		#endregion

		#region Public Methods


		#endregion

		#region Static Methods


		#endregion
	}

	#endregion
}
