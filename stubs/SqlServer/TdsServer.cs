// Stands in for Microsoft SQL Server: the server that System.Data.SqlClient connects to on
// 127.0.0.1. It keeps the database in a SQLite file (Mono.Data.Sqlite over libsqlite3); the tests
// start it in-process, the console program (Program.cs) from the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// A small SQL Server stand-in: answers System.Data.SqlClient over TDS on 127.0.0.1 and runs
    /// the T-SQL on SQLite. Each client connection has its own SQLite connection (and transaction).
    /// </summary>
    public sealed class TdsServer : IDisposable
    {
        private readonly string m_DatabasePath;
        private readonly bool m_IsTemporary;
        private readonly List<TcpClient> m_Clients = new List<TcpClient>();
        private TcpListener m_Listener;

        static TdsServer()
        {
            SqlRewriter.RegisterFunctions();
        }

        /// <summary>
        /// Opens the database, creating it with the schema script when it does not exist yet.
        /// </summary>
        /// <param name="schemaScriptPath">T-SQL script (CREATE TABLE ... as SQL Server takes it).</param>
        /// <param name="databasePath">SQLite file that keeps the data; null for a fresh temporary
        /// database that <see cref="Dispose"/> deletes.</param>
        public TdsServer(string schemaScriptPath, string databasePath)
        {
            m_IsTemporary = databasePath == null;
            m_DatabasePath = databasePath ?? Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N") + ".db");
            bool isNew = !File.Exists(m_DatabasePath);
            using (SqliteConnection connection = OpenConnection())
            {
                using (SqliteCommand command = new SqliteCommand("PRAGMA journal_mode=WAL", connection)) command.ExecuteNonQuery();
                if (isNew) RunScript(connection, schemaScriptPath);
            }
        }

        /// <summary>Runs a T-SQL script (for example INSERTs of sample rows) on the database.</summary>
        public void RunScript(string scriptPath)
        {
            using (SqliteConnection connection = OpenConnection()) RunScript(connection, scriptPath);
        }

        /// <summary>Listens on 127.0.0.1; port 0 takes any free port. Returns the port bound.</summary>
        public int Start(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            new Thread(AcceptClients) { IsBackground = true }.Start();
            return ((IPEndPoint)m_Listener.LocalEndpoint).Port;
        }

        /// <summary>Stops listening, drops the clients and deletes a temporary database.</summary>
        public void Dispose()
        {
            if (m_Listener != null) m_Listener.Stop();
            lock (m_Clients)
            {
                foreach (TcpClient client in m_Clients) client.Close();
                m_Clients.Clear();
            }
            if (m_IsTemporary)
            {
                foreach (string suffix in new[] { "", "-wal", "-shm" })
                {
                    try { File.Delete(m_DatabasePath + suffix); }
                    catch (IOException) { }
                }
            }
        }

        private void AcceptClients()
        {
            while (true)
            {
                TcpClient client;
                try { client = m_Listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (m_Clients) m_Clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                using (TdsSession session = new TdsSession(client.GetStream(), OpenConnection())) session.Run();
            }
            catch (Exception)
            {
                // The client went away (or the server is stopping): its SQLite connection rolls back.
            }
            finally
            {
                client.Close();
                lock (m_Clients) m_Clients.Remove(client);
            }
        }

        private SqliteConnection OpenConnection()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + m_DatabasePath);
            connection.Open();
            using (SqliteCommand command = new SqliteCommand("PRAGMA busy_timeout=30000; PRAGMA synchronous=NORMAL", connection)) command.ExecuteNonQuery();
            return connection;
        }

        private static void RunScript(SqliteConnection connection, string scriptPath)
        {
            foreach (SqlStatement statement in SqlRewriter.Split(File.ReadAllText(scriptPath)))
            {
                try
                {
                    using (SqliteCommand command = new SqliteCommand(statement.Text, connection)) command.ExecuteNonQuery();
                }
                catch (SqliteException ex)
                {
                    throw new InvalidDataException(scriptPath + ": " + ex.Message + "\n" + statement.Text, ex);
                }
            }
        }
    }
}
