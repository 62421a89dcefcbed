using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The site as ./site.sh starts it (SQL Server stand-in, fastcgi-mono-server4, nginx, the install on
    /// the first start), from a copy of the built site folder in a temp folder, on free ports, with the
    /// tests' own content (tests/SampleData.sql) put in after the install; stopped and deleted after
    /// the tests. Test classes of the site's jobs join [Collection("site")] and take the fixture in
    /// their constructor.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        /// <summary>The site's request and response encoding (web.config globalization).</summary>
        public static readonly Encoding Encoding = Encoding.GetEncoding("gb2312");

        /// <summary>What a running site writes; not copied, so each run starts from the seed.</summary>
        static readonly string[] Generated = { "App_Data/run", "www", "Article", "Soft", "Picture", "Comment", "Upfile", "IxdeLor/~JustHtmlCache" };

        public readonly string RepoDir;
        /// <summary>The copy of the site folder that is served.</summary>
        public readonly string SiteDir = Path.Combine(Path.GetTempPath(), "justcms-site-" + Guid.NewGuid().ToString("N"));
        /// <summary>The site's address, ending in "/".</summary>
        public readonly string BaseUrl;
        /// <summary>The SMTP server the copy's CmsSetting.config names: a loopback address of its own (port 25).</summary>
        public readonly string SmtpHost = "127.0." + new Random().Next(1, 255) + "." + new Random().Next(2, 255);
        readonly Dictionary<string, string> env = new Dictionary<string, string>();

        public SiteFixture() : this(true) { }

        /// <param name="install">false: Install.aspx is put in place after the start, so that site.sh
        /// leaves the install to the test (Install.html's form)</param>
        internal SiteFixture(bool install)
        {
            RepoDir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(RepoDir, "JustCms.slnx"))) RepoDir = Path.GetDirectoryName(RepoDir);
            string source = Path.Combine(RepoDir, "RalviRio/src/RalviRio");
            Copy(source, SiteDir, source);
            string setting = Path.Combine(SiteDir, "Config/CmsSetting.config");
            File.WriteAllText(setting, Regex.Replace(File.ReadAllText(setting), "<SMTP>[^<]*</SMTP>", "<SMTP>" + SmtpHost + "</SMTP>"));
            // the installer removes itself from a site it has installed
            foreach (string name in new[] { "Install.aspx", "Install.html" })
                if (!File.Exists(Path.Combine(SiteDir, name)))
                    GitShow("RalviRio/src/RalviRio/" + name, Path.Combine(SiteDir, name));
            string installer = Path.Combine(SiteDir, "Install.aspx");
            if (!install) File.Move(installer, installer + ".held");
            env["SITE_PORT"] = FreePort().ToString();
            env["FCGI_PORT"] = FreePort().ToString();
            env["SQL_PORT"] = FreePort().ToString();
            env["NO_BUILD"] = "1";
            BaseUrl = "http://127.0.0.1:" + env["SITE_PORT"] + "/";
            try
            {
                Run("start");
                if (install) Scalar(File.ReadAllText(Path.Combine(RepoDir, "tests/SampleData.sql")));
                else File.Move(installer + ".held", installer);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>A new visitor: its own cookies and session.</summary>
        public SiteClient NewClient()
        {
            return new SiteClient(BaseUrl);
        }

        /// <summary>A browser that keeps a login cookie of the admin pages (RememberLogin).</summary>
        public SiteClient Admin(string memberId = "admin", string password = "admin888")
        {
            SiteClient client = NewClient();
            client.RememberLogin(memberId, password, true);
            return client;
        }

        /// <summary>
        /// A visitor who logs in with the home page's login box (JcLoginForm without the image: it
        /// leaves "LoginByCookies" as the session's code, which its form posts).
        /// </summary>
        public SiteClient HomeLogin(string memberId, string password)
        {
            SiteClient client = NewClient();
            Match form = Regex.Match(client.Get("index.aspx"), "<form method=\"post\" action=\"([^\"]*)\"><input type=\"hidden\" name=\"verifycode\"");
            client.Post(HttpUtility.HtmlDecode(form.Groups[1].Value), SiteClient.Fields("verifycode", "LoginByCookies", "userid", memberId, "userpass", password));
            return client;
        }

        /// <summary>The first value a query gives from the started site's database (the stand-in); values are @p0, @p1...</summary>
        public object Scalar(string sql, params object[] values)
        {
            using (SqlConnection conn = new SqlConnection("Data Source=127.0.0.1," + env["SQL_PORT"] + ";Initial Catalog=JustCms;User ID=sa;Password=x"))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        static void Copy(string from, string to, string top)
        {
            string rel = from.Substring(top.Length).TrimStart('/');
            if (Generated.Contains(rel) || rel.StartsWith("App_Data/JustCms.db")) return;
            if (Directory.Exists(from))
            {
                Directory.CreateDirectory(to);
                foreach (string entry in Directory.GetFileSystemEntries(from))
                    Copy(entry, Path.Combine(to, Path.GetFileName(entry)), top);
            }
            else
                File.Copy(from, to);
        }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Runs ./site.sh start|stop on the copy with the fixture's ports.</summary>
        void Run(string command)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(RepoDir, "site.sh"), command + " \"" + SiteDir + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            foreach (KeyValuePair<string, string> pair in env) info.EnvironmentVariables[pair.Key] = pair.Value;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0) throw new InvalidOperationException("site.sh " + command + ":\n" + output);
            }
        }

        /// <summary>Writes the committed file to dest, when git has it.</summary>
        void GitShow(string path, string dest)
        {
            ProcessStartInfo info = new ProcessStartInfo("git", "show HEAD:" + path)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = RepoDir
            };
            using (Process process = Process.Start(info))
            using (MemoryStream bytes = new MemoryStream())
            {
                process.StandardOutput.BaseStream.CopyTo(bytes);
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode == 0) File.WriteAllBytes(dest, bytes.ToArray());
            }
        }

        public void Dispose()
        {
            Run("stop");
            Directory.Delete(SiteDir, true);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>
    /// A visitor's browser: keeps cookies, follows redirects, and remembers the last page (Html, Url,
    /// Status) so that its form can be posted back with its view state.
    /// </summary>
    public sealed class SiteClient
    {
        readonly HttpClient http;
        public readonly CookieContainer Cookies = new CookieContainer();
        public string Html;
        public Uri Url;
        public HttpStatusCode Status;

        public SiteClient(string baseUrl)
        {
            http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = new Uri(baseUrl) };
        }

        /// <summary>
        /// The cookie a browser keeps after a login (JcWeb.SetCookies under CacheName "Just"), which
        /// JcMemberRecord.AdminLoginByCookies / MemberLoginByCookies log in with: the verification
        /// image's text cannot be read by a test.
        /// </summary>
        public void RememberLogin(string memberId, string password, bool asAdmin)
        {
            Cookies.Add(http.BaseAddress, new Cookie("Just", "MemberID=" + memberId + "&" + (asAdmin ? "AdminPass=" : "MemberPass=")
                + Just.Security.JcStringEncode.MD5(password)));
        }

        /// <summary>Form fields from name/value pairs: Fields("name", "value", ...).</summary>
        public static Dictionary<string, string> Fields(params string[] pairs)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        /// <summary>The message JcPage.ShowResult put in a page's JustResultBox, without tags ("" when none).</summary>
        public static string Result(string html)
        {
            return Regex.Replace(Regex.Match(html, "<div id=\"JustResultBox\">.*?<div class=\"Content\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value, "<[^>]+>", "");
        }

        /// <summary>GETs a page; path is relative to the site's address or to the last page ("?a=1").</summary>
        public string Get(string path)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, Resolve(path)));
        }

        /// <summary>POSTs the fields, then the name/value pairs of more (a name may repeat, as a form's rows do), URL-encoded in the site's encoding.</summary>
        public string Post(string path, IDictionary<string, string> fields, params string[] more)
        {
            IEnumerable<KeyValuePair<string, string>> all = fields.Concat(Enumerable.Range(0, more.Length / 2)
                .Select(i => new KeyValuePair<string, string>(more[2 * i], more[2 * i + 1])));
            string body = string.Join("&", all.Select(f => HttpUtility.UrlEncode(f.Key, SiteFixture.Encoding) + "="
                + HttpUtility.UrlEncode(f.Value ?? "", SiteFixture.Encoding)));
            StringContent content = new StringContent(body, Encoding.ASCII, "application/x-www-form-urlencoded");
            // no charset, as a browser posts a form: a "us-ascii" one makes the site read every byte above 127 as "?"
            content.Headers.ContentType.CharSet = null;
            return Send(new HttpRequestMessage(HttpMethod.Post, Resolve(path)) { Content = content });
        }

        /// <summary>
        /// Posts the last page's first form back to its action, as a browser does: its hidden fields
        /// (__VIEWSTATE, __EVENTVALIDATION, ...) and the given fields, e.g. a text box's name and the
        /// clicked button's name and value (more: as in Post).
        /// </summary>
        public string PostBack(IDictionary<string, string> fields, params string[] more)
        {
            Match form = Regex.Match(Html, @"<form\b[^>]*>", RegexOptions.IgnoreCase);
            Assert.True(form.Success, "no form on " + Url);
            Match action = Regex.Match(form.Value, @"action=""([^""]*)""", RegexOptions.IgnoreCase);
            Dictionary<string, string> all = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, @"<input\b[^>]*type=""hidden""[^>]*>", RegexOptions.IgnoreCase))
            {
                Match name = Regex.Match(input.Value, @"name=""([^""]*)""");
                Match value = Regex.Match(input.Value, @"value=""([^""]*)""");
                if (name.Success) all[name.Groups[1].Value] = HttpUtility.HtmlDecode(value.Groups[1].Value);
            }
            foreach (KeyValuePair<string, string> pair in fields) all[pair.Key] = pair.Value;
            string target = action.Success ? HttpUtility.HtmlDecode(action.Groups[1].Value) : "";
            return Post(new Uri(Url, target).ToString(), all, more);
        }

        Uri Resolve(string path)
        {
            return Url != null && path.StartsWith("?") ? new Uri(Url, path) : new Uri(http.BaseAddress, path);
        }

        string Send(HttpRequestMessage request)
        {
            using (HttpResponseMessage response = http.SendAsync(request).Result)
            {
                Status = response.StatusCode;
                Url = response.RequestMessage.RequestUri;
                string charset = response.Content.Headers.ContentType?.CharSet;
                Html = (charset != null ? Encoding.GetEncoding(charset) : SiteFixture.Encoding)
                    .GetString(response.Content.ReadAsByteArrayAsync().Result);
                return Html;
            }
        }
    }
}
