/*
 * Maps Forum objects onto the Forum table for ObjectDataConnector<Forum>. The overrides supply the
 * table name, the select, update, insert and delete statements, the conversion of a data row array
 * into a Forum, and the conversion of a Forum into named SQL parameters. The parameter names that
 * GetData and GetPrimaryKey produce must match the @-names used inside the statements.
 */
namespace Coding4Fun.Web.Forum
{
	using System;
	using System.Data.SqlClient;

	using System.Collections.Generic;
	using Coding4Fun.Data;

	public class ForumDataConnector : ObjectDataConnector<Forum>
	{
		protected override string TableName { get { return "Forum"; } }

		#region SQL Statements
		protected override string SelectSql { get {
                                        return @"
SELECT 
    [ForumId], 
    [ForumGuid], 
    [ForumTitle], 
    [ForumLanguage], 
    [ForumDescription], 
    [ForumModerator], 
    [ForumAccessRoles], 
    [ForumPublishRoles], 
    [ForumCategoryId], 
    [ForumAllowEmoticons], 
    [ForumAllowImages], 
    [ForumAllowFormating], 
    [ForumCreated], 
    [ForumCreatedBy], 
    [ForumModified], 
    [ForumModifiedBy] 
FROM 
	[Forum]"; } }

		/// <summary>
		/// Matches a row by id or by guid, so if the two identify different rows, both are
		/// overwritten. ForumCreated and ForumCreatedBy are rewritten from the item on every
		/// update.
		/// </summary>
		protected override string UpdateSql { get { 
                                        return @"
Update 
	[Forum] 
SET 
    [ForumTitle]=@ForumTitle, 
    [ForumLanguage]=@ForumLanguage, 
    [ForumDescription]=@ForumDescription, 
    [ForumModerator]=@ForumModerator, 
    [ForumAccessRoles]=@ForumAccessRoles,
    [ForumPublishRoles]=@ForumPublishRoles, 
    [ForumCategoryId]=@ForumCategoryId, 
    [ForumAllowEmoticons]=@ForumAllowEmoticons, 
    [ForumAllowImages]=@ForumAllowImages, 
    [ForumAllowFormating]=@ForumAllowFormating, 
    [ForumCreated]=@ForumCreated, 
    [ForumCreatedBy]=@ForumCreatedBy, 
    [ForumModified]=@ForumModified, 
    [ForumModifiedBy]=@ForumModifiedBy
WHERE 
	[ForumId]=@ForumId 
OR 
	[ForumGuid]=@ForumGuid"; } }

		protected override string InsertSql { get { 
                                        return @"
INSERT INTO 
	[Forum] 
(
    [ForumTitle], 
    [ForumLanguage], 
    [ForumDescription], 
    [ForumModerator], 
    [ForumAccessRoles], 
    [ForumPublishRoles],
    [ForumCategoryId], 
    [ForumAllowEmoticons], 
    [ForumAllowImages], 
    [ForumAllowFormating], 
    [ForumCreated], 
    [ForumCreatedBy], 
    [ForumModified], 
    [ForumModifiedBy] 
) 
VALUES
(
    @ForumTitle, 
    @ForumLanguage, 
    @ForumDescription, 
    @ForumModerator, 
    @ForumAccessRoles, 
    @ForumPublishRoles,
    @ForumCategoryId, 
    @ForumAllowEmoticons, 
    @ForumAllowImages, 
    @ForumAllowFormating, 
    @ForumCreated, 
    @ForumCreatedBy, 
    @ForumModified, 
    @ForumModifiedBy
) "; } }

		/// <summary>
		/// Same either-key match as UpdateSql: every row whose id or guid matches is removed.
		/// </summary>
		protected override string DeleteSql { get { 
                                        return @"
DELETE FROM 
	[Forum]
WHERE 
	[ForumId]=@ForumId 
OR 
	[ForumGuid]=@ForumGuid"; } }
		#endregion
		
		#region Reader Methods
		protected override Forum Create(object[] data)
		{
			return new Forum(data);
		}

		protected override void SetValues(Forum item, object[] data)
		{
			item.SetValues(data);
		}
		#endregion
		
		#region Parameter Methods
		protected override SqlParameter GetPrimaryKey(Forum item)
		{
			// Carries only the id value, under the name derived from TableName.
			return new SqlParameter("@" + this.TableName + "Id", item.Id);
		}

		/// <summary>
		/// Builds the full parameter set for the update and insert statements. Order does not
		/// matter because SqlClient binds parameters by name.
		/// </summary>
		protected override SqlParameter[] GetData(Forum item)
		{
			List<SqlParameter> rt = new List<SqlParameter>();
			
			rt.Add(new SqlParameter("@ForumId", item.Id));
			rt.Add(new SqlParameter("@ForumGuid", item.Guid));
			// Null strings become DBNull.Value, because a SqlParameter whose Value is null counts
			// as not supplied and the command fails with a missing-parameter error.
			rt.Add(new SqlParameter("@ForumTitle", item.Title == null ? (object)System.DBNull.Value : item.Title));
			rt.Add(new SqlParameter("@ForumLanguage", item.Language == null ? (object)System.DBNull.Value : item.Language));
			rt.Add(new SqlParameter("@ForumDescription", item.Description == null ? (object)System.DBNull.Value : item.Description));
			rt.Add(new SqlParameter("@ForumModerator", item.Moderator == null ? (object)System.DBNull.Value : item.Moderator));
			rt.Add(new SqlParameter("@ForumAccessRoles", item.AccessRoles == null ? (object)System.DBNull.Value : item.AccessRoles));
			rt.Add(new SqlParameter("@ForumPublishRoles", item.PublishRoles == null ? (object)System.DBNull.Value : item.PublishRoles));
			// The category id, flags and dates are passed as they are, without the DBNull
			// substitution.
			rt.Add(new SqlParameter("@ForumCategoryId", item.CategoryId));
			rt.Add(new SqlParameter("@ForumAllowEmoticons", item.AllowEmoticons));
			rt.Add(new SqlParameter("@ForumAllowImages", item.AllowImages));
			rt.Add(new SqlParameter("@ForumAllowFormating", item.AllowFormating));
			rt.Add(new SqlParameter("@ForumCreated", item.Created));
			rt.Add(new SqlParameter("@ForumCreatedBy", item.CreatedBy == null ? (object)System.DBNull.Value : item.CreatedBy));
			rt.Add(new SqlParameter("@ForumModified", item.Modified));
			rt.Add(new SqlParameter("@ForumModifiedBy", item.ModifiedBy == null ? (object)System.DBNull.Value : item.ModifiedBy));

			SqlParameter[] rtAry = new SqlParameter[rt.Count];
			rt.CopyTo(rtAry);
			return rtAry;
		}
		#endregion
	}
}
