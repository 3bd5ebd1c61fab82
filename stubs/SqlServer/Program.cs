// Stands in for Microsoft SQL Server: the console program.
// mono SqlServer.exe <port> <schema.sql> [<database file>] [<more .sql scripts to run at start>...]
using System;
using System.Globalization;
using System.Threading;

namespace SqlServer
{
    internal static class Program
    {
        /// <summary>
        /// Creates (or reopens) the database, runs the extra scripts, listens on 127.0.0.1 and runs
        /// until the process is killed.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: mono SqlServer.exe <port> <schema.sql> [<database file>] [<more .sql scripts>...]");
                return 2;
            }
            TdsServer server = new TdsServer(args[1], args.Length > 2 ? args[2] : null);
            for (int i = 3; i < args.Length; i++) server.RunScript(args[i]);
            int port = server.Start(int.Parse(args[0], CultureInfo.InvariantCulture));
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + port.ToString(CultureInfo.InvariantCulture));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
