using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IXVOTEC.MSRP.SystemConfig;
using SqlServer;
using Xunit;

namespace IXVOTEC.MSRP.WFPCommon.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in with db/WFPCommon.sql on the port of the configured
    /// connection string, once for all database tests.
    /// </summary>
    public sealed class DatabaseFixture : IDisposable
    {
        public static readonly string SchemaPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WFPCommon.sql");
        private readonly TdsServer m_Server;

        public DatabaseFixture()
        {
            string dataSource = new SqlConnectionStringBuilder(MSRPBaseConfig.Instance.MSRPSdeDBConnString).DataSource;
            m_Server = new TdsServer(SchemaPath, null);
            m_Server.Start(int.Parse(dataSource.Substring(dataSource.IndexOf(',') + 1)));
        }

        public void Dispose()
        {
            m_Server.Dispose();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }

    /// <summary>
    /// Base of the database tests: every test starts on empty tables and puts in its own rows.
    /// </summary>
    [Collection("Database")]
    public abstract class DatabaseTest
    {
        private static readonly string s_ClearAll = string.Concat(Regex.Matches(File.ReadAllText(DatabaseFixture.SchemaPath), @"CREATE TABLE\s+(\S+)")
            .Cast<Match>().Select(table => "DELETE FROM " + table.Groups[1].Value + ";"));

        protected DatabaseTest()
        {
            Sql(s_ClearAll);
        }

        /// <summary>
        /// Runs one statement with its values bound as @p0, @p1, ...; returns the rows it changed.
        /// </summary>
        protected static int Sql(string statement, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                return Command(connection, statement, values).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first column of the first row of a query, DBNull when it gives none.
        /// </summary>
        protected static object Scalar(string query, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection(MSRPBaseConfig.Instance.MSRPSdeDBConnString))
            {
                return Command(connection, query, values).ExecuteScalar() ?? DBNull.Value;
            }
        }

        private static SqlCommand Command(SqlConnection connection, string text, object[] values)
        {
            connection.Open();
            SqlCommand command = new SqlCommand(text, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }
    }
}
