// Stand-in for SQL Server (part of stubs/SqlServer): one TDS client connection. Reads the
// client's messages, runs their SQL on SQLite and writes the result tokens back.
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

class Session
{
    readonly TcpClient client;
    readonly NetworkStream net;
    int packetSize = 4096;
    bool fmtOnly;
    byte packetId;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS

    public Session(TcpClient c) { client = c; net = c.GetStream(); }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = ReadMessage();
                if (data == null) break;
                var w = new Tok();
                if ((status & 0x18) != 0) { fmtOnly = false; w.EnvChange(18, new byte[1], new byte[1]); }
                switch (type)
                {
                    case 0x12: SendPrelogin(); continue;
                    case 0x10: Login(data, w); break;
                    case 0x01: Batch(Encoding.Unicode.GetString(data, AllHeaders(data), data.Length - AllHeaders(data)), null, w, false); break;
                    case 0x03: Rpc(data, w); break;
                    case 0x06: w.Done(0x20, 0, 0); break;
                    // A transaction manager request only gets a DONE here. No transaction is
                    // begun, committed or rolled back, as SQL Server would do.
                    case 0x0E: w.Done(0, 0, 0); break;
                    default: w.Error("Unsupported TDS message type " + type); w.Done(2, 0, 0); break;
                }
                Send(w.ToArray());
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { client.Close(); }
    }

    (byte, byte, byte[]) ReadMessage()
    {
        var ms = new MemoryStream();
        byte type = 0, status = 0, first = 0xFF;
        var hdr = new byte[8];
        do
        {
            if (!ReadFull(hdr)) return (0, 0, null);
            type = hdr[0];
            status = hdr[1];
            if (first == 0xFF) first = status;
            var body = new byte[((hdr[2] << 8) | hdr[3]) - 8];
            if (!ReadFull(body)) return (0, 0, null);
            ms.Write(body);
        } while ((status & 1) == 0);
        return (type, first, ms.ToArray());
    }

    bool ReadFull(byte[] b)
    {
        for (int o = 0; o < b.Length;)
        {
            int n = net.Read(b, o, b.Length - o);
            if (n <= 0) return false;
            o += n;
        }
        return true;
    }

    void Send(byte[] payload)
    {
        int max = packetSize - 8, off = 0;
        do
        {
            int len = Math.Min(max, payload.Length - off);
            var p = new byte[len + 8];
            p[0] = 0x04;
            p[1] = (byte)(off + len >= payload.Length ? 1 : 0);
            p[2] = (byte)((len + 8) >> 8); p[3] = (byte)(len + 8);
            p[6] = ++packetId;
            Array.Copy(payload, off, p, 8, len);
            net.Write(p);
            off += len;
        } while (off < payload.Length);
    }

    void SendPrelogin()
    {
        // options: VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS
        byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        var ms = new MemoryStream();
        int off = data.Length * 5 + 1;
        for (int i = 0; i < data.Length; i++)
        {
            ms.Write(new byte[] { (byte)i, (byte)(off >> 8), (byte)off, 0, (byte)data[i].Length });
            off += data[i].Length;
        }
        ms.WriteByte(0xFF);
        foreach (var d in data) ms.Write(d);
        Send(ms.ToArray());
    }

    /// <summary>
    /// Login never checks the user name or password and accepts any database name, where SQL Server
    /// refuses a wrong login or an unknown database. The LOGINACK also always names the same TDS
    /// version instead of one agreed with the client.
    /// </summary>
    void Login(byte[] d, Tok w)
    {
        packetSize = Math.Clamp(BitConverter.ToInt32(d, 8), 512, 32767);
        int ib = BitConverter.ToUInt16(d, 68), cch = BitConverter.ToUInt16(d, 70);
        string db = cch > 0 ? Encoding.Unicode.GetString(d, ib, cch * 2) : "master";
        w.EnvChange(1, Tok.BVarchar(db), Tok.BVarchar("master"));
        w.EnvChange(7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[1]);
        w.EnvChange(4, Tok.BVarchar(packetSize.ToString()), Tok.BVarchar("4096"));
        var ack = new Tok();
        ack.B(1); ack.Bytes(0x74, 0x00, 0x00, 0x04); ack.Bytes(Tok.BVarchar("Microsoft SQL Server")); ack.Bytes(15, 0, 0x07, 0xD0);
        w.B(0xAD); w.US(ack.Length); w.Bytes(ack.ToArray());
        w.Done(0, 0, 0);
    }

    static int AllHeaders(byte[] d) => BitConverter.ToInt32(d, 0);

    /// <summary>RPC: sp_executesql (proc id 10 or by name) with its parameters; sp_reset_connection.</summary>
    void Rpc(byte[] d, Tok w)
    {
        var r = new Reader(d) { Pos = AllHeaders(d) };
        int nameLen = r.US();
        string proc = nameLen == 0xFFFF ? (r.US() == 10 ? "sp_executesql" : "?") : r.Str(nameLen);
        r.US(); // option flags
        var pars = new List<(string name, object value)>();
        try
        {
            while (r.Pos < d.Length && d[r.Pos] != 0x80 && d[r.Pos] != 0xFF)
            {
                string name = r.Str(r.B());
                r.B(); // status flags
                pars.Add((name, r.TypedValue()));
            }
        }
        catch (NotSupportedException e) { w.Error(e.Message); w.Done(2, 0, 0, 0xFE); return; }
        // sp_reset_connection only turns FMTONLY off here. SQL Server also resets the rest of the
        // session's state.
        if (proc.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase)) { fmtOnly = false; w.Done(0, 0, 0, 0xFE); return; }
        if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || pars.Count == 0)
        {
            w.Error("Could not find stored procedure '" + proc + "'.", 2812); w.Done(2, 0, 0, 0xFE); return;
        }
        // The declaration list in the second parameter is skipped, so parameter types are never
        // checked against it.
        bool ok = Batch(pars[0].value as string ?? "", pars.Skip(2).ToList(), w, true);
        if (ok) { w.B(0x79); w.Int(0); }
        w.Done(ok ? 0 : 2, 0, 0, 0xFE);
    }

    /// <summary>Runs every statement of a batch; stops at the first error. Returns false on error.</summary>
    bool Batch(string sql, List<(string name, object value)> pars, Tok w, bool inProc)
    {
        byte doneTok = (byte)(inProc ? 0xFF : 0xFD);
        List<List<TSql.Tok>> stmts;
        try { stmts = TSql.Split(sql); }
        catch (Exception e) { w.Error(e.Message); w.Done(2, 0, 0, doneTok); return false; }
        if (stmts.Count == 0 && !inProc) { w.Done(0, 0, 0); return true; }
        for (int s = 0; s < stmts.Count; s++)
        {
            bool last = s == stmts.Count - 1 && !inProc;
            int more = last ? 0 : 1;
            string first = TSql.FirstWord(stmts[s]);
            // Every SET other than FMTONLY is acknowledged and ignored. For example, SET NOCOUNT
            // ON still leaves row counts in the DONE tokens, unlike on SQL Server.
            if (first == "SET")
            {
                var words = stmts[s].Where(t => t.Kind == TSql.K.Word).Select(t => t.Text.ToUpperInvariant()).ToList();
                if (words.Count >= 3 && words[1] == "FMTONLY") fmtOnly = words[2] == "ON";
                w.Done(more, 0xC2, 0, doneTok);
                continue;
            }
            try
            {
                Exec(TSql.Rewrite(stmts[s]), first, pars, w, more, doneTok);
            }
            catch (Exception e)
            {
                string msg = e is SqliteException se ? se.Message.Replace("SQLite Error " + se.SqliteErrorCode + ": ", "") : e.Message;
                // Every error goes out with number 50000 instead of SQL Server's own error
                // numbers.
                w.Error(msg.Trim('\'', ' ', '.') + ".");
                w.Done(2, 0, 0, doneTok);
                return false;
            }
        }
        return true;
    }

    void Exec(string sql, string first, List<(string name, object value)> pars, Tok w, int more, byte doneTok)
    {
        List<Col> cols = null;
        var rows = new List<object[]>();
        int affected;
        lock (Program.DbLock)
        {
            using var cmd = Program.Db.CreateCommand();
            cmd.CommandText = sql;
            if (pars != null)
                foreach (var (name, value) in pars)
                    cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
            bool query = first == "SELECT" || first == "WITH";
            if (!query || (fmtOnly && first != "SELECT"))
            {
                long before = TotalChanges();
                affected = fmtOnly ? 0 : cmd.ExecuteNonQuery();
                if (affected == 0) affected = (int)(TotalChanges() - before); // writes through a view's INSTEAD OF triggers
            }
            else
            {
                using var r = cmd.ExecuteReader();
                cols = Enumerable.Range(0, r.FieldCount).Select(i => new Col(r.GetName(i), i, SafeTypeName(r, i))).ToList();
                while (!fmtOnly && r.Read())
                {
                    var row = new object[r.FieldCount];
                    r.GetValues(row);
                    rows.Add(row);
                }
                affected = rows.Count;
            }
        }
        if (cols != null)
        {
            foreach (var c in cols) c.Settle(rows);
            w.ColMetadata(cols);
            foreach (var row in rows) w.Row(cols, row);
        }
        byte cur = first switch { "SELECT" or "WITH" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
        w.Done(more | (cur != 0 ? 0x10 : 0), cur, affected, doneTok);
    }

    static long TotalChanges()
    {
        using var c = Program.Db.CreateCommand();
        c.CommandText = "select total_changes()";
        return (long)c.ExecuteScalar();
    }

    static string SafeTypeName(SqliteDataReader r, int i)
    {
        try { return r.GetDataTypeName(i).ToUpperInvariant(); } catch (Exception) { return ""; }
    }
}

/// <summary>A result column: its TDS type follows the declared SQLite type, else the values.</summary>
class Col
{
    public readonly string Name;
    public readonly int Index;
    public char Type; // I int, L bigint, F float, D datetime, S nvarchar(max), B varbinary(max)
    readonly string decl;

    public Col(string name, int index, string declType) { Name = name; Index = index; decl = declType; }

    /// <summary>
    /// A column with no declared type takes its type from this result's values, so one query can
    /// report different column types for different data. In SQL Server the query itself fixes them.
    /// </summary>
    public void Settle(List<object[]> rows)
    {
        if (decl.Contains("INT")) Type = 'I';
        else if (decl.Contains("DATE") || decl.Contains("TIME")) Type = 'D';
        else if (decl.Contains("CHAR") || decl.Contains("TEXT") || decl.Contains("CLOB")) Type = 'S';
        else if (new[] { "REAL", "FLOA", "DOUB", "NUM", "DEC", "MONEY" }.Any(decl.Contains)) Type = 'F';
        else Type = 'S';
        var values = rows.Select(r => r[Index]).Where(v => v is not DBNull).ToList();
        if (values.Count > 0 && (decl == "" || decl == "BLOB"))
            Type = values.All(v => v is long) ? 'I' : values.All(v => v is long || v is double) ? 'F' : values.All(v => v is byte[]) ? 'B' : 'S';
        if (Type == 'I' && values.Any(v => v is long l && (l > int.MaxValue || l < int.MinValue))) Type = 'L';
    }

    public object Convert(object v)
    {
        if (v is DBNull || v == null) return null;
        var inv = CultureInfo.InvariantCulture;
        switch (Type)
        {
            case 'I': return v is string s ? (int.TryParse(s, out var n) ? n : null) : (object)(int)System.Convert.ToDouble(v, inv);
            case 'L': return v is string sl ? (long.TryParse(sl, out var nl) ? nl : null) : (object)System.Convert.ToInt64(v, inv);
            case 'F': return v is string f ? (double.TryParse(f, NumberStyles.Float, inv, out var x) ? x : null) : (object)System.Convert.ToDouble(v, inv);
            case 'D': return v is string ds ? TSql.ParseDate(ds) : null;
            case 'B': return v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString());
            default: return v is double dd ? dd.ToString("R", inv) : v is byte[] b ? Encoding.UTF8.GetString(b) : System.Convert.ToString(v, inv);
        }
    }
}
