// Stand-in for Microsoft SQL Server (see README.md): a TDS listener on loopback that runs the T-SQL it receives on
// MariaDB. Usage: SqlServerStandIn <port> <MariaDB host> <MariaDB port>
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn <port> <MariaDB host> <MariaDB port>");
                return 2;
            }
            int port = int.Parse(args[0]);
            string mariaDbHost = args[1];
            int mariaDbPort = int.Parse(args[2]);

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}, MariaDB at {1}:{2}", port, mariaDbHost, mariaDbPort);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var thread = new Thread(() => new TdsSession(client, mariaDbHost, mariaDbPort).Run()) { IsBackground = true };
                thread.Start();
            }
        }
    }
}
