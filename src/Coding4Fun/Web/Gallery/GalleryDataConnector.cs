/*
 * Maps Gallery objects to the Gallery table for the generic ObjectDataConnector base. It supplies
 * the table name and the SELECT, UPDATE, INSERT and DELETE text. It also converts between a
 * Gallery and either a raw value array or a set of SQL parameters. GalleryCollection creates one
 * of these and calls it for lists, single lookups by id or guid, and deletes.
 */
#region Using

using System.Data.SqlClient;

using Coding4Fun.Data;

#endregion

namespace Coding4Fun.Web.Gallery
{
	#region GalleryDataConnector

	public class GalleryDataConnector : ObjectDataConnector<Coding4Fun.Web.Gallery.Gallery>
	{
		#region Constructors


		#endregion



		#region Protected Properties

		protected override string TableName
		{
			get
			{
				return "Gallery";
			}
		}

		/// <summary>
		/// Selects all nine columns in a fixed order, with the id and guid first and the audit
		/// columns last.
		/// </summary>
		protected override string SelectSql
		{
			get
			{
				return "\r\nSELECT \r\n    [GalleryId], \r\n    [GalleryGuid], \r\n    [GalleryTitle], \r\n    [GalleryDescription], \r\n    [GalleryAccessRoles], \r\n    [GalleryModified], \r\n    [GalleryModifiedBy], \r\n    [GalleryCreated], \r\n    [GalleryCreatedBy] \r\nFROM \r\n\t[Gallery]";
			}
		}

		/// <summary>
		/// A row is updated when either its id or its guid matches. Neither key column appears in
		/// the SET list, so an update never changes them.
		/// </summary>
		protected override string UpdateSql
		{
			get
			{
				return "\r\nUpdate \r\n\t[Gallery] \r\nSET \r\n    [GalleryTitle]=@GalleryTitle, \r\n    [GalleryDescription]=@GalleryDescription, \r\n    [GalleryAccessRoles]=@GalleryAccessRoles, \r\n    [GalleryModified]=@GalleryModified, \r\n    [GalleryModifiedBy]=@GalleryModifiedBy, \r\n    [GalleryCreated]=@GalleryCreated, \r\n    [GalleryCreatedBy]=@GalleryCreatedBy\r\nWHERE \r\n\t[GalleryId]=@GalleryId \r\nOR \r\n\t[GalleryGuid]=@GalleryGuid";
			}
		}

		/// <summary>
		/// Id and Guid are not among the inserted columns, so the values a new row gets for them do
		/// not come from the Gallery object.
		/// </summary>
		protected override string InsertSql
		{
			get
			{
				return "\r\nINSERT INTO \r\n\t[Gallery] \r\n(\r\n    [GalleryTitle], \r\n    [GalleryDescription], \r\n    [GalleryAccessRoles], \r\n    [GalleryModified], \r\n    [GalleryModifiedBy], \r\n    [GalleryCreated], \r\n    [GalleryCreatedBy] \r\n) \r\nVALUES\r\n(\r\n    @GalleryTitle, \r\n    @GalleryDescription, \r\n    @GalleryAccessRoles, \r\n    @GalleryModified, \r\n    @GalleryModifiedBy, \r\n    @GalleryCreated, \r\n    @GalleryCreatedBy\r\n) ";
			}
		}

		/// <summary>
		/// Uses the same id-or-guid match as UpdateSql, so a row matching either value is removed.
		/// </summary>
		protected override string DeleteSql
		{
			get
			{
				return "\r\nDELETE FROM \r\n\t[Gallery]\r\nWHERE \r\n\t[GalleryId]=@GalleryId \r\nOR \r\n\t[GalleryGuid]=@GalleryGuid";
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Hands the value array to the Gallery constructor unchanged.
		/// </summary>
		protected override Coding4Fun.Web.Gallery.Gallery Create(object[] data)
		{
			return new Coding4Fun.Web.Gallery.Gallery(data);
		}

		protected override void SetValues(Coding4Fun.Web.Gallery.Gallery item, object[] data)
		{
			item.SetValues(data);
		}

		protected override SqlParameter GetPrimaryKey(Coding4Fun.Web.Gallery.Gallery item)
		{
			// The name is built from TableName, which gives @GalleryId. This matches the id
			// parameter used in UpdateSql and DeleteSql.
			return new SqlParameter("@" + TableName + "Id", item.Id);
		}

		/// <summary>
		/// Builds one parameter for every placeholder in UpdateSql, InsertSql and DeleteSql, so the
		/// same array can serve any of the three statements.
		/// </summary>
		protected override SqlParameter[] GetData(Coding4Fun.Web.Gallery.Gallery item)
		{
			System.Collections.Generic.List<SqlParameter> parameters = new System.Collections.Generic.List<SqlParameter>();
			parameters.Add(new SqlParameter("@GalleryId", item.Id));
			parameters.Add(new SqlParameter("@GalleryGuid", item.Guid));
			// A SqlParameter whose Value is null is not sent at all, so null strings become
			// DBNull.Value and are stored as SQL NULL. Id, Guid, Modified and Created are passed
			// without this check.
			parameters.Add(new SqlParameter("@GalleryTitle", item.Title != null ? (object)item.Title : System.DBNull.Value));
			parameters.Add(new SqlParameter("@GalleryDescription", item.Description != null ? (object)item.Description : System.DBNull.Value));
			parameters.Add(new SqlParameter("@GalleryAccessRoles", item.AccessRoles != null ? (object)item.AccessRoles : System.DBNull.Value));
			parameters.Add(new SqlParameter("@GalleryModified", item.Modified));
			parameters.Add(new SqlParameter("@GalleryModifiedBy", item.ModifiedBy != null ? (object)item.ModifiedBy : System.DBNull.Value));
			parameters.Add(new SqlParameter("@GalleryCreated", item.Created));
			parameters.Add(new SqlParameter("@GalleryCreatedBy", item.CreatedBy != null ? (object)item.CreatedBy : System.DBNull.Value));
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
