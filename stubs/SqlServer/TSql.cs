// Stand-in for SQL Server (part of stubs/SqlServer): turns the T-SQL that the CMS sends into
// SQLite's dialect. Only what SQLite lacks is rewritten: TOP n, isnull(a,b), '+' between strings,
// N'..', date literals written with DateTime.ToString() (stored as sortable ISO text), LIKE on
// date text ('2010-3%'), and IDENTITY / case-insensitive text columns in CREATE TABLE.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

static class TSql
{
    public enum K { Space, Word, Str, Num, Punct }
    public record Tok(K Kind, string Text);

    public static List<Tok> Lex(string sql)
    {
        var list = new List<Tok>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i];
            int s = i;
            if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(sql[i])) i++; list.Add(new(K.Space, sql[s..i])); }
            else if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; list.Add(new(K.Space, " ")); }
            else if (c == '/' && i + 1 < n && sql[i + 1] == '*') { int e = sql.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; list.Add(new(K.Space, " ")); }
            else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
            {
                if (c != '\'') i++;
                var sb = new StringBuilder();
                i++;
                while (i < n)
                {
                    if (sql[i] == '\'') { if (i + 1 < n && sql[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(sql[i++]);
                }
                list.Add(new(K.Str, sb.ToString()));
            }
            else if (c == '[' || c == '"')
            {
                char end = c == '[' ? ']' : '"';
                int e = sql.IndexOf(end, i + 1); i = e < 0 ? n : e + 1;
                list.Add(new(K.Word, sql[s..i]));
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
            {
                while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.')) i++;
                list.Add(new(K.Num, sql[s..i]));
            }
            else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#' || c == '$')
            {
                while (i < n && (char.IsLetterOrDigit(sql[i]) || "_@#$".IndexOf(sql[i]) >= 0)) i++;
                list.Add(new(K.Word, sql[s..i]));
            }
            else { i++; list.Add(new(K.Punct, c.ToString())); }
        }
        return list;
    }

    static string Quote(string s) => "'" + s.Replace("'", "''") + "'";

    public static string Join(IEnumerable<Tok> toks)
    {
        var sb = new StringBuilder();
        foreach (var t in toks) sb.Append(t.Kind == K.Str ? Quote(t.Text) : t.Text);
        return sb.ToString();
    }

    static bool Is(Tok t, string word) => t.Kind == K.Word && t.Text.Equals(word, StringComparison.OrdinalIgnoreCase);

    static int Next(List<Tok> t, int i) { i++; while (i < t.Count && t[i].Kind == K.Space) i++; return i; }
    static int Prev(List<Tok> t, int i) { i--; while (i >= 0 && t[i].Kind == K.Space) i--; return i; }

    /// <summary>Splits a batch into statements on ';' outside strings and parentheses.</summary>
    public static List<List<Tok>> Split(string batch)
    {
        var all = Lex(batch);
        var res = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0;
        foreach (var t in all)
        {
            if (t.Kind == K.Punct && t.Text == "(") depth++;
            if (t.Kind == K.Punct && t.Text == ")") depth--;
            if (t.Kind == K.Punct && t.Text == ";" && depth <= 0) { if (cur.Any(x => x.Kind != K.Space)) res.Add(cur); cur = new(); continue; }
            // SqlClient appends " SET FMTONLY OFF;" to a statement without a ';' between them
            if (Is(t, "set") && depth <= 0 && cur.Any(x => x.Kind != K.Space) && FirstWord(cur) != "UPDATE") { res.Add(cur); cur = new(); }
            cur.Add(t);
        }
        if (cur.Any(x => x.Kind != K.Space)) res.Add(cur);
        return res;
    }

    public static string FirstWord(List<Tok> t) => t.FirstOrDefault(x => x.Kind != K.Space)?.Text.ToUpperInvariant() ?? "";

    /// <summary>Rewrites one T-SQL statement into SQLite's dialect.</summary>
    public static string Rewrite(List<Tok> src)
    {
        var t = new List<Tok>(src);
        for (int i = 0; i < t.Count; i++)
        {
            var tok = t[i];
            if (tok.Kind == K.Str)
            {
                int p = Prev(t, i);
                // Any string literal that reads as a date is rewritten to ISO text wherever it
                // appears, even when it is compared with a text column. SQL Server keeps a
                // literal's text as written.
                string d = p >= 0 && Is(t[p], "like") ? LikeDate(tok.Text) : IsoDate(tok.Text);
                if (d != null) t[i] = new(K.Str, d);
            }
            else if (Is(tok, "isnull") && Next(t, i) < t.Count && t[Next(t, i)].Text == "(")
                t[i] = new(K.Word, "ifnull");
            else if (tok.Kind == K.Punct && tok.Text == "+")
            {
                int p = Prev(t, i), n = Next(t, i);
                if ((p >= 0 && t[p].Kind == K.Str) || (n < t.Count && t[n].Kind == K.Str)) t[i] = new(K.Punct, "||");
            }
        }
        // select [distinct] top n ...  ->  select [distinct] ... limit n (at the end of that select)
        for (int i = 0; i < t.Count; i++)
        {
            if (!Is(t[i], "select")) continue;
            int j = Next(t, i);
            if (j < t.Count && (Is(t[j], "distinct") || Is(t[j], "all"))) j = Next(t, j);
            if (j >= t.Count || !Is(t[j], "top")) continue;
            int k = Next(t, j), last;
            string n;
            if (k < t.Count && t[k].Text == "(") { n = t[Next(t, k)].Text; last = Next(t, Next(t, k)); }
            else { n = t[k].Text; last = k; }
            t.RemoveRange(j, last - j + 1);
            int depth = 0, e = j;
            for (; e < t.Count; e++)
            {
                if (t[e].Text == "(") depth++;
                else if (t[e].Text == ")" && --depth < 0) break;
                else if (depth == 0 && (Is(t[e], "union") || Is(t[e], "except") || Is(t[e], "intersect"))) break;
            }
            t.Insert(e, new(K.Word, " LIMIT " + n + " "));
        }
        string sql = Join(t);
        if (FirstWord(t) == "CREATE" && t.Any(x => Is(x, "table")))
        {
            sql = Regex.Replace(sql, @"\b(?:big)?int\s+(?:NOT\s+NULL\s+)?IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(?:\s+NOT\s+NULL)?(?:\s+PRIMARY\s+KEY)?",
                "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            // NOCASE folds only ASCII letters, so text in other scripts compares case-sensitively
            // here, unlike a case-insensitive SQL Server collation such as Latin1_General_CI_AS.
            sql = Regex.Replace(sql, @"\b(n?varchar|n?char|n?text)\b(\s*\(\s*(?:\d+|(max))\s*\))?",
                m => (m.Groups[3].Success ? m.Groups[1].Value : m.Value) + " COLLATE NOCASE", RegexOptions.IgnoreCase);
        }
        return sql;
    }

    // Dates: the CMS writes DateTime.ToString() of its own culture ("3/5/2010 2:15:00 PM",
    // "2010/3/5 14:15:00", "03/05/2010 14:15:00"); they are kept as "yyyy-MM-dd HH:mm:ss".
    const string DatePart = @"(?:(?<y>\d{4})[-/](?<m>\d{1,2})[-/](?<d>\d{1,2})|(?<m>\d{1,2})/(?<d>\d{1,2})/(?<y>\d{4}))";
    static readonly Regex DateRx = new(@"^" + DatePart +
        @"(?:[ T]+(?<ap>AM|PM|上午|下午)?\s*(?<H>\d{1,2}):(?<M>\d{2})(?::(?<S>\d{2})(?:\.\d+)?)?\s*(?<ap2>AM|PM|上午|下午)?)?$", RegexOptions.IgnoreCase);
    static readonly Regex LikeRx = new(@"^(?:(?<y>\d{4})[-/](?<m>\d{1,2})(?:[-/](?<d>\d{1,2}))?|(?<m>\d{1,2})/(?<d>\d{1,2})/(?<y>\d{4}))%$");

    /// <summary>
    /// The order of day and month is fixed by the text's shape, so 03/05/2010 is always read as
    /// March 5. SQL Server reads such a literal by the session's DATEFORMAT.
    /// </summary>
    public static string IsoDate(string s)
    {
        var m = DateRx.Match(s.Trim());
        if (!m.Success) return null;
        int y = int.Parse(m.Groups["y"].Value), mo = int.Parse(m.Groups["m"].Value), d = int.Parse(m.Groups["d"].Value);
        if (mo < 1 || mo > 12 || d < 1 || d > DateTime.DaysInMonth(y, mo)) return null;
        if (!m.Groups["H"].Success) return $"{y:D4}-{mo:D2}-{d:D2}";
        int h = int.Parse(m.Groups["H"].Value);
        string ap = (m.Groups["ap"].Value + m.Groups["ap2"].Value).ToUpperInvariant();
        if ((ap == "PM" || ap == "下午") && h < 12) h += 12;
        if ((ap == "AM" || ap == "上午") && h == 12) h = 0;
        int sec = m.Groups["S"].Success ? int.Parse(m.Groups["S"].Value) : 0;
        return $"{y:D4}-{mo:D2}-{d:D2} {h:D2}:{m.Groups["M"].Value}:{sec:D2}";
    }

    static string LikeDate(string s)
    {
        var m = LikeRx.Match(s);
        if (!m.Success) return null;
        string r = $"{int.Parse(m.Groups["y"].Value):D4}-{int.Parse(m.Groups["m"].Value):D2}";
        return (m.Groups["d"].Success ? r + "-" + int.Parse(m.Groups["d"].Value).ToString("D2") : r) + "%";
    }

    public static DateTime? ParseDate(string s)
    {
        string iso = IsoDate(s);
        return iso != null && DateTime.TryParse(iso, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt) ? dt : null;
    }

    /// <summary>T-SQL STR(float [, length [, decimals]]): right-aligned text, '*' when too long.</summary>
    public static string Str(double? x, long len = 10, long dec = 0)
    {
        if (x == null) return null;
        string s = Math.Round(x.Value, (int)Math.Min(dec, 16), MidpointRounding.AwayFromZero).ToString("F" + Math.Min(dec, 16), CultureInfo.InvariantCulture);
        return s.Length > len ? new string('*', (int)len) : s.PadLeft((int)len);
    }
}
