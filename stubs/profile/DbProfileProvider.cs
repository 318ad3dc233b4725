// Stand-in for the SQL Server profile store that the member details popup (MembershipData.ShowDetails)
// was written for. Mono's own SQLite profile provider cannot save on this host: it writes on a second
// connection inside its own open transaction, which SQLite's file lock refuses. This provider keeps
// each member's profile values as rows (application, user, property name, value) of the table
// ProfileValues, in the database of its connection string, on one connection at a time, through the
// ADO.NET provider that the connection string names. Only what the site calls is there.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.Common;
using System.Web.Profile;

namespace Stubs.Profile
{
    public class DbProfileProvider : ProfileProvider
    {
        private ConnectionStringSettings m_ConnectionString;

        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            m_ConnectionString = ConfigurationManager.ConnectionStrings[config["connectionStringName"]];
            ApplicationName = config["applicationName"];
            base.Initialize(name, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection properties)
        {
            Dictionary<string, string> stored = new Dictionary<string, string>();
            using (DbConnection connection = Open())
            using (DbDataReader reader = Command(connection, "SELECT Name, Value FROM ProfileValues WHERE ApplicationName = @p0 AND UserName = @p1",
                ApplicationName, context["UserName"]).ExecuteReader())
            {
                while (reader.Read())
                    stored[reader.GetString(0)] = reader.IsDBNull(1) ? null : reader.GetString(1);
            }

            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in properties)
            {
                SettingsPropertyValue value = new SettingsPropertyValue(property);
                string text;
                if (stored.TryGetValue(property.Name, out text))
                    value.PropertyValue = text;
                value.IsDirty = false;
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection values)
        {
            using (DbConnection connection = Open())
            {
                foreach (SettingsPropertyValue value in values)
                {
                    if (value.IsDirty)
                        Command(connection, "INSERT OR REPLACE INTO ProfileValues (ApplicationName, UserName, Name, Value) VALUES (@p0, @p1, @p2, @p3)",
                            ApplicationName, context["UserName"], value.Name, value.PropertyValue ?? DBNull.Value).ExecuteNonQuery();
                }
            }
        }

        private DbConnection Open()
        {
            DbConnection connection = DbProviderFactories.GetFactory(m_ConnectionString.ProviderName).CreateConnection();
            connection.ConnectionString = m_ConnectionString.ConnectionString;
            connection.Open();
            return connection;
        }

        private static DbCommand Command(DbConnection connection, string sql, params object[] values)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i];
                command.Parameters.Add(parameter);
            }
            return command;
        }

        // Nothing on the site calls these.
        public override int DeleteProfiles(ProfileInfoCollection profiles) { throw new NotSupportedException(); }
        /// <summary>
        /// These throw NotSupportedException, unlike SqlProfileProvider, which implements deleting,
        /// counting and listing profiles.
        /// </summary>
        public override int DeleteProfiles(string[] usernames) { throw new NotSupportedException(); }
        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotSupportedException(); }
        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotSupportedException(); }
        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
    }
}
