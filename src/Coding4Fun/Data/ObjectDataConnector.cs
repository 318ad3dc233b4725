/*
 * Maps objects of type T to rows of one SQL Server table, with subclasses supplying the SQL text
 * and the conversion between T, parameter arrays and raw rows. Every operation opens its own
 * SqlConnection from a named configuration entry, runs its commands and disposes it before
 * returning. Reads go through GetItemsArray, which turns each row into an object array with
 * database nulls as null, then through ValuesToObjectCollection, which hands each array to Create.
 * The code relies on columns named TableName plus "Id" and "Guid", parameters named "@" plus the
 * column, and the key being the first parameter that GetData returns.
 */
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.SqlClient;

namespace Coding4Fun.Data
{
    public abstract class ObjectDataConnector<T>
    {
        /// <summary>
        /// Holds the name of an entry in the configuration's connection strings section, not a
        /// connection string itself; each operation looks the entry up again, so a subclass can
        /// change it before calling.
        /// </summary>
        protected string ConnectionString = "LocalSqlServer";

        protected abstract string TableName { get; }

        protected abstract string SelectSql { get; }

        protected abstract string UpdateSql { get; }

        protected abstract string InsertSql { get; }

        protected abstract string DeleteSql { get; }

        private string IdentitySql { get { return "SELECT @@Identity FROM ["+ TableName +"]"; } }

        /// <summary>
        /// The first parameter must be the key, named "@" plus its column, because UpdateDataStore
        /// writes a new identity into it and rereads the row by its name; the same array feeds
        /// UpdateSql, InsertSql and DeleteSql.
        /// </summary>
        protected abstract SqlParameter[] GetData(T item);

        /// <summary>
        /// Receives one row's values in the column order of SelectSql, with DBNull already replaced
        /// by null.
        /// </summary>
        protected abstract T Create(object[] data);

        /// <summary>
        /// Copies a reread row into an existing item; data is null when the INSERT changed no rows
        /// or the reread found none.
        /// </summary>
        protected abstract void SetValues(T item, object[] data);

        protected abstract SqlParameter GetPrimaryKey(T item);

        /// <summary>
        /// Counts the non-null values of the TableName plus "Id" column, since COUNT on a column
        /// skips nulls; a missing result or one that does not parse as an int yields 0.
        /// </summary>
        internal int GetNumberOfItems()
        {
            object o;
            int i;

            using (SqlConnection con = new SqlConnection())
            {
                con.ConnectionString = ConfigurationManager.ConnectionStrings[ConnectionString].ToString();
                using (SqlCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = "SELECT COUNT([" + TableName + "Id]) FROM [" + TableName +"]";
                    con.Open();

                    o = cmd.ExecuteScalar();

                    if (o != null)
                    {
                        try
                        {
                            i = int.Parse(o.ToString());
                        }
                        catch (FormatException)
                        {
                            i = 0;
                        }
                    }
                    else
                        i = 0;
                }
            }

            return i;
        }

        /// <summary>
        /// Returns the first matching row as T, or default(T), which is null for reference types,
        /// when no row has that id.
        /// </summary>
        public T GetItemById(int Id)
        {
            Collection<T> values = ValuesToObjectCollection(GetItemsArray(Id));

             if (values.Count > 0) return values[0];

            return default(T);
        }

        /// <summary>
        /// Works like GetItemById but matches on the TableName plus "Guid" column.
        /// </summary>
        public T GetItemByGuid(System.Guid guid)
        {
            Collection<T> values = ValuesToObjectCollection(GetItemsArray(guid));

            if (values.Count > 0) return values[0];

            return default(T);
        }

        public Collection<T> GetItems()
        {
            return ValuesToObjectCollection(GetItemsArray());
        }

        /// <summary>
        /// startIndex counts from 1, and a maxRows of 0 or less means no limit; with five rows,
        /// startIndex 3 and maxRows 2 give the third and fourth rows, while startIndex 0 or 1 both
        /// start at the first.
        /// </summary>
        public Collection<T> GetItems(int startIndex, int maxRows)
        {
            return ValuesToObjectCollection(GetItemsArray(startIndex, maxRows));
        }

        /// <summary>
        /// The clause is appended directly after SelectSql, so it needs a leading space, as in "
        /// WHERE ...", and values should travel as parameters whose names match those in the
        /// clause.
        /// </summary>
        public Collection<T> GetItems(string clause, SqlParameter parameter)
        {
            return ValuesToObjectCollection(GetItemsArray(0, -1, clause, new[] { parameter }));
        }

        public Collection<T> GetItems(string clause, SqlParameter[] parameters)
        {
            return ValuesToObjectCollection(GetItemsArray(0, -1, clause, parameters ));
        }

        /// <summary>
        /// Writes the item through UpdateDataStore, which updates or else inserts, then copies the
        /// stored row back so database-generated values such as a new identity reach the item.
        /// </summary>
        public void Update(T item)
        {
            Object[] result = UpdateDataStore(GetData(item));

            SetValues(item, result);
        }

        public void Delete(T item)
        {
            DeleteFromDataStore(GetData(item));
        }

        public void Delete(int id)
        {
            // Sends both the id and the Guid parameter, the unused one as SQL NULL, so one
            // DeleteSql can reference both names; which column it matches on is up to that
            // statement.
            DeleteFromDataStore(new[] { new SqlParameter("@" + TableName + "Id", id), new SqlParameter("@" + TableName + "Guid", DBNull.Value) });
        }

        public void Delete(string guid)
        {
            // new Guid(string) throws FormatException on a malformed string before any connection
            // is opened.
            DeleteFromDataStore(new[] 
            { 
                new SqlParameter("@" + TableName + "Id", DBNull.Value), 
                new SqlParameter("@" + TableName + "Guid", new Guid(guid)) 
            });
        }

        public void Delete(Guid guid)
        {
            DeleteFromDataStore(new[] 
            { 
                new SqlParameter("@" + TableName + "Id", DBNull.Value), 
                new SqlParameter("@" + TableName + "Guid", guid) 
            });
        }

        private List<Object[]> GetItemsArray()
        {
            return GetItemsArray(0, -1, null, null);
        }

        private List<Object[]> GetItemsArray(int Id)
        {
            // The id goes in as a parameter; only the column and parameter names are built from
            // TableName.
            return GetItemsArray(0, -1, " WHERE [" + TableName + "Id]=" + "@" + TableName + "Id", new[] { new SqlParameter("@" + TableName + "Id", Id) });
        }

        private List<Object[]> GetItemsArray(Guid guid)
        {
            return GetItemsArray(0, -1, " WHERE [" + TableName + "Guid]=" + "@" + TableName + "Guid", new[] { new SqlParameter("@" + TableName + "Guid", guid) });
        }

        private List<Object[]> GetItemsArray(int startIndex, int maxRows)
        {
            return GetItemsArray(startIndex, maxRows, null, null);
        }

        /// <summary>
        /// Shared by all reads: runs SelectSql plus the optional clause and copies rows into object
        /// arrays, skipping leading rows for paging as it goes.
        /// </summary>
        private List<Object[]> GetItemsArray(int startIndex, int maxRows, string clause, SqlParameter[] parameters)
        {
            using (SqlConnection con = new SqlConnection())
            {
                con.ConnectionString = ConfigurationManager.ConnectionStrings[ConnectionString].ToString();
                using (SqlCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = SelectSql;
                    // Parameters are attached only together with a clause, so parameters passed
                    // without one are ignored.
                    if (clause != null)
                    {
                       cmd.CommandText += clause;
                       if (parameters != null)
                            cmd.Parameters.AddRange(parameters);
                    }

                    con.Open();

                    List<object[]> returnValue = new List<object[]>();

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        Int32 count = 0;
                        while (reader.Read())
                        {
                            //used to only get the rows we need; past the last row the page is empty
                            for (int i = 0; count == 0 && i < startIndex - 1; i++)
                            {
                                // Example: with startIndex 3 the while condition reads the first
                                // row and this loop reads two more, landing on the third; with
                                // fewer rows the empty list is returned.
                                if (!reader.Read()) return returnValue;
                            }

                            object[] data = new object[reader.FieldCount];

                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                object o = reader[i];

                                data[i] = o == DBNull.Value ? null : o;
                            }
                            returnValue.Add(data);

                            // count reaches 1 after the first stored row and only grows, so a
                            // maxRows of -1 or 0 never stops the loop early and every remaining
                            // row is read.
                            count++;

                            //return data when we have all the rows we need
                            if (count == maxRows) break;
                        }
                    }
                    return returnValue;
                }
            }
        }

        /// <summary>
        /// Tries UpdateSql first; zero affected rows is taken to mean the row does not exist yet,
        /// so the same parameters are run through InsertSql. Returns the stored row read back by
        /// key, or null when the INSERT also changes nothing.
        /// </summary>
        private object[] UpdateDataStore(SqlParameter[] parameters)
        {
            using (SqlConnection con = new SqlConnection())
            {
                con.ConnectionString = ConfigurationManager.ConnectionStrings[ConnectionString].ToString();
                using (SqlCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = UpdateSql;
                    cmd.Parameters.AddRange(parameters);
                    con.Open();

                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        Trace.WriteLine("UPDATE on table [" + TableName + "] failed!");

                        cmd.CommandText = InsertSql;

                        if (cmd.ExecuteNonQuery() == 0)
                        {
                            Trace.WriteLine("INSERT on table [" + TableName + "] failed!");
                            return null;
                        }

                        // The same command and connection are reused, keeping the parameters
                        // attached and the session that @@Identity depends on.
                        cmd.CommandText = IdentitySql;

                        object identityValue = cmd.ExecuteScalar();

                        // Writing the identity into the key parameter lets the reread below find
                        // the freshly inserted row.
                        if (identityValue != null)
                            parameters[0].Value = identityValue;
                    }

                    // Rereads the row by the key parameter's column, whether it was just updated
                    // or just inserted.
                    cmd.CommandText = GetSelectWhereIdEqualsSql(parameters);

                    object[] returnValue = null;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // If several rows match, the last one read is returned; if none match,
                        // null is.
                        while (reader.Read())
                        {
                            returnValue = new object[reader.FieldCount];
                        
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                object o = reader[i];

                                returnValue[i] = o == DBNull.Value ? null : o;
                            }
                        }
                    }
                    return returnValue;
                }
            }
        }

       
        /// <summary>
        /// Protected so subclasses can delete with their own parameter sets; a statement that
        /// affects no rows is only written to the trace, with no exception.
        /// </summary>
        protected void DeleteFromDataStore( SqlParameter[] parameters )
        {
            using (SqlConnection con = new SqlConnection())
            {
                con.ConnectionString = ConfigurationManager.ConnectionStrings[ConnectionString].ToString();

                using (SqlCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = DeleteSql;
                    cmd.Parameters.AddRange(parameters);
                    con.Open();

                    if (cmd.ExecuteNonQuery() == 0)
                        Trace.WriteLine("DELETE on table [" + TableName + "] failed!");
                }
            }
        }

        /// <summary>
        /// Keeps the order of the rows; an empty list gives an empty collection.
        /// </summary>
        private Collection<T> ValuesToObjectCollection(List<Object[]> data)
        {
            Collection<T> items = new Collection<T>();

            for (int i = 0; i < data.Count; i++)
            {
                items.Add(Create(data[i]));
            }
            return items;
        }

        private string GetSelectWhereIdEqualsSql(SqlParameter[] p)
        {
            // Takes the column name from the key parameter by dropping "@"; for example,
            // "@EntryId" gives SelectSql followed by " WHERE [EntryId]=@EntryId".
            return SelectSql + " WHERE [" + p[0].ParameterName.Replace("@", "") + "]=" + p[0].ParameterName;
        }
    }

}
