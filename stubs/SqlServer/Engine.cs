// Stand-in for SQL Server (tests and the example only): speaks TDS 7.4 to System.Data.SqlClient and runs the statements on SQLite.
// This file: one SQLite connection per client session, statement execution and result column typing.
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public enum CT { Int, BigInt, Bit, Float, Dec, Date, NVar, NVarMax, Bin, BinMax }

public sealed class Col
{
    public string Name;
    public CT Type;
    public byte Scale;
}

public sealed class Result
{
    public List<Col> Cols;
    public List<object[]> Rows;
    public long Count = -1;
}

public static class Values
{
    static readonly Regex DateRx = new(@"^(\d{4})[-/](\d{1,2})[-/](\d{1,2})(?:[ T](\d{1,2}):(\d{2})(?::(\d{2})(?:\.(\d{1,7}))?)?)?$", RegexOptions.Compiled);
    static readonly Regex StoredRx = new(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$", RegexOptions.Compiled);

    public static string Fmt(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    static DateTime? Match(string s)
    {
        var m = DateRx.Match(s.Trim());
        if (!m.Success) return null;
        int G(int i) => m.Groups[i].Success ? int.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture) : 0;
        try
        {
            var d = new DateTime(G(1), G(2), G(3), G(4), G(5), G(6));
            return m.Groups[7].Success ? d.AddTicks((long)Math.Round(double.Parse("0." + m.Groups[7].Value, CultureInfo.InvariantCulture) * TimeSpan.TicksPerSecond)) : d;
        }
        catch (ArgumentOutOfRangeException) { return null; }
    }

    // Gregorian dates only (SQL Server's datetime starts in 1753), so Hijri strings such as '1445/11/14' stay as written.
    public static string NormDate(string s) => s.Length <= 30 && Match(s) is DateTime d && d.Year >= 1753 ? Fmt(d) : null;

    public static DateTime? ToDate(object v) => v switch
    {
        string s => Match(s) ?? (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var d) ? d : null),
        DateTime d => d,
        _ => null,
    };

    public static bool IsStoredDate(object v) => v is string s && StoredRx.IsMatch(s);

    public static object ToBit(object v) => v switch
    {
        null or DBNull => null,
        long l => l != 0 ? 1L : 0L,
        double d => d != 0 ? 1L : 0L,
        string s when bool.TryParse(s.Trim(), out var b) => b ? 1L : 0L,
        string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) => d != 0 ? 1L : 0L,
        _ => throw new InvalidCastException($"Conversion failed when converting the value '{v}' to data type bit."),
    };

    /// <summary>
    /// A text such as '3.7' becomes 3 here through the double branch, while SQL Server refuses to
    /// convert such a string to int.
    /// </summary>
    public static long ToLong(object v) => v switch
    {
        long l => l,
        double d => (long)d,
        string s when long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) => l,
        string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) => (long)d,
        _ => throw new InvalidCastException($"Conversion failed when converting the value '{v}' to data type int."),
    };

    public static double ToDouble(object v) => v switch
    {
        long l => l,
        double d => d,
        string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) => d,
        _ => throw new InvalidCastException($"Error converting data type nvarchar to float: '{v}'."),
    };

    public static decimal ToDec(object v) => v switch
    {
        long l => l,
        double d => (decimal)d,
        string s when decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) => d,
        _ => throw new InvalidCastException($"Error converting data type nvarchar to numeric: '{v}'."),
    };

    public static string ToText(object v) => v switch
    {
        string s => s,
        double d => d.ToString("R", CultureInfo.InvariantCulture),
        byte[] b => "0x" + Convert.ToHexString(b),
        _ => Convert.ToString(v, CultureInfo.InvariantCulture),
    };
}

public sealed class Db : IDisposable
{
    readonly string path;
    SqliteConnection conn;
    SqliteTransaction tx;

    public Db(string folder, string database)
    {
        string name = string.Concat(database.Split(Path.GetInvalidFileNameChars()));
        path = Path.Combine(folder, (name.Length == 0 ? "master" : name) + ".sqlite");
        Open();
    }

    void Open()
    {
        conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false, DefaultTimeout = 30 }.ToString());
        conn.Open();
        conn.CreateFunction("__now", () => Values.Fmt(DateTime.Now));
        conn.CreateFunction("__utcnow", () => Values.Fmt(DateTime.UtcNow));
        conn.CreateFunction("__dt", (object v) => Values.ToDate(v) is DateTime d ? Values.Fmt(d) : null);
        conn.CreateFunction("__date", (object v) => Values.ToDate(v) is DateTime d ? Values.Fmt(d.Date) : null);
        conn.CreateFunction("__part", (string p, object v) => Values.ToDate(v) is DateTime d ? (object)(long)(p == "Y" ? d.Year : p == "M" ? d.Month : d.Day) : null);
        conn.CreateFunction("__bit", (object v) => Values.ToBit(v));
        conn.CreateFunction("__split", (object l, object s) => l is string ls ? JsonSerializer.Serialize(ls.Split(s as string ?? ",")) : null);
        // Writes are not forced to disk, so an operating-system crash or power loss can drop
        // committed data, unlike SQL Server's default durable commits.
        Exec("PRAGMA synchronous = OFF");
        Exec("CREATE TABLE IF NOT EXISTS __procs(name TEXT PRIMARY KEY COLLATE NOCASE, def TEXT)");
    }

    public void Reset()
    {
        tx?.Dispose();
        tx = null;
        conn.Dispose();
        Open();
    }

    public void Begin() => tx ??= conn.BeginTransaction();

    public void Commit() { tx?.Commit(); tx?.Dispose(); tx = null; }

    public void Rollback() { tx?.Rollback(); tx?.Dispose(); tx = null; }

    public void Dispose() { tx?.Dispose(); conn?.Dispose(); }

    SqliteCommand Cmd(string sql, params (string, object)[] ps)
    {
        var c = conn.CreateCommand();
        c.CommandText = sql;
        c.Transaction = tx;
        foreach (var (k, v) in ps) c.Parameters.AddWithValue(k, v ?? DBNull.Value);
        return c;
    }

    void Exec(string sql, params (string, object)[] ps) { using var c = Cmd(sql, ps); c.ExecuteNonQuery(); }

    public string Lookup(string name) { using var c = Cmd("SELECT def FROM __procs WHERE name = $n", ("$n", name)); return c.ExecuteScalar() as string; }

    public void Run(string tsql, Dictionary<string, object> prms, List<Result> outp) => RunToks(Translator.Lex(tsql), prms, outp, 0);

    public void RunProc(string name, Dictionary<string, object> prms, List<Result> outp)
    {
        var def = Lookup(name) ?? throw new InvalidOperationException($"Could not find stored procedure '{name}'.");
        RunToks(Translator.BindDef(Translator.ParseDef(def), new(), new(), prms.Keys), prms, outp, 1);
    }

    void RunToks(List<Tok> toks, Dictionary<string, object> prms, List<Result> outp, int depth)
    {
        if (depth > 32) throw new InvalidOperationException("Maximum stored procedure nesting level exceeded (limit 32).");
        foreach (var stmt in Translator.Split(toks))
        {
            var tr = new Translator(Lookup);
            var st = tr.Translate(stmt);
            switch (st.Kind)
            {
                case SK.Begin: Begin(); break;
                case SK.Commit: Commit(); break;
                case SK.Rollback: Rollback(); break;
                case SK.Define: Exec("INSERT OR REPLACE INTO __procs(name, def) VALUES ($n, $d)", ("$n", st.Name), ("$d", st.Def)); break;
                case SK.Undefine: Exec("DELETE FROM __procs WHERE name = $n", ("$n", st.Name)); break;
                case SK.Exec: RunToks(st.Body, prms, outp, depth + 1); break;
                case SK.If:
                    using (var c = Cmd(st.Cond, Bind(prms)))
                        if (Convert.ToInt64(c.ExecuteScalar()) == 1) RunToks(st.Body, prms, outp, depth + 1);
                    break;
                case SK.Sql:
                    foreach (var sql in st.Sql) Query(sql, tr.Hints, prms, outp);
                    break;
            }
        }
    }

    static (string, object)[] Bind(Dictionary<string, object> prms) => prms.Select(p => (p.Key, p.Value)).ToArray();

    void Query(string sql, Dictionary<string, string> hints, Dictionary<string, object> prms, List<Result> outp)
    {
        using var c = Cmd(sql, Bind(prms));
        using var r = c.ExecuteReader();
        if (r.FieldCount == 0)
        {
            string verb = sql.TrimStart().Split(' ', 2)[0].ToUpperInvariant();
            if (verb is "INSERT" or "UPDATE" or "DELETE" or "REPLACE") outp.Add(new Result { Count = r.RecordsAffected });
            return;
        }
        var rows = new List<object[]>();
        string[] decl = null;
        while (r.Read())
        {
            decl ??= Declared(r);
            var row = new object[r.FieldCount];
            for (int i = 0; i < row.Length; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
            rows.Add(row);
        }
        decl ??= Declared(r);
        var cols = new List<Col>();
        for (int i = 0; i < r.FieldCount; i++)
        {
            string name = r.GetName(i);
            cols.Add(MakeCol(name, decl[i] ?? (hints.TryGetValue(name, out var h) ? h : null), rows, i));
        }
        outp.Add(new Result { Cols = cols, Rows = rows, Count = rows.Count });
    }

    static string[] Declared(SqliteDataReader r)
    {
        var d = new string[r.FieldCount];
        for (int i = 0; i < d.Length; i++)
        {
            string n;
            try { n = r.GetDataTypeName(i)?.Split('(')[0].Trim().ToUpperInvariant(); } catch (InvalidOperationException) { n = null; }
            d[i] = n is null or "" or "INTEGER" or "REAL" or "TEXT" or "BLOB" ? null : n;
        }
        return d;
    }

    static Col MakeCol(string name, string type, List<object[]> rows, int i)
    {
        var vals = rows.Select(r => r[i]).Where(v => v != null).ToList();
        // Types come from the declared or hinted column type, or else from the returned values. An
        // expression whose values are all whole numbers goes out as int (bigint past int range),
        // and one with no values goes out as nvarchar, whereas SQL Server fixes result types from
        // the query alone. DATE and DATETIME2 both go out as 8-byte datetime, and TIME and
        // UNIQUEIDENTIFIER go out as text, where SQL Server sends each as its own type.
        CT ct = type switch
        {
            "INT" or "SMALLINT" or "TINYINT" => CT.Int,
            "BIGINT" => CT.BigInt,
            "BIT" => CT.Bit,
            "FLOAT" or "REAL" or "DOUBLE" => CT.Float,
            "DECIMAL" or "NUMERIC" or "MONEY" or "SMALLMONEY" => CT.Dec,
            "DATETIME" or "DATE" or "DATETIME2" or "SMALLDATETIME" => CT.Date,
            "VARBINARY" or "BINARY" or "IMAGE" => CT.Bin,
            "NVARCHAR" or "VARCHAR" or "NCHAR" or "CHAR" or "TEXT" or "NTEXT" or "TIME" or "UNIQUEIDENTIFIER" or "SYSNAME" => CT.NVar,
            _ => vals.Count == 0 ? CT.NVar
                : vals.All(v => v is long) ? CT.Int
                : vals.All(v => v is long or double) ? CT.Float
                : vals.All(Values.IsStoredDate) ? CT.Date
                : vals.All(v => v is byte[]) ? CT.Bin
                : CT.NVar,
        };
        if (ct == CT.Int && vals.Any(v => v is long l && (l > int.MaxValue || l < int.MinValue))) ct = CT.BigInt;
        if (ct == CT.NVar && vals.Any(v => Values.ToText(v).Length > 4000)) ct = CT.NVarMax;
        if (ct == CT.Bin && vals.Any(v => (v as byte[])?.Length > 8000 || v is string s && s.Length > 8000)) ct = CT.BinMax;
        byte scale = 0;
        // Scale is the largest scale among the returned values, capped at 12, and not a declared
        // scale as in SQL Server; for example, values 1.5 and 2.25 give scale 2.
        if (ct == CT.Dec)
            foreach (var v in vals) scale = Math.Min((byte)12, Math.Max(scale, (byte)((decimal.GetBits(Values.ToDec(v))[3] >> 16) & 0xFF)));
        return new Col { Name = name, Type = ct, Scale = scale };
    }
}
