/*
 * Maps ForumCategory objects to the ForumCategory table for the generic ObjectDataConnector. It
 * supplies the table name and the select, update, insert and delete statements, along with a
 * factory and a value setter that pass a row's values array to ForumCategory. It also builds the
 * SqlParameter set from an item's properties. The parameter names built in GetData and
 * GetPrimaryKey are the ones the SQL text refers to.
 */
namespace Coding4Fun.Web.Forum
{
	using System;
	using System.Data.SqlClient;
	using Coding4Fun.Data;

	/// <summary>
	/// Represents a DataConnector for the ForumCategory object.
	/// </summary>
	public class ForumCategoryDataConnector : ObjectDataConnector<ForumCategory>
	{
		protected override string TableName { get { return "ForumCategory"; } }
		protected override string SelectSql { get { return @"
SELECT 
    [ForumCategoryId], 
    [ForumCategoryGuid], 
    [ForumCategoryTitle], 
    [ForumCategoryOrderNumber], 
    [ForumCategoryCreated], 
    [ForumCategoryCreatedBy], 
    [ForumCategoryModified], 
    [ForumCategoryModifiedBy] 
FROM 
	[ForumCategory]"; 
		} }
		
		/// <summary>
		/// Finds the row by either Id or Guid, so an item with a zero Id is still matched by its
		/// Guid; neither key is in the SET list, so neither is ever overwritten.
		/// </summary>
		protected override string UpdateSql { get { return @"
Update 
	[ForumCategory] 
SET 
    [ForumCategoryTitle]=@ForumCategoryTitle, 
    [ForumCategoryOrderNumber]=@ForumCategoryOrderNumber, 
    [ForumCategoryCreated]=@ForumCategoryCreated, 
    [ForumCategoryCreatedBy]=@ForumCategoryCreatedBy, 
    [ForumCategoryModified]=@ForumCategoryModified, 
    [ForumCategoryModifiedBy]=@ForumCategoryModifiedBy
WHERE 
	[ForumCategoryId]=@ForumCategoryId 
OR 
	[ForumCategoryGuid]=@ForumCategoryGuid"; 
		} }

		/// <summary>
		/// Id and Guid are left out of the column list, so their values come from the database and
		/// not from the item.
		/// </summary>
		protected override string InsertSql { get { return @"
INSERT INTO 
	[ForumCategory] 
(
    [ForumCategoryTitle], 
    [ForumCategoryOrderNumber], 
    [ForumCategoryCreated], 
    [ForumCategoryCreatedBy], 
    [ForumCategoryModified], 
    [ForumCategoryModifiedBy] 
) 
VALUES
(
    @ForumCategoryTitle, 
    @ForumCategoryOrderNumber, 
    @ForumCategoryCreated, 
    @ForumCategoryCreatedBy, 
    @ForumCategoryModified, 
    @ForumCategoryModifiedBy
) "; 
		} }

		protected override string DeleteSql { get { return @"
DELETE FROM 
	[ForumCategory]
WHERE 
	[ForumCategoryId]=@ForumCategoryId 
OR 
	[ForumCategoryGuid]=@ForumCategoryGuid"; 
		} }

		protected override ForumCategory Create(object[] data) { return new ForumCategory(data); }
		protected override void SetValues(ForumCategory item, object[] data) { item.SetValues(data); }

		protected override SqlParameter GetPrimaryKey(ForumCategory item) { return new SqlParameter("@" + TableName + "Id", item.Id); }
		/// <summary>
		/// Returns all eight parameters for every statement. Null strings are sent as DBNull.Value,
		/// because a SqlParameter whose Value is null is not sent to the server at all.
		/// </summary>
		protected override SqlParameter[] GetData(ForumCategory item)
		{
			System.Collections.Generic.List<SqlParameter> values = new System.Collections.Generic.List<SqlParameter>();
			values.Add(new SqlParameter("@ForumCategoryId", item.Id));
			values.Add(new SqlParameter("@ForumCategoryGuid", item.Guid));
			values.Add(new SqlParameter("@ForumCategoryTitle", (item.Title == null ? DBNull.Value : (object)item.Title)));
			values.Add(new SqlParameter("@ForumCategoryOrderNumber", item.OrderNumber));
			values.Add(new SqlParameter("@ForumCategoryCreated", item.Created));
			values.Add(new SqlParameter("@ForumCategoryCreatedBy", (item.CreatedBy == null ? DBNull.Value : (object)item.CreatedBy)));
			values.Add(new SqlParameter("@ForumCategoryModified", item.Modified));
			values.Add(new SqlParameter("@ForumCategoryModifiedBy", (item.ModifiedBy == null ? DBNull.Value : (object)item.ModifiedBy)));
			SqlParameter[] parms = new SqlParameter[values.Count];
			values.CopyTo(parms);
			return parms;
		}
	}

}
