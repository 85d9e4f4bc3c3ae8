// Stand-in for SQL Server (tests and the example only): speaks TDS 7.4 to System.Data.SqlClient and runs the statements on SQLite.
// This file: the listener and the TDS protocol (PRELOGIN, LOGIN7, SQL batch, RPC, transaction manager, attention).
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

public sealed class TdsServer : IDisposable
{
    readonly int requestedPort;
    readonly string folder;
    readonly List<TcpClient> clients = new();
    TcpListener listener;
    volatile bool stopped;

    public int Port { get; private set; }

    public TdsServer(int port, string dataFolder)
    {
        requestedPort = port;
        folder = Path.GetFullPath(dataFolder);
    }

    public void Start()
    {
        Directory.CreateDirectory(folder);
        listener = new TcpListener(IPAddress.Loopback, requestedPort);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(Accept) { IsBackground = true, Name = "tds-accept" }.Start();
    }

    void Accept()
    {
        while (!stopped)
        {
            TcpClient c;
            try { c = listener.AcceptTcpClient(); } catch (Exception) { break; }
            c.NoDelay = true;
            lock (clients) clients.Add(c);
            new Thread(() =>
            {
                try { new TdsSession(c.GetStream(), folder).Run(); }
                catch (Exception) { }
                finally { lock (clients) clients.Remove(c); c.Dispose(); }
            }) { IsBackground = true, Name = "tds-session" }.Start();
        }
    }

    public void Dispose()
    {
        stopped = true;
        try { listener?.Stop(); } catch (SocketException) { }
        lock (clients)
        {
            foreach (var c in clients) c.Dispose();
            clients.Clear();
        }
    }
}

sealed class Rd
{
    readonly byte[] b;
    public int P;
    public Rd(byte[] b, int p) { this.b = b; P = p; }
    public bool End => P >= b.Length;
    public byte Peek => b[P];
    public byte U8() => b[P++];
    public ushort U16() { P += 2; return BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(P - 2)); }
    public uint U32() { P += 4; return BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(P - 4)); }
    public ulong U64() { P += 8; return BinaryPrimitives.ReadUInt64LittleEndian(b.AsSpan(P - 8)); }
    public byte[] Bytes(int n) { P += n; return b.AsSpan(P - n, n).ToArray(); }
    public string Uni(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
}

sealed class TdsSession
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch1900 = new(1900, 1, 1);
    const int PacketSize = 4096;

    readonly Stream s;
    readonly string folder;
    readonly byte[] hdr = new byte[8];
    Db db;
    byte packetId;
    long txId;

    public TdsSession(Stream s, string folder) { this.s = s; this.folder = folder; }

    bool ReadExact(byte[] buf, int n)
    {
        for (int off = 0; off < n;)
        {
            int r = s.Read(buf, off, n - off);
            if (r <= 0) return false;
            off += r;
        }
        return true;
    }

    (byte Type, byte Status, byte[] Data) ReadMessage()
    {
        var ms = new MemoryStream();
        byte type = 0, status = 0;
        for (bool first = true; ; first = false)
        {
            if (!ReadExact(hdr, 8)) return (0, 0, null);
            var buf = new byte[BinaryPrimitives.ReadUInt16BigEndian(hdr.AsSpan(2)) - 8];
            if (!ReadExact(buf, buf.Length)) return (0, 0, null);
            if (first) { type = hdr[0]; status = hdr[1]; }
            ms.Write(buf);
            if ((hdr[1] & 0x01) != 0) return (type, status, ms.ToArray());
        }
    }

    void Send(byte[] payload)
    {
        int off = 0;
        do
        {
            int n = Math.Min(PacketSize - 8, payload.Length - off);
            var p = new byte[n + 8];
            p[0] = 0x04;
            p[1] = (byte)(off + n >= payload.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(n + 8));
            p[5] = 0x33;
            p[6] = packetId++;
            Array.Copy(payload, off, p, 8, n);
            s.Write(p);
            off += n;
        } while (off < payload.Length);
        s.Flush();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = ReadMessage();
                if (data == null) return;
                if ((status & 0x08) != 0) db?.Reset();
                switch (type)
                {
                    case 0x12: Send(Prelogin()); break;
                    case 0x10: Login(data); break;
                    case 0x01: Respond(o => Need().Run(Encoding.Unicode.GetString(data.AsSpan((int)BinaryPrimitives.ReadUInt32LittleEndian(data))), new(), o)); break;
                    case 0x03: Respond(o => Rpc(data, o)); break;
                    case 0x0E: Transaction(data); break;
                    // Requests are read and answered one at a time, so an attention arrives only
                    // after its request has already run to the end. Here it is only acknowledged
                    // and nothing is cancelled, unlike SQL Server, which stops the running batch.
                    case 0x06: Send(Tokens(w => Done(w, 0x20, 0, 0))); break;
                    default: Respond(_ => throw new NotSupportedException($"TDS message type 0x{type:X2} is not supported by the stand-in.")); break;
                }
            }
        }
        finally { db?.Dispose(); }
    }

    Db Need() => db ?? throw new InvalidOperationException("Not logged in.");

    static byte[] Tokens(Action<BinaryWriter> f)
    {
        var ms = new MemoryStream();
        using (var w = new BinaryWriter(ms)) f(w);
        return ms.ToArray();
    }

    static byte[] Prelogin()
    {
        byte[] data = { 16, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00 };
        (byte Token, int Off, int Len)[] opts = { (0x00, 0, 6), (0x01, 6, 1), (0x02, 7, 1), (0x04, 8, 1) };
        int head = opts.Length * 5 + 1;
        var p = new byte[head + data.Length];
        for (int i = 0; i < opts.Length; i++)
        {
            p[i * 5] = opts[i].Token;
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(i * 5 + 1), (ushort)(head + opts[i].Off));
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(i * 5 + 3), (ushort)opts[i].Len);
        }
        p[head - 1] = 0xFF;
        data.CopyTo(p, head);
        return p;
    }

    void Login(byte[] d)
    {
        string Str(int at) => Encoding.Unicode.GetString(d, BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(at)), BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(at + 2)) * 2);
        // Only the database name is read from the login; user name and password are never checked,
        // unlike SQL Server, which rejects logins it cannot authenticate.
        string database = Str(68);
        if (database.Length == 0) database = "master";
        try
        {
            db?.Dispose();
            db = new Db(folder, database);
        }
        catch (Exception e)
        {
            Send(Tokens(w => { Error(w, $"Cannot open database \"{database}\" requested by the login ({e.Message}).", 4060); Done(w, 0x02, 0, 0); }));
            return;
        }
        Send(Tokens(w =>
        {
            Env(w, 1, Encoding.Unicode.GetBytes(database), (byte)database.Length, Encoding.Unicode.GetBytes("master"), 6);
            Env(w, 7, Collation, 5, Array.Empty<byte>(), 0);
            var prog = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + prog.Length + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Write((byte)(prog.Length / 2));
            w.Write(prog);
            w.Write(new byte[] { 16, 0, 0x07, 0xD0 });
            Done(w, 0, 0, 0);
        }));
    }

    static void Env(BinaryWriter w, byte type, byte[] nv, byte nlen, byte[] ov, byte olen)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + nv.Length + ov.Length));
        w.Write(type);
        w.Write(nlen);
        w.Write(nv);
        w.Write(olen);
        w.Write(ov);
    }

    static void Done(BinaryWriter w, ushort status, ushort cmd, long count)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write(cmd);
        w.Write(count);
    }

    /// <summary>
    /// Errors carry number 50000 unless another is passed, together with the .NET exception text
    /// cut to 4000 characters. SQL Server instead sends its own numbered messages, so
    /// SqlException.Number here cannot tell error kinds apart.
    /// </summary>
    static void Error(BinaryWriter w, string msg, int number = 50000)
    {
        if (msg.Length > 4000) msg = msg[..4000];
        var m = Encoding.Unicode.GetBytes(msg);
        var srv = Encoding.Unicode.GetBytes("STANDIN");
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + m.Length + 1 + srv.Length + 1 + 4));
        w.Write(number);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)msg.Length);
        w.Write(m);
        w.Write((byte)(srv.Length / 2));
        w.Write(srv);
        w.Write((byte)0);
        w.Write(1);
    }

    void Respond(Action<List<Result>> work)
    {
        var outp = new List<Result>();
        string err = null;
        // An exception ends the whole request: statements run before it keep their effects and
        // results, and later statements in the batch are skipped, whereas SQL Server carries on
        // with the batch after many statement-level errors.
        try { work(outp); }
        catch (Exception e) { err = e.Message; }
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        long lastDone = -1;
        foreach (var r in outp)
        {
            long mark = ms.Position;
            try
            {
                if (r.Cols != null) WriteRows(w, r);
                w.Flush();
                lastDone = ms.Position;
                Done(w, 0x11, (ushort)(r.Cols != null ? 0xC1 : 0xC3), Math.Max(0, r.Count));
            }
            catch (Exception e)
            {
                w.Flush();
                ms.SetLength(mark);
                err = e.Message;
                break;
            }
        }
        if (err != null) { Error(w, err); Done(w, 0x02, 0, 0); }
        else if (lastDone < 0) Done(w, 0, 0, 0);
        w.Flush();
        var bytes = ms.ToArray();
        if (err == null && lastDone >= 0) bytes[lastDone + 1] &= 0xFE;
        Send(bytes);
    }

    static void WriteRows(BinaryWriter w, Result r)
    {
        w.Write((byte)0x81);
        w.Write((ushort)r.Cols.Count);
        foreach (var c in r.Cols)
        {
            w.Write(0u);
            w.Write((ushort)0x0001);
            switch (c.Type)
            {
                case CT.Int: w.Write(new byte[] { 0x26, 4 }); break;
                case CT.BigInt: w.Write(new byte[] { 0x26, 8 }); break;
                case CT.Bit: w.Write(new byte[] { 0x68, 1 }); break;
                case CT.Float: w.Write(new byte[] { 0x6D, 8 }); break;
                case CT.Dec: w.Write(new byte[] { 0x6A, 17, 38, c.Scale }); break;
                case CT.Date: w.Write(new byte[] { 0x6F, 8 }); break;
                case CT.NVar: w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); break;
                case CT.NVarMax: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break;
                case CT.Bin: w.Write((byte)0xA5); w.Write((ushort)8000); break;
                case CT.BinMax: w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;
            }
            string name = c.Name.Length > 128 ? c.Name[..128] : c.Name;
            w.Write((byte)name.Length);
            w.Write(Encoding.Unicode.GetBytes(name));
        }
        foreach (var row in r.Rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < row.Length; i++) WriteValue(w, r.Cols[i], row[i]);
        }
    }

    static void WriteValue(BinaryWriter w, Col c, object v)
    {
        if (v == null)
        {
            if (c.Type is CT.NVar or CT.Bin) w.Write((ushort)0xFFFF);
            else if (c.Type is CT.NVarMax or CT.BinMax) w.Write(ulong.MaxValue);
            else w.Write((byte)0);
            return;
        }
        switch (c.Type)
        {
            case CT.Int: w.Write((byte)4); w.Write((int)Values.ToLong(v)); break;
            case CT.BigInt: w.Write((byte)8); w.Write(Values.ToLong(v)); break;
            case CT.Bit: w.Write((byte)1); w.Write((byte)(long)Values.ToBit(v)); break;
            case CT.Float: w.Write((byte)8); w.Write(Values.ToDouble(v)); break;
            case CT.Dec:
                decimal d = Math.Round(Values.ToDec(v), c.Scale);
                var mag = new BigInteger(decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale)));
                var bytes = new byte[16];
                mag.TryWriteBytes(bytes, out _, isUnsigned: true);
                w.Write((byte)17);
                w.Write((byte)(d < 0 ? 0 : 1));
                w.Write(bytes);
                break;
            case CT.Date:
                var dt = Values.ToDate(v) ?? throw new InvalidCastException("Conversion failed when converting date and/or time from character string.");
                int days = (dt.Date - Epoch1900).Days;
                long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                if (ticks >= 300L * 86400) { days++; ticks = 0; }
                w.Write((byte)8);
                w.Write(days);
                w.Write((uint)ticks);
                break;
            case CT.NVar:
                var sb = Encoding.Unicode.GetBytes(Values.ToText(v));
                w.Write((ushort)sb.Length);
                w.Write(sb);
                break;
            case CT.Bin:
                var bb = v as byte[] ?? Encoding.UTF8.GetBytes(Values.ToText(v));
                w.Write((ushort)bb.Length);
                w.Write(bb);
                break;
            default:
                var plp = v as byte[] ?? Encoding.Unicode.GetBytes(Values.ToText(v));
                w.Write((ulong)plp.Length);
                if (plp.Length > 0) { w.Write((uint)plp.Length); w.Write(plp); }
                w.Write(0u);
                break;
        }
    }

    void Rpc(byte[] data, List<Result> outp)
    {
        var r = new Rd(data, (int)BinaryPrimitives.ReadUInt32LittleEndian(data));
        int nameLen = r.U16();
        string proc = nameLen == 0xFFFF ? null : r.Uni(nameLen);
        int procId = nameLen == 0xFFFF ? r.U16() : 0;
        r.U16();
        var ps = new List<(string Name, object Value)>();
        while (!r.End && r.Peek is not (0x80 or 0xFE or 0xFF))
        {
            string name = r.Uni(r.U8());
            r.U8();
            ps.Add((name, ReadValue(r)));
        }
        // Only sp_executesql, matched by name or by id 10, and procedures kept in the session's
        // own procedure table are served; other system procedures sent by id get an error, and by
        // name they are looked up and not found.
        if (procId == 10 || string.Equals(proc, "sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            var prms = new Dictionary<string, object>();
            // The parameter declaration string at index 1 is skipped, so values are used as they
            // arrive and the declared types are never applied, unlike SQL Server, which converts
            // each value to its declared type.
            for (int i = 2; i < ps.Count; i++) prms[Key(ps[i].Name)] = ps[i].Value;
            Need().Run(ps[0].Value as string ?? "", prms, outp);
        }
        else if (proc != null)
        {
            var name = Translator.Lex(proc).Last(t => t.Kind is K.Word or K.Ident).Text;
            Need().RunProc(name, ps.ToDictionary(p => Key(p.Name), p => p.Value), outp);
        }
        else throw new NotSupportedException($"RPC procedure id {procId} is not supported by the stand-in (only sp_executesql).");
    }

    static string Key(string name) => (name.StartsWith('@') ? name : "@" + name).ToLowerInvariant();

    static object ReadValue(Rd r)
    {
        byte t = r.U8();
        int fixedLen = t switch { 0x1F => 0, 0x30 or 0x32 => 1, 0x34 => 2, 0x38 or 0x3A or 0x3B or 0x7A => 4, 0x3C or 0x3D or 0x3E or 0x7F => 8, _ => -1 };
        if (fixedLen >= 0) return fixedLen == 0 ? null : Decode(t, 0, r.Bytes(fixedLen));
        byte scale = 0;
        switch (t)
        {
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                r.U8();
                break;
            case 0x6A: case 0x6C:
                r.U8(); r.U8(); scale = r.U8();
                break;
            case 0x28:
                break;
            case 0x29: case 0x2A: case 0x2B:
                scale = r.U8();
                break;
            case 0xA5: case 0xA7: case 0xAD: case 0xAF: case 0xE7: case 0xEF:
                int max = r.U16();
                if (t is 0xA7 or 0xAF or 0xE7 or 0xEF) r.Bytes(5);
                if (max == 0xFFFF)
                {
                    ulong total = r.U64();
                    if (total == ulong.MaxValue) return null;
                    var ms = new MemoryStream();
                    for (uint n = r.U32(); n != 0; n = r.U32()) ms.Write(r.Bytes((int)n));
                    return Decode(t, 0, ms.ToArray());
                }
                int len = r.U16();
                return len == 0xFFFF ? null : Decode(t, 0, r.Bytes(len));
            case 0x22: case 0x23: case 0x63:
                r.U32();
                if (t != 0x22) r.Bytes(5);
                uint l32 = r.U32();
                return l32 == uint.MaxValue ? null : Decode(t, 0, r.Bytes((int)l32));
            default:
                throw new NotSupportedException($"Parameter type 0x{t:X2} is not supported by the stand-in.");
        }
        int vl = r.U8();
        return vl == 0 ? null : Decode(t, scale, r.Bytes(vl));
    }

    static object Decode(byte t, byte scale, byte[] b)
    {
        switch (t)
        {
            case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x26: case 0x68:
                return b.Length switch { 1 => (long)b[0], 2 => (long)BitConverter.ToInt16(b), 4 => (long)BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
            case 0x3B: case 0x3E: case 0x6D:
                return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case 0x3C: case 0x7A: case 0x6E:
                return b.Length == 4 ? BitConverter.ToInt32(b) / 10000.0 : ((long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000.0;
            case 0x3A: case 0x3D: case 0x6F:
                var dt = b.Length == 4
                    ? Epoch1900.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                    : Epoch1900.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
                return Values.Fmt(dt);
            case 0x6A: case 0x6C:
                var mag = new BigInteger(b.AsSpan(1), isUnsigned: true);
                // Decimal and numeric parameters become double, so digits beyond roughly 15 to 17
                // significant ones are lost, unlike SQL Server, which keeps them exact.
                return (b[0] == 1 ? 1 : -1) * (double)mag / Math.Pow(10, scale);
            case 0x24:
                return new Guid(b).ToString();
            case 0x28:
                return Values.Fmt(DateTime.MinValue.AddDays(b[0] | b[1] << 8 | b[2] << 16));
            case 0x29: case 0x2A: case 0x2B:
                int tl = t == 0x2A ? b.Length - 3 : t == 0x2B ? b.Length - 5 : b.Length;
                var tb = new byte[8];
                Array.Copy(b, tb, tl);
                var time = TimeSpan.FromTicks((long)(BitConverter.ToUInt64(tb) * Math.Pow(10, 7 - scale)));
                if (t == 0x29) return time.ToString(@"hh\:mm\:ss", null);
                return Values.Fmt(DateTime.MinValue.AddDays(b[tl] | b[tl + 1] << 8 | b[tl + 2] << 16) + time);
            case 0xE7: case 0xEF: case 0x63:
                var str = Encoding.Unicode.GetString(b);
                // Text parameters that read as Gregorian dates are rewritten to the stored date
                // form, for example '2024/3/5' becomes '2024-03-05 00:00:00.000' even when bound
                // to a text column; SQL Server keeps the text as sent.
                return Values.NormDate(str) ?? str;
            case 0xA7: case 0xAF: case 0x23:
                var astr = Encoding.Latin1.GetString(b);
                return Values.NormDate(astr) ?? astr;
            default:
                return b;
        }
    }

    void Transaction(byte[] data)
    {
        var r = new Rd(data, (int)BinaryPrimitives.ReadUInt32LittleEndian(data));
        int req = r.U16();
        byte[] desc = BitConverter.GetBytes(txId);
        try
        {
            // Only the three requests below are handled; any other transaction-manager request,
            // such as a save point, gets an error, while SQL Server supports them.
            switch (req)
            {
                case 5:
                    Need().Begin();
                    desc = BitConverter.GetBytes(++txId);
                    Send(Tokens(w => { Env(w, 8, desc, 8, Array.Empty<byte>(), 0); Done(w, 0, 0, 0); }));
                    return;
                case 7:
                    Need().Commit();
                    Send(Tokens(w => { Env(w, 9, Array.Empty<byte>(), 0, desc, 8); Done(w, 0, 0, 0); }));
                    return;
                case 8:
                    Need().Rollback();
                    Send(Tokens(w => { Env(w, 10, Array.Empty<byte>(), 0, desc, 8); Done(w, 0, 0, 0); }));
                    return;
                default:
                    throw new NotSupportedException($"Transaction manager request {req} is not supported by the stand-in.");
            }
        }
        catch (Exception e)
        {
            Send(Tokens(w => { Error(w, e.Message); Done(w, 0x02, 0, 0); }));
        }
    }
}
