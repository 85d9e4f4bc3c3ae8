// The one test fixture: starts the SQL Server stand-in in-process on a free port and hands each
// test a fresh database built from Schema.sql through SqlClient.
using System;
using System.IO;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Dapper;
using SqlServerStandIn;

public static class Db
{
    /// <summary>
    /// Created once per test run, on first use of Db, over a new temporary directory; port 0 lets
    /// the server choose a free port, which is read back through Server.Port.
    /// </summary>
    private static readonly TdsServer Server = StartServer();
    /// <summary>
    /// Counter behind the database names; Interlocked keeps names distinct when tests run in
    /// parallel, so successive calls yield Test1, Test2 and so on.
    /// </summary>
    private static int databases;

    private static TdsServer StartServer()
    {
        var server = new TdsServer(0, Directory.CreateTempSubdirectory("hr-tests").FullName);
        server.Start();
        return server;
    }

    public static string Fresh()
    {
        var connectionString = $"Server=127.0.0.1,{Server.Port};Database=Test{Interlocked.Increment(ref databases)};User Id=sa;Password=x;Encrypt=false;";
        var schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Schema.sql"));
        // The schema is split on lines that hold only GO, in any case and with surrounding
        // whitespace, because GO separates batches for tools and is not T-SQL; blank pieces are
        // dropped so Execute never gets an empty batch.
        using (var connection = new SqlConnection(connectionString))
            foreach (var batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(b => b.Trim().Length > 0))
                connection.Execute(batch);
        return connectionString;
    }

    public static void Insert(string connectionString, string table, object row)
    {
        // Column names are the row object's property names and the same names become @-parameters
        // Dapper binds, so new { A = 1, B = 2 } gives insert into T (A,B) values (@A,@B).
        var columns = row.GetType().GetProperties().Select(p => p.Name).ToList();
        using (var connection = new SqlConnection(connectionString))
            connection.Execute($"insert into {table} ({string.Join(",", columns)}) values ({string.Join(",", columns.Select(c => "@" + c))})", row);
    }

    public static void Config(string connectionString, string key, string value)
    {
        // Removing the old row first makes a second Config call for the same key replace its value
        // instead of adding another row.
        Execute(connectionString, "delete from ConfigParameter where ConfigKey = @key", new { key });
        Insert(connectionString, "ConfigParameter", new { ConfigKey = key, ConfigValue = value });
    }

    public static void Execute(string connectionString, string sql, object parameters = null)
    {
        using (var connection = new SqlConnection(connectionString))
            connection.Execute(sql, parameters);
    }
}
