/*
 * Maps NewsEntry objects to the NewsEntry table for the generic ObjectDataConnector base. It
 * supplies the table name, the four SQL statements, and conversions in both directions. Rows come
 * back as object arrays in SelectSql column order and go to the NewsEntry constructor or
 * SetValues. Writes take their parameters from GetData. Update and Delete match a row by either
 * its Id or its Guid.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Coding4Fun.Web.News
{
    public class NewsEntryDataConnector : Data.ObjectDataConnector<NewsEntry>
    {

        protected override string TableName
        {
            get { return "NewsEntry"; }
        }

        /// <summary>
        /// This column order is the contract with NewsEntry.SetValues, which reads by position.
        /// Adding or moving a column needs the same change there.
        /// </summary>
        protected override string SelectSql
        {
            get
            {
                return @"
SELECT 
    [NewsEntryId], 
    [NewsEntryGuid], 
    [NewsEntryTitle], 
    [NewsEntrySubtitle], 
    [NewsEntryText], 
    [NewsEntryTeaser], 
    [NewsEntryAuthor], 
    [NewsEntryPublishStartDate], 
    [NewsEntryPublishEndDate], 
    [NewsEntryModified], 
    [NewsEntryModifiedBy], 
    [NewsEntryCreated], 
    [NewsEntryCreatedBy] 
FROM 
	[NewsEntry]";
            }
        }

        protected override string UpdateSql
        {
            get
            {
                return @"
Update 
	[NewsEntry] 
SET 
    [NewsEntryTitle]=@NewsEntryTitle, 
    [NewsEntrySubtitle]=@NewsEntrySubtitle, 
    [NewsEntryText]=@NewsEntryText, 
    [NewsEntryTeaser]=@NewsEntryTeaser, 
    [NewsEntryAuthor]=@NewsEntryAuthor, 
    [NewsEntryPublishStartDate]=@NewsEntryPublishStartDate, 
    [NewsEntryPublishEndDate]=@NewsEntryPublishEndDate, 
    [NewsEntryModified]=@NewsEntryModified, 
    [NewsEntryModifiedBy]=@NewsEntryModifiedBy, 
    [NewsEntryCreated]=@NewsEntryCreated, 
    [NewsEntryCreatedBy]=@NewsEntryCreatedBy
WHERE 
	[NewsEntryId]=@NewsEntryId 
OR 
	[NewsEntryGuid]=@NewsEntryGuid";
            }
        }

        /// <summary>
        /// Id and Guid are not in the column list, so the entry's own values for them are not
        /// written.
        /// </summary>
        protected override string InsertSql
        {
            get
            {
                return @"
INSERT INTO 
	[NewsEntry] 
(
    [NewsEntryTitle], 
    [NewsEntrySubtitle], 
    [NewsEntryText], 
    [NewsEntryTeaser], 
    [NewsEntryAuthor], 
    [NewsEntryPublishStartDate], 
    [NewsEntryPublishEndDate], 
    [NewsEntryModified], 
    [NewsEntryModifiedBy], 
    [NewsEntryCreated], 
    [NewsEntryCreatedBy] 
) 
VALUES
(
    @NewsEntryTitle, 
    @NewsEntrySubtitle, 
    @NewsEntryText, 
    @NewsEntryTeaser, 
    @NewsEntryAuthor, 
    @NewsEntryPublishStartDate, 
    @NewsEntryPublishEndDate, 
    @NewsEntryModified, 
    @NewsEntryModifiedBy, 
    @NewsEntryCreated, 
    @NewsEntryCreatedBy
) ";
            }
        }

        /// <summary>
        /// Uses the same either-key match, so one call removes every row whose Id or Guid matches.
        /// </summary>
        protected override string DeleteSql
        {
            get
            {
                return @"
DELETE FROM 
	[NewsEntry]
WHERE 
	[NewsEntryId]=@NewsEntryId 
OR 
	[NewsEntryGuid]=@NewsEntryGuid";
            }
        }

        protected override NewsEntry Create(object[] data)
        {
            return new NewsEntry(data);
        }

        protected override void SetValues(NewsEntry item, object[] data)
        {
            item.SetValues(data);
        }

        protected override SqlParameter GetPrimaryKey(NewsEntry item)
        {
            // Built from TableName: "@" + "NewsEntry" + "Id" gives "@NewsEntryId", the name the
            // statements use.
            return new SqlParameter("@" + this.TableName + "Id", item.Id);
        }

        /// <summary>
        /// Builds one parameter for each property. Null strings become DBNull.Value so that SQL
        /// receives NULL, because ADO.NET treats a null parameter value as not supplied. Reading
        /// ModifiedBy, CreatedBy, Modified and Created here runs their getters. The two names are
        /// therefore never null and come from the current user, and unset dates become the current
        /// time.
        /// </summary>
        protected override SqlParameter[] GetData(NewsEntry item)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            paramList.Add(new SqlParameter("@NewsEntryId", item.Id));
            paramList.Add(new SqlParameter("@NewsEntryGuid", item.Guid));
            paramList.Add(new SqlParameter("@NewsEntryTitle", ((item.Title != null) ? item.Title : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntrySubtitle", ((item.Subtitle != null) ? item.Subtitle : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntryText", ((item.Text != null) ? item.Text : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntryTeaser", ((item.Teaser != null) ? item.Teaser : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntryImage", ((item.Image != null) ? item.Image : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntryLanguage", ((item.Language != null) ? item.Language : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntryBibliography", ((item.Bibliography != null) ? item.Bibliography : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntryAuthor", ((item.Author != null) ? item.Author : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntryPublishStartDate", item.PublishStartDate));
            paramList.Add(new SqlParameter("@NewsEntryPublishEndDate", item.PublishEndDate));
            paramList.Add(new SqlParameter("@NewsEntryModified", item.Modified));
            paramList.Add(new SqlParameter("@NewsEntryModifiedBy", ((item.ModifiedBy != null) ? item.ModifiedBy : (object)DBNull.Value)));
            paramList.Add(new SqlParameter("@NewsEntryCreated", item.Created));
            paramList.Add(new SqlParameter("@NewsEntryCreatedBy", ((item.CreatedBy != null) ? item.CreatedBy : (object)DBNull.Value)));

            // The base class works with a SqlParameter array, so the list is copied into one of
            // exactly its size.
            SqlParameter[] result = new SqlParameter[paramList.Count];
            paramList.CopyTo(result);
            return result;
        }
    }
}
