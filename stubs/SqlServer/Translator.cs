// Stand-in for SQL Server (tests and the example only): speaks TDS 7.4 to System.Data.SqlClient and runs the statements on SQLite.
// This file: T-SQL tokens, statement splitting and the T-SQL -> SQLite translation.
using System.Text;

namespace SqlServerStandIn;

public enum K { Space, Word, Ident, Str, Num, Param, Sym }

public sealed record Tok(K Kind, string Text)
{
    public bool Is(string w) => Kind == K.Word && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
    public bool Name(string w) => (Kind == K.Word || Kind == K.Ident) && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
    public bool Sym(string s) => Kind == K.Sym && Text == s;
    public string Up => Kind == K.Word ? Text.ToUpperInvariant() : Kind == K.Sym ? Text : "";
    public string Sql => Kind switch
    {
        K.Ident => "\"" + Text.Replace("\"", "\"\"") + "\"",
        K.Str => "'" + Text.Replace("'", "''") + "'",
        _ => Text,
    };
}

public enum SK { Sql, Noop, Begin, Commit, Rollback, Define, Undefine, Exec, If }

public sealed class Stmt
{
    public SK Kind;
    public List<string> Sql = new();
    public string Name, Def, Cond;
    public List<Tok> Body;
}

public sealed class Def
{
    public string Name;
    public bool IsProc;
    public List<(string Name, List<Tok> Default)> Params = new();
    public List<Tok> Body;
}

public sealed class Translator
{
    static readonly HashSet<string> Starters = new() { "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "EXEC", "EXECUTE", "TRUNCATE", "DECLARE", "PRINT", "USE", "IF", "COMMIT", "ROLLBACK", "BEGIN", "SET" };
    static readonly HashSet<string> TextTypes = new() { "NVARCHAR", "VARCHAR", "NCHAR", "CHAR", "TEXT", "NTEXT", "SYSNAME" };
    static readonly HashSet<string> NotFunctions = new() { "IN", "VALUES", "EXISTS", "AS", "ON", "AND", "OR", "NOT", "WHERE", "WHEN", "THEN", "ELSE", "INTO", "FROM", "JOIN", "COUNT", "SUM", "MIN", "MAX", "AVG", "ABS", "ROUND", "UPPER", "LOWER", "LTRIM", "RTRIM", "TRIM", "REPLACE", "COALESCE", "IFNULL", "NULLIF", "SELECT", "OVER", "KEY", "REFERENCES", "TABLE", "CHECK", "UNIQUE", "DEFAULT", "DECIMAL", "NUMERIC", "NVARCHAR", "VARCHAR", "CHAR", "NCHAR", "VARBINARY", "FLOAT" };

    readonly Func<string, string> lookup;
    public readonly Dictionary<string, string> Hints = new(StringComparer.OrdinalIgnoreCase);

    public Translator(Func<string, string> lookup) { this.lookup = lookup; }

    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        char At(int j) => j < n ? s[j] : '\0';
        while (i < n)
        {
            char c = s[i];
            int st = i;
            if (char.IsWhiteSpace(c))
            {
                while (i < n && char.IsWhiteSpace(s[i])) i++;
                r.Add(new Tok(K.Space, s[st..i]));
            }
            else if (c == '-' && At(i + 1) == '-')
            {
                while (i < n && s[i] != '\n') i++;
                r.Add(new Tok(K.Space, "\n"));
            }
            else if (c == '/' && At(i + 1) == '*')
            {
                int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = e < 0 ? n : e + 2;
                r.Add(new Tok(K.Space, " "));
            }
            else if (c == '\'' || ((c == 'N' || c == 'n') && At(i + 1) == '\''))
            {
                i = s.IndexOf('\'', i) + 1;
                var sb = new StringBuilder();
                while (i < n)
                {
                    if (s[i] == '\'') { if (At(i + 1) == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(K.Str, sb.ToString()));
            }
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                var sb = new StringBuilder();
                i++;
                while (i < n)
                {
                    if (s[i] == close) { if (At(i + 1) == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(K.Ident, sb.ToString()));
            }
            else if (c == '@')
            {
                i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '@' or '#' or '$')) i++;
                r.Add(new Tok(K.Param, s[st..i]));
            }
            else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(i + 1))))
            {
                if (c == '0' && (At(i + 1) == 'x' || At(i + 1) == 'X'))
                {
                    i += 2;
                    while (i < n && Uri.IsHexDigit(s[i])) i++;
                    r.Add(new Tok(K.Num, "X'" + s[(st + 2)..i] + "'"));
                    continue;
                }
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(At(i + 1)) || ((At(i + 1) == '-' || At(i + 1) == '+') && char.IsDigit(At(i + 2)))))
                {
                    i += 2;
                    while (i < n && char.IsDigit(s[i])) i++;
                }
                r.Add(new Tok(K.Num, s[st..i]));
            }
            else if (char.IsLetter(c) || c == '_' || c == '#')
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '$' or '#')) i++;
                r.Add(new Tok(K.Word, s[st..i]));
            }
            else
            {
                i++;
                r.Add(new Tok(K.Sym, c.ToString()));
            }
        }
        return r;
    }

    static int Next(List<Tok> t, int i, int end = int.MaxValue)
    {
        end = Math.Min(end, t.Count);
        while (i < end && t[i].Kind == K.Space) i++;
        return i;
    }

    static int Prev(List<Tok> t, int i, int start = 0)
    {
        while (i >= start && t[i].Kind == K.Space) i--;
        return i;
    }

    static Tok At(List<Tok> t, int i) => i >= 0 && i < t.Count ? t[i] : new Tok(K.Space, "");

    static int Close(List<Tok> t, int open)
    {
        int d = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].Sym("(")) d++;
            else if (t[i].Sym(")") && --d == 0) return i;
        }
        throw new InvalidOperationException("Incorrect syntax: missing ')'.");
    }

    static List<(int A, int B)> SplitTop(List<Tok> t, int a, int b)
    {
        var r = new List<(int, int)>();
        int d = 0, st = a;
        for (int i = a; i < b; i++)
        {
            if (t[i].Sym("(")) d++;
            else if (t[i].Sym(")")) d--;
            else if (t[i].Sym(",") && d == 0) { r.Add((st, i)); st = i + 1; }
        }
        if (Next(t, st, b) < b || r.Count > 0) r.Add((st, b));
        return r;
    }

    static bool IsTran(List<Tok> t, int i) { var k = At(t, Next(t, i + 1)); return k.Is("TRAN") || k.Is("TRANSACTION"); }

    public static List<List<Tok>> Split(List<Tok> t)
    {
        var res = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0;
        string first = null, second = null, verb = null, prev = null;
        bool ifPending = false, consumeAll = false, hasValues = false;
        void Flush()
        {
            if (cur.Any(k => k.Kind != K.Space)) res.Add(cur);
            cur = new List<Tok>();
            first = second = verb = prev = null;
            ifPending = consumeAll = hasValues = false;
            depth = 0;
        }
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            if (k.Kind == K.Space) { cur.Add(k); continue; }
            if (consumeAll) { cur.Add(k); continue; }
            if (k.Sym(";") && depth == 0) { Flush(); continue; }
            string u = k.Up;
            if (k.Kind == K.Word)
            {
                if (u == "GO" && depth == 0 && (i == 0 || t[i - 1].Text.Contains('\n')) && (i + 1 >= t.Count || t[i + 1].Text.Contains('\n'))) { Flush(); continue; }
                if (depth == 0 && first != null && Starters.Contains(u))
                {
                    bool split;
                    if (ifPending) { ifPending = false; verb = u; split = false; }
                    else split = u switch
                    {
                        "SELECT" => prev is not ("UNION" or "ALL" or "EXCEPT" or "INTERSECT" or "AS") && !(verb == "INSERT" && !hasValues) && verb != "WITH",
                        "INSERT" or "UPDATE" or "DELETE" => !(prev == "ON" && verb is "CREATE" or "ALTER"),
                        "SET" => verb != "UPDATE",
                        "BEGIN" => IsTran(t, i),
                        _ => true,
                    };
                    if (split) Flush();
                }
                if (first == null) { first = verb = u; ifPending = u == "IF"; }
                else if (second == null) second = u;
                if (first is "CREATE" or "ALTER" && second is "PROC" or "PROCEDURE" or "FUNCTION" or "VIEW" or "TRIGGER" or "OR") consumeAll = true;
                if (u == "CASE" || (u == "BEGIN" && !IsTran(t, i))) depth++;
                else if (u == "END") depth = Math.Max(0, depth - 1);
                if (u == "VALUES") hasValues = true;
            }
            else if (k.Sym("(")) depth++;
            else if (k.Sym(")")) depth--;
            if (first == null) first = verb = u;
            prev = k.Kind == K.Word ? u : k.Text;
            cur.Add(k);
        }
        Flush();
        return res;
    }

    static (string Name, int Next) QualifiedName(List<Tok> t, int i)
    {
        i = Next(t, i);
        string name = t[i].Text;
        int j = Next(t, i + 1);
        while (At(t, j).Sym("."))
        {
            i = Next(t, j + 1);
            name = t[i].Text;
            j = Next(t, i + 1);
        }
        return (name, i + 1);
    }

    static List<Tok> Range(List<Tok> t, int a, int b) => t.GetRange(a, Math.Max(0, b - a));

    static List<Tok> StripParens(List<Tok> t)
    {
        int a = Next(t, 0), b = Prev(t, t.Count - 1);
        if (a < t.Count && t[a].Sym("(") && Close(t, a) == b) return Range(t, a + 1, b);
        return t;
    }

    static List<Tok> StripBeginEnd(List<Tok> t)
    {
        int a = Next(t, 0), b = Prev(t, t.Count - 1);
        if (a < t.Count && t[a].Is("BEGIN") && !IsTran(t, a) && b > a && t[b].Is("END")) return Range(t, a + 1, b);
        return t;
    }

    public static Def ParseDef(string text)
    {
        var t = Lex(text);
        int j = Next(t, Next(t, 0) + 1);
        if (t[j].Is("OR")) j = Next(t, Next(t, j + 1) + 1);
        var d = new Def { IsProc = !t[j].Is("FUNCTION") };
        int after;
        (d.Name, after) = QualifiedName(t, j + 1);
        List<(int A, int B)> ps;
        if (d.IsProc)
        {
            int asAt = after;
            for (int dd = 0; asAt < t.Count; asAt++)
            {
                if (t[asAt].Sym("(")) dd++;
                else if (t[asAt].Sym(")")) dd--;
                else if (dd == 0 && t[asAt].Is("AS") && At(t, Prev(t, asAt - 1)).Kind != K.Param) break;
            }
            var region = StripParens(Range(t, after, asAt));
            int w = region.FindIndex(k => k.Is("WITH"));
            if (w >= 0) region = Range(region, 0, w);
            ps = SplitTop(region, 0, region.Count);
            d.Body = StripBeginEnd(Range(t, asAt + 1, t.Count));
            AddParams(d, region, ps);
        }
        else
        {
            int open = Next(t, after), close = Close(t, open);
            ps = SplitTop(t, open + 1, close);
            AddParams(d, t, ps);
            int r = close + 1;
            while (r < t.Count && !t[r].Is("RETURN")) r++;
            // Only inline table-valued functions are accepted here; SQL Server also accepts scalar
            // and multi-statement table-valued functions.
            if (r >= t.Count) throw new InvalidOperationException("Only inline table-valued functions (RETURNS TABLE AS RETURN (select ...)) are supported by the stand-in.");
            d.Body = StripParens(StripBeginEnd(Range(t, r + 1, t.Count)));
        }
        return d;
    }

    static void AddParams(Def d, List<Tok> t, List<(int A, int B)> ps)
    {
        foreach (var (a, b) in ps)
        {
            int p = Next(t, a, b);
            if (p >= b || t[p].Kind != K.Param) continue;
            int eq = p;
            while (eq < b && !t[eq].Sym("=")) eq++;
            List<Tok> dflt = null;
            if (eq < b)
            {
                dflt = Range(t, eq + 1, b);
                dflt.RemoveAll(k => k.Is("OUTPUT") || k.Is("OUT") || k.Is("READONLY"));
            }
            d.Params.Add((t[p].Text.ToLowerInvariant(), dflt));
        }
    }

    public static List<Tok> Subst(List<Tok> body, Dictionary<string, List<Tok>> map)
    {
        var r = new List<Tok>();
        foreach (var k in body)
        {
            if (k.Kind == K.Param && map.TryGetValue(k.Text.ToLowerInvariant(), out var v))
            {
                r.Add(new Tok(K.Sym, "("));
                r.AddRange(v);
                r.Add(new Tok(K.Sym, ")"));
            }
            else r.Add(k);
        }
        return r;
    }

    static readonly List<Tok> Null = new() { new Tok(K.Word, "NULL") };

    public static List<Tok> BindDef(Def d, Dictionary<string, List<Tok>> named, List<List<Tok>> positional, ICollection<string> supplied)
    {
        var map = new Dictionary<string, List<Tok>>();
        for (int i = 0; i < d.Params.Count; i++)
        {
            var (name, dflt) = d.Params[i];
            if (named.TryGetValue(name, out var v)) map[name] = v;
            else if (i < positional.Count) map[name] = positional[i];
            else if (supplied == null || !supplied.Contains(name)) map[name] = dflt ?? Null;
        }
        return Subst(d.Body, map);
    }

    public Stmt Translate(List<Tok> t)
    {
        int i = Next(t, 0);
        if (i >= t.Count) return new Stmt { Kind = SK.Noop };
        string w = t[i].Up;
        int j = Next(t, i + 1);
        string w2 = At(t, j).Up;
        switch (w)
        {
            // SQL Server assigns the variable; here SET with a variable throws instead.
            case "SET" when At(t, j).Kind == K.Param: throw new NotSupportedException("Variables (SET @x) are not supported by the SQL Server stand-in.");
            // These run as no-ops. SQL Server would change session options for SET, switch
            // database for USE, and send a message for PRINT.
            case "SET": case "USE": case "PRINT": return new Stmt { Kind = SK.Noop };
            case "BEGIN" when IsTran(t, i): return new Stmt { Kind = SK.Begin };
            case "COMMIT": return new Stmt { Kind = SK.Commit };
            case "ROLLBACK": return new Stmt { Kind = SK.Rollback };
            // Local variables are not supported here; SQL Server would declare them.
            case "DECLARE": throw new NotSupportedException("DECLARE is not supported by the SQL Server stand-in.");
            case "EXEC": case "EXECUTE": return Exec(t, j);
            case "IF": return If(t, j);
            // This becomes a plain DELETE, so the SQLite AUTOINCREMENT counter keeps counting. SQL
            // Server's TRUNCATE TABLE resets the identity to its seed.
            case "TRUNCATE": return Sql("DELETE FROM " + Emit(t, Next(t, j + 1), t.Count));
        }
        if (w is "CREATE" or "ALTER" or "DROP")
        {
            int k = j;
            if (w2 == "OR") k = Next(t, Next(t, k + 1) + 1);
            string obj = At(t, k).Up;
            if (obj is "PROC" or "PROCEDURE" or "FUNCTION")
            {
                if (w == "DROP")
                {
                    int n = Next(t, k + 1);
                    if (t[n].Is("IF")) n = Next(t, Next(t, n + 1) + 1);
                    return new Stmt { Kind = SK.Undefine, Name = QualifiedName(t, n).Name };
                }
                string text = string.Concat(t.Select(x => x.Sql));
                return new Stmt { Kind = SK.Define, Name = ParseDef(text).Name, Def = text };
            }
            if (obj == "TABLE" && w == "CREATE") return CreateTable(t, k + 1);
            if (obj == "TABLE" && w == "ALTER") return AlterTable(t, k + 1);
            // Triggers throw here; SQL Server would create them.
            if (obj == "TRIGGER") throw new NotSupportedException("Triggers are not supported by the SQL Server stand-in.");
        }
        return Sql(Emit(Clean(t), 0, int.MaxValue));
    }

    static Stmt Sql(string s) => new() { Kind = SK.Sql, Sql = { s } };

    Stmt Exec(List<Tok> t, int i)
    {
        if (At(t, i).Kind == K.Param && At(t, Next(t, i + 1)).Sym("=")) i = Next(t, i + 1) + 1;
        var (name, after) = QualifiedName(t, i);
        var named = new Dictionary<string, List<Tok>>();
        var positional = new List<List<Tok>>();
        foreach (var (a, b) in SplitTop(t, after, t.Count))
        {
            var arg = Range(t, a, b);
            arg.RemoveAll(k => k.Is("OUTPUT") || k.Is("OUT"));
            int p = Next(arg, 0), eq = Next(arg, p + 1);
            // OUTPUT and OUT are removed before binding, so output parameters never write back to
            // the caller. The @ret = prefix skipped above also receives no return value, unlike in
            // SQL Server.
            if (At(arg, p).Kind == K.Param && At(arg, eq).Sym("=")) named[arg[p].Text.ToLowerInvariant()] = Range(arg, eq + 1, arg.Count);
            else positional.Add(arg);
        }
        var def = lookup(name) ?? throw new InvalidOperationException($"Could not find stored procedure '{name}'.");
        var d = ParseDef(def);
        if (!d.IsProc) throw new InvalidOperationException($"'{name}' is not a stored procedure.");
        return new Stmt { Kind = SK.Exec, Body = BindDef(d, named, positional, null) };
    }

    Stmt If(List<Tok> t, int a)
    {
        int d = 0, i = a;
        for (; i < t.Count; i++)
        {
            if (t[i].Sym("(")) d++;
            else if (t[i].Sym(")")) d--;
            else if (d == 0 && t[i].Kind == K.Word && Starters.Contains(t[i].Up)) break;
        }
        return new Stmt { Kind = SK.If, Cond = "SELECT CASE WHEN " + Emit(t, a, i) + " THEN 1 ELSE 0 END", Body = StripBeginEnd(Range(t, i, t.Count)) };
    }

    static List<Tok> Clean(List<Tok> t)
    {
        var r = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            int n = Next(t, i + 1);
            if (k.Is("CLUSTERED") || k.Is("NONCLUSTERED") || k.Is("ROWGUIDCOL")) continue;
            if ((k.Is("WITH") || k.Is("INCLUDE")) && At(t, n).Sym("(")) { i = Close(t, n); continue; }
            // ON PRIMARY, TEXTIMAGE_ON and COLLATE clauses are dropped, so a declared collation
            // has no effect. SQL Server applies the collation that is written.
            if ((k.Is("ON") && At(t, n).Name("PRIMARY") && !At(t, Next(t, n + 1)).Is("KEY")) || k.Is("TEXTIMAGE_ON") || k.Is("COLLATE")) { i = n; continue; }
            r.Add(k);
        }
        return r;
    }

    Stmt CreateTable(List<Tok> t, int at)
    {
        int open = at;
        while (!t[open].Sym("(")) open++;
        string table = Emit(t, at, open).Trim();
        int close = Close(t, open);
        var parts = new List<string>();
        var cols = SplitTop(t, open + 1, close).Select(p => Range(t, p.A, p.B)).ToList();
        string identity = null, seed = null;
        foreach (var def in cols)
        {
            int j = Next(def, 0);
            if (j >= def.Count) continue;
            if (def[j].Kind == K.Word && def[j].Up is "CONSTRAINT" or "PRIMARY" or "UNIQUE" or "FOREIGN" or "CHECK" or "INDEX") continue;
            var (text, id, sd) = Column(def);
            if (id) { identity = text; seed = sd; }
            parts.Add(text);
        }
        foreach (var def in cols)
        {
            int j = Next(def, 0);
            if (j >= def.Count || def[j].Kind != K.Word || def[j].Up is not ("CONSTRAINT" or "PRIMARY" or "UNIQUE" or "FOREIGN" or "CHECK")) continue;
            var c = Clean(def);
            bool pk = c.Any(k => k.Is("PRIMARY"));
            // When an IDENTITY column exists, any table-level PRIMARY KEY constraint is dropped
            // and the identity column becomes the key, even if the constraint named other columns.
            if (pk && identity != null) continue;
            parts.Add(Emit(c, 0, c.Count).Trim());
        }
        var st = Sql($"CREATE TABLE {table} ({string.Join(", ", parts)})");
        if (seed != null && seed != "1") st.Sql.Add($"INSERT INTO sqlite_sequence(name, seq) VALUES ('{table.Trim('"')}', {seed} - 1)");
        return st;
    }

    (string Text, bool Identity, string Seed) Column(List<Tok> def)
    {
        int j = Next(def, 0);
        string name = def[j].Sql;
        int ty = Next(def, j + 1);
        string type = def[ty].Text;
        int restAt = ty + 1;
        int p = Next(def, ty + 1);
        if (At(def, p).Sym("("))
        {
            int c = Close(def, p);
            string args = string.Concat(Range(def, p, c + 1).Select(k => k.Text));
            if (!args.Contains("max", StringComparison.OrdinalIgnoreCase)) type += args;
            restAt = c + 1;
        }
        var rest = Clean(Range(def, restAt, def.Count));
        for (int i = 0; i < rest.Count; i++)
        {
            if (!rest[i].Is("IDENTITY")) continue;
            string seed = "1";
            int o = Next(rest, i + 1);
            if (At(rest, o).Sym("(")) seed = At(rest, Next(rest, o + 1)).Text;
            return ($"{name} INTEGER PRIMARY KEY AUTOINCREMENT", true, seed);
        }
        var sb = new StringBuilder($"{name} {type}");
        // Text-typed columns always get NOCASE, whatever collation the script declared.
        if (TextTypes.Contains(type.Split('(')[0].ToUpperInvariant())) sb.Append(" COLLATE NOCASE");
        int di = rest.FindIndex(k => k.Is("DEFAULT"));
        if (di < 0) sb.Append(' ').Append(Emit(rest, 0, rest.Count));
        else
        {
            int v = Next(rest, di + 1);
            int e = At(rest, v).Sym("(") ? Close(rest, v) : At(rest, Next(rest, v + 1)).Sym("(") ? Close(rest, Next(rest, v + 1)) : v;
            if (At(rest, v).Sym("-")) e = Next(rest, v + 1);
            sb.Append(' ').Append(Emit(rest, 0, di)).Append(" DEFAULT (").Append(Emit(rest, v, e + 1).Trim()).Append(") ").Append(Emit(rest, e + 1, rest.Count));
        }
        return (sb.ToString().Trim(), false, null);
    }

    Stmt AlterTable(List<Tok> t, int at)
    {
        int add = at;
        while (add < t.Count && !t[add].Is("ADD") && !t[add].Is("DROP") && !t[add].Is("ALTER") && !t[add].Is("CHECK") && !t[add].Is("NOCHECK") && !t[add].Is("WITH")) add++;
        string table = Emit(t, at, add).Trim();
        // ALTER COLUMN, CHECK, NOCHECK and WITH forms do nothing here; SQL Server would apply
        // them.
        if (add >= t.Count || !t[add].Is("ADD") && !t[add].Is("DROP")) return new Stmt { Kind = SK.Noop };
        int n = Next(t, add + 1);
        // Constraints and defaults added by ALTER TABLE are ignored here, so they are never
        // enforced.
        if (At(t, n).Is("CONSTRAINT") || At(t, n).Is("PRIMARY") || At(t, n).Is("FOREIGN") || At(t, n).Is("UNIQUE") || At(t, n).Is("DEFAULT") || At(t, n).Is("CHECK")) return new Stmt { Kind = SK.Noop };
        if (t[add].Is("DROP")) return Sql($"ALTER TABLE {table} {Emit(t, add, t.Count).Trim()}");
        if (At(t, n).Is("COLUMN")) n++;
        var st = new Stmt { Kind = SK.Sql };
        foreach (var (a, b) in SplitTop(t, n, t.Count))
        {
            string col = Column(Range(t, a, b)).Text;
            // A NOT NULL column added without a default is made nullable here. SQL Server keeps
            // NOT NULL and rejects the ALTER when existing rows would violate it.
            if (!col.Contains("DEFAULT", StringComparison.OrdinalIgnoreCase)) col = col.Replace("NOT NULL", "", StringComparison.OrdinalIgnoreCase);
            st.Sql.Add($"ALTER TABLE {table} ADD COLUMN {col}");
        }
        return st;
    }

    public string Emit(List<Tok> t, int a, int b)
    {
        b = Math.Min(b, t.Count);
        var sb = new StringBuilder();
        string limit = null;
        int prevSig = -1;
        for (int i = a; i < b; i++)
        {
            var k = t[i];
            if (k.Kind == K.Space) { if (sb.Length > 0 && sb[^1] != ' ') sb.Append(' '); continue; }
            int n = Next(t, i + 1, b);
            if (k.Name("dbo") && At(t, n).Sym(".") && n < b) { i = n; continue; }
            switch (k.Kind)
            {
                case K.Str:
                    sb.Append(new Tok(K.Str, Values.NormDate(k.Text) ?? k.Text).Sql);
                    break;
                case K.Param:
                    // @@ variables other than @@IDENTITY, such as @@ROWCOUNT, give NULL here; SQL
                    // Server returns their values.
                    sb.Append(k.Text.StartsWith("@@") ? (k.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) ? "last_insert_rowid()" : "NULL") : k.Text.ToLowerInvariant());
                    break;
                case K.Word:
                    if (n < b && t[n].Sym("(") && Call(t, i, n, sb)) { i = Close(t, n); break; }
                    if (!Word(t, ref i, b, sb, ref limit, prevSig)) sb.Append(k.Text);
                    break;
                case K.Sym when k.Text == "(":
                    int c = Close(t, i);
                    sb.Append('(').Append(Emit(t, i + 1, c).Trim()).Append(')');
                    i = c;
                    break;
                case K.Sym when k.Text == "+" && (At(t, prevSig).Kind == K.Str || At(t, n).Kind == K.Str):
                    sb.Append("||");
                    break;
                default:
                    sb.Append(k.Sql);
                    break;
            }
            prevSig = i;
        }
        if (limit != null) sb.Append(" LIMIT ").Append(limit);
        return sb.ToString();
    }

    bool Word(List<Tok> t, ref int i, int b, StringBuilder sb, ref string limit, int prevSig)
    {
        switch (t[i].Up)
        {
            case "SELECT":
                sb.Append("SELECT");
                int j = Next(t, i + 1, b);
                if (At(t, j).Is("DISTINCT") || At(t, j).Is("ALL")) { sb.Append(' ').Append(t[j].Text); i = j; j = Next(t, j + 1, b); }
                if (!At(t, j).Is("TOP")) return true;
                int v = Next(t, j + 1, b);
                if (t[v].Sym("(")) { int c = Close(t, v); limit = Emit(t, v + 1, c).Trim(); i = c; }
                else { limit = t[v].Text; i = v; }
                int p = Next(t, i + 1, b);
                // TOP n PERCENT is treated as TOP n rows. SQL Server returns that percentage of
                // the rows.
                if (At(t, p).Is("PERCENT")) i = p;
                return true;
            case "DELETE":
                sb.Append("DELETE");
                if (!At(t, prevSig).Is("ON") && !At(t, Next(t, i + 1, b)).Is("FROM")) sb.Append(" FROM");
                return true;
            case "CURRENT_TIMESTAMP":
                sb.Append("__now()");
                return true;
        }
        return false;
    }

    bool Call(List<Tok> t, int i, int open, StringBuilder sb)
    {
        int close = Close(t, open);
        var args = SplitTop(t, open + 1, close);
        string A(int x) => x < args.Count ? Emit(t, args[x].A, args[x].B).Trim() : "NULL";
        string u = t[i].Up;
        switch (u)
        {
            case "ISNULL": sb.Append($"ifnull({A(0)}, {A(1)})"); return true;
            case "GETDATE": case "SYSDATETIME": sb.Append("__now()"); return true;
            case "GETUTCDATE": case "SYSUTCDATETIME": sb.Append("__utcnow()"); return true;
            case "SCOPE_IDENTITY": sb.Append("last_insert_rowid()"); return true;
            case "YEAR": case "MONTH": case "DAY": sb.Append($"__part('{u[0]}', {A(0)})"); return true;
            case "CONCAT": sb.Append('(').Append(string.Join(" || ", args.Select((_, x) => $"ifnull({A(x)}, '')"))).Append(')'); return true;
            case "LEN": sb.Append($"length(rtrim({A(0)}))"); return true;
            case "SUBSTRING": sb.Append($"substr({A(0)}, {A(1)}, {A(2)})"); return true;
            case "STRING_SPLIT": sb.Append($"(SELECT value FROM json_each(__split({A(0)}, {A(1)})))"); return true;
            // This gives 32 lowercase hex digits without hyphens, unlike SQL Server's
            // uniqueidentifier text form.
            case "NEWID": sb.Append("lower(hex(randomblob(16)))"); return true;
            case "OBJECT_ID":
                var arg = t[Next(t, open + 1)];
                string obj = arg.Kind == K.Str ? Lex(arg.Text).Where(x => x.Kind is K.Word or K.Ident).Last().Text.Replace("'", "''") : null;
                // This yields 1 or NULL rather than the object's integer id that SQL Server
                // returns.
                sb.Append(obj == null ? "NULL" : $"(SELECT 1 FROM (SELECT name FROM sqlite_master UNION ALL SELECT name FROM __procs) WHERE name = '{obj}' COLLATE NOCASE LIMIT 1)");
                return true;
            case "CAST": case "TRY_CAST":
                int asAt = close - 1;
                while (asAt > open && !t[asAt].Is("AS")) asAt--;
                sb.Append(Cast(Emit(t, open + 1, asAt).Trim(), t[Next(t, asAt + 1)].Up, t, close));
                return true;
            case "CONVERT": case "TRY_CONVERT":
                // Any style argument is ignored here; in SQL Server the third CONVERT argument
                // selects the output format.
                sb.Append(Cast(A(1), t[Next(t, open + 1)].Up, t, close));
                return true;
        }
        if (t[i].Kind != K.Word || NotFunctions.Contains(u)) return false;
        var def = lookup(t[i].Text);
        if (def == null) return false;
        var d = ParseDef(def);
        if (d.IsProc) return false;
        var body = BindDef(d, new(), args.Select(x => Range(t, x.A, x.B)).ToList(), null);
        sb.Append('(').Append(Emit(body, 0, body.Count).Trim()).Append(')');
        return true;
    }

    string Cast(string e, string type, List<Tok> t, int close)
    {
        string r = type switch
        {
            "BIT" => $"__bit({e})",
            "DATE" => $"__date({e})",
            "DATETIME" or "DATETIME2" or "SMALLDATETIME" => $"__dt({e})",
            "INT" or "BIGINT" or "SMALLINT" or "TINYINT" => $"cast({e} as integer)",
            "FLOAT" or "REAL" or "DECIMAL" or "NUMERIC" or "MONEY" => $"cast({e} as real)",
            _ => $"cast({e} as text)",
        };
        Hints[r] = type;
        int n = Next(t, close + 1);
        if (At(t, n).Is("AS")) n = Next(t, n + 1);
        else if (!(At(t, n).Kind == K.Ident || At(t, n).Kind == K.Word && (At(t, Next(t, n + 1)).Sym(",") || At(t, Next(t, n + 1)).Is("FROM") || Next(t, n + 1) >= t.Count))) return r;
        if (At(t, n).Kind is K.Word or K.Ident or K.Str) Hints[At(t, n).Text] = type;
        return r;
    }
}
