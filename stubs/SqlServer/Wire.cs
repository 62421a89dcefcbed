// Stand-in for SQL Server (part of stubs/SqlServer): writing TDS tokens and reading RPC parameters.
using System.Text;

/// <summary>Builds a TDS token stream (little-endian).</summary>
class Tok
{
    readonly MemoryStream ms = new();
    public int Length => (int)ms.Length;
    public byte[] ToArray() => ms.ToArray();
    public void B(int b) => ms.WriteByte((byte)b);
    public void Bytes(params byte[] b) => ms.Write(b);
    public void US(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void Int(int v) => Bytes(BitConverter.GetBytes(v));
    public void Long(long v) => Bytes(BitConverter.GetBytes(v));

    public static byte[] BVarchar(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();

    /// <summary>ENVCHANGE; the values come with their length prefix.</summary>
    public void EnvChange(int type, byte[] newValue, byte[] oldValue)
    {
        B(0xE3); US(1 + newValue.Length + oldValue.Length); B(type); Bytes(newValue); Bytes(oldValue);
    }

    public void Done(int status, int curCmd, long count, byte token = 0xFD)
    {
        B(token); US(status); US(curCmd); Long(count);
    }

    public void Error(string msg, int number = 50000)
    {
        var e = new Tok();
        e.Int(number); e.B(1); e.B(16);
        e.US(msg.Length); e.Bytes(Encoding.Unicode.GetBytes(msg));
        e.Bytes(BVarchar("JustCms")); e.B(0); e.Int(1);
        B(0xAA); US(e.Length); Bytes(e.ToArray());
    }

    public void ColMetadata(List<Col> cols)
    {
        B(0x81); US(cols.Count);
        foreach (var c in cols)
        {
            // Every column is described as nullable and updatable, and text and binary columns as
            // max types, whatever the source column is.
            Int(0); US(0x05); // nullable, updatable
            switch (c.Type)
            {
                case 'I': B(0x26); B(4); break;
                case 'L': B(0x26); B(8); break;
                case 'F': B(0x6D); B(8); break;
                case 'D': B(0x6F); B(8); break;
                case 'B': B(0xA5); US(0xFFFF); break;
                default: B(0xE7); US(0xFFFF); Bytes(Session.Collation); break;
            }
            Bytes(BVarchar(c.Name));
        }
    }

    public void Row(List<Col> cols, object[] row)
    {
        B(0xD1);
        foreach (var c in cols)
        {
            object v = c.Convert(row[c.Index]);
            switch (c.Type)
            {
                case 'I': if (v == null) B(0); else { B(4); Int((int)v); } break;
                case 'L': if (v == null) B(0); else { B(8); Long((long)v); } break;
                case 'F': if (v == null) B(0); else { B(8); Bytes(BitConverter.GetBytes((double)v)); } break;
                case 'D':
                    if (v == null) { B(0); break; }
                    var dt = (DateTime)v;
                    B(8); Int((dt.Date - new DateTime(1900, 1, 1)).Days);
                    Int((int)Math.Round(dt.TimeOfDay.Ticks / (TimeSpan.TicksPerMillisecond * 10 / 3.0)));
                    break;
                default:
                    if (v == null) { Long(-1); break; }
                    byte[] b = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                    Long(b.Length);
                    if (b.Length > 0) { Int(b.Length); Bytes(b); }
                    Int(0);
                    break;
            }
        }
    }
}

/// <summary>Reads an RPC request: names and typed parameter values.</summary>
class Reader
{
    readonly byte[] d;
    public int Pos;
    public Reader(byte[] data) { d = data; }
    public int B() => d[Pos++];
    public int US() { int v = BitConverter.ToUInt16(d, Pos); Pos += 2; return v; }
    public int Int() { int v = BitConverter.ToInt32(d, Pos); Pos += 4; return v; }
    public long Long() { long v = BitConverter.ToInt64(d, Pos); Pos += 8; return v; }
    public byte[] Take(int n) { var b = d.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

    static string Iso(DateTime dt) => dt.ToString("yyyy-MM-dd HH:mm:ss");

    /// <summary>TYPE_INFO followed by the value; the value as SQLite takes it (dates as ISO text).</summary>
    public object TypedValue()
    {
        int type = B();
        switch (type)
        {
            case 0x26: { B(); int n = B(); return n switch { 0 => null, 1 => (long)B(), 2 => (long)(short)US(), 4 => (long)Int(), _ => Long() }; }
            case 0x68: { B(); int n = B(); return n == 0 ? null : (long)B(); }
            case 0x6D: { B(); int n = B(); return n == 0 ? null : n == 4 ? (double)BitConverter.ToSingle(Take(4)) : BitConverter.ToDouble(Take(8)); }
            // Money comes out as a double here, so large amounts can lose digits that SQL Server
            // keeps exact.
            case 0x6E: { B(); int n = B(); return n == 0 ? null : n == 4 ? Int() / 10000.0 : (((long)Int() << 32) | (uint)Int()) / 10000.0; }
            case 0x6F:
                {
                    B(); int n = B();
                    if (n == 0) return null;
                    if (n == 4) { int days = US(), mins = US(); return Iso(new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins)); }
                    int dd = Int(), t = Int();
                    return Iso(new DateTime(1900, 1, 1).AddDays(dd).AddMilliseconds(t * 10 / 3.0));
                }
            case 0x6A: case 0x6C:
                {
                    // Decimal and numeric values are turned into a double, losing the exact
                    // precision SQL Server keeps.
                    B(); B(); int scale = B(); int n = B();
                    if (n == 0) return null;
                    int sign = B();
                    var mag = new System.Numerics.BigInteger(Take(n - 1), isUnsigned: true);
                    return (double)mag / Math.Pow(10, scale) * (sign == 1 ? 1 : -1);
                }
            case 0x24: { B(); int n = B(); return n == 0 ? null : new Guid(Take(16)).ToString(); }
            case 0x28: { int n = B(); return n == 0 ? null : Iso(DateTime.MinValue.AddDays(Day3())); }
            case 0x2A: case 0x2B:
                {
                    int scale = B(), n = B();
                    if (n == 0) return null;
                    int tlen = n - 3 - (type == 0x2B ? 2 : 0);
                    var tb = new byte[8]; Array.Copy(d, Pos, tb, 0, tlen); Pos += tlen;
                    double secs = BitConverter.ToInt64(tb) / Math.Pow(10, scale);
                    var dt = DateTime.MinValue.AddDays(Day3()).AddSeconds(secs);
                    if (type == 0x2B) Pos += 2;
                    return Iso(dt);
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = US();
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text) Take(5);
                    byte[] b = max == 0xFFFF ? Plp() : Var();
                    if (b == null) return null;
                    if (!text) return b;
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
            // Types not handled above, such as xml or sql_variant, are refused with an error,
            // though SQL Server accepts them.
            default: throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }
    }

    int Day3() { int v = d[Pos] | d[Pos + 1] << 8 | d[Pos + 2] << 16; Pos += 3; return v; }

    byte[] Var() { int n = US(); return n == 0xFFFF ? null : Take(n); }

    byte[] Plp()
    {
        long total = Long();
        if (total == -1) return null;
        var ms = new MemoryStream();
        for (int n; (n = Int()) != 0;) ms.Write(Take(n));
        return ms.ToArray();
    }
}
