// Stand-in for SQL Server (tests and the example only): speaks TDS 7.4 to System.Data.SqlClient and runs the statements on SQLite.
// Usage: dotnet run --project stubs/SqlServer -- <port> <dataFolder>   (port 0 picks a free port)
using SqlServerStandIn;

int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
string folder = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "sqlserver-data");
using var server = new TdsServer(port, folder);
server.Start();
Console.WriteLine($"listening on 127.0.0.1:{server.Port}");
Console.Out.Flush();
Thread.Sleep(Timeout.Infinite);
