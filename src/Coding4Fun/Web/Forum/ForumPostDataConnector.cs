/*
 * Does for ForumPost and the ForumPost table what the Forum connector does for Forum. It gives
 * ObjectDataConnector<ForumPost> the table name, the four SQL statements, and the row-to-object
 * and object-to-parameter conversions. Each post row carries its forum, thread and parent ids, so
 * all three are written on insert and on update.
 */
namespace Coding4Fun.Web.Forum
{
	using System;
	using System.Data.SqlClient;

	using System.Collections.Generic;
	using Coding4Fun.Data;

	public class ForumPostDataConnector : ObjectDataConnector<ForumPost>
	{
		protected override string TableName { get { return "ForumPost"; } }

		#region SQL Statements
		protected override string SelectSql { get {
                                        return @"
SELECT 
    [ForumPostId], 
    [ForumPostGuid], 
    [ForumPostParentId], 
    [ForumPostForumId], 
    [ForumPostThreadId], 
    [ForumPostTitle], 
    [ForumPostText], 
    [ForumPostName], 
    [ForumPostEmail], 
    [ForumPostIpAddress], 
    [ForumPostNotify], 
    [ForumPostModified], 
    [ForumPostModifiedBy], 
    [ForumPostCreated], 
    [ForumPostCreatedBy] 
FROM 
	[ForumPost]"; } }

		protected override string UpdateSql { get { 
                                        return @"
Update 
	[ForumPost] 
SET 
    [ForumPostParentId]=@ForumPostParentId, 
    [ForumPostForumId]=@ForumPostForumId, 
    [ForumPostThreadId]=@ForumPostThreadId, 
    [ForumPostTitle]=@ForumPostTitle, 
    [ForumPostText]=@ForumPostText, 
    [ForumPostName]=@ForumPostName, 
    [ForumPostEmail]=@ForumPostEmail, 
    [ForumPostIpAddress]=@ForumPostIpAddress, 
    [ForumPostNotify]=@ForumPostNotify, 
    [ForumPostModified]=@ForumPostModified, 
    [ForumPostModifiedBy]=@ForumPostModifiedBy, 
    [ForumPostCreated]=@ForumPostCreated, 
    [ForumPostCreatedBy]=@ForumPostCreatedBy
WHERE 
	[ForumPostId]=@ForumPostId 
OR 
	[ForumPostGuid]=@ForumPostGuid"; } }

		protected override string InsertSql { get { 
                                        return @"
INSERT INTO 
	[ForumPost] 
(
    [ForumPostParentId], 
    [ForumPostForumId], 
    [ForumPostThreadId], 
    [ForumPostTitle], 
    [ForumPostText], 
    [ForumPostName], 
    [ForumPostEmail], 
    [ForumPostIpAddress], 
    [ForumPostNotify], 
    [ForumPostModified], 
    [ForumPostModifiedBy], 
    [ForumPostCreated], 
    [ForumPostCreatedBy] 
) 
VALUES
(
    @ForumPostParentId, 
    @ForumPostForumId, 
    @ForumPostThreadId, 
    @ForumPostTitle, 
    @ForumPostText, 
    @ForumPostName, 
    @ForumPostEmail, 
    @ForumPostIpAddress, 
    @ForumPostNotify, 
    @ForumPostModified, 
    @ForumPostModifiedBy, 
    @ForumPostCreated, 
    @ForumPostCreatedBy
) "; } }

		/// <summary>
		/// Deletes every row that matches either key.
		/// </summary>
		protected override string DeleteSql { get { 
                                        return @"
DELETE FROM 
	[ForumPost]
WHERE 
	[ForumPostId]=@ForumPostId 
OR 
	[ForumPostGuid]=@ForumPostGuid"; } }
		#endregion
		
		#region Reader Methods
		/// <summary>
		/// Builds a new post from one data row array; SetValues below refills an existing post
		/// instead.
		/// </summary>
		protected override ForumPost Create(object[] data)
		{
			return new ForumPost(data);
		}

		protected override void SetValues(ForumPost item, object[] data)
		{
			item.SetValues(data);
		}
		#endregion
		
		#region Parameter Methods
		protected override SqlParameter GetPrimaryKey(ForumPost item)
		{
			// Built as "@" + "ForumPost" + "Id", which is the same name the update and delete
			// statements use.
			return new SqlParameter("@" + this.TableName + "Id", item.Id);
		}

		protected override SqlParameter[] GetData(ForumPost item)
		{
			List<SqlParameter> rt = new List<SqlParameter>();
			
			rt.Add(new SqlParameter("@ForumPostId", item.Id));
			rt.Add(new SqlParameter("@ForumPostGuid", item.Guid));
			// ParentId, ForumId and ThreadId are passed without DBNull substitution, so whatever
			// value the item holds is written.
			rt.Add(new SqlParameter("@ForumPostParentId", item.ParentId));
			rt.Add(new SqlParameter("@ForumPostForumId", item.ForumId));
			rt.Add(new SqlParameter("@ForumPostThreadId", item.ThreadId));
			// Null text fields turn into DBNull.Value, so the parameter still counts as supplied
			// and stores NULL.
			rt.Add(new SqlParameter("@ForumPostTitle", item.Title == null ? (object)System.DBNull.Value : item.Title));
			rt.Add(new SqlParameter("@ForumPostText", item.Text == null ? (object)System.DBNull.Value : item.Text));
			rt.Add(new SqlParameter("@ForumPostName", item.Name == null ? (object)System.DBNull.Value : item.Name));
			rt.Add(new SqlParameter("@ForumPostEmail", item.Email == null ? (object)System.DBNull.Value : item.Email));
			// The poster's address is stored as given; nothing here checks its format.
			rt.Add(new SqlParameter("@ForumPostIpAddress", item.IpAddress == null ? (object)System.DBNull.Value : item.IpAddress));
			rt.Add(new SqlParameter("@ForumPostNotify", item.Notify));
			rt.Add(new SqlParameter("@ForumPostModified", item.Modified));
			rt.Add(new SqlParameter("@ForumPostModifiedBy", item.ModifiedBy == null ? (object)System.DBNull.Value : item.ModifiedBy));
			rt.Add(new SqlParameter("@ForumPostCreated", item.Created));
			rt.Add(new SqlParameter("@ForumPostCreatedBy", item.CreatedBy == null ? (object)System.DBNull.Value : item.CreatedBy));

			SqlParameter[] rtAry = new SqlParameter[rt.Count];
			rt.CopyTo(rtAry);
			return rtAry;
		}
		#endregion
	}
}
