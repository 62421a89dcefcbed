/*
 * Provides an in-memory ASP.NET host for the CMS kernel and tests the kernel against it.
 * KernelSite writes three config files into a fresh temp folder and points the AppDomain's
 * application paths at that folder. On each Request it sets HttpContext.Current to a new request
 * with its own session. KernelTests shares one KernelSite per class through IClassFixture and
 * calls Request in its constructor, so every test starts with a new context. The tests then insert
 * announcements and check template rendering, list paging, the memory and file caches, and the
 * settings and menus read from the config files.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using Just.CmsKenel;
using Just.CmsKenel.Cache;
using Just.CmsKenel.DAL.Announce;
using Just.CmsKenel.WebControls;
using Just.DataBase;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A small site folder for the kernel: its config files in a temp folder that requests made in
    /// memory map to (RootPath "/"), each request with its own session.
    /// </summary>
    public sealed class KernelSite : IDisposable
    {
        /// <summary>
        /// A new Guid gives each fixture its own folder. The trailing slash lets Write and the
        /// tests build paths by plain concatenation.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "justcms-site-" + Guid.NewGuid().ToString("N")) + "/";

        public KernelSite()
        {
            // Semicolon-separated Name=Value pairs. Each pair becomes one element of CmsSetting
            // below, so a value must contain neither ';' nor '='.
            string settings = "SiteTitle=测试站点;Keywords=;Description=;SiteUrl=http://127.0.0.1/;SiteCert=;SMTP=;MailUserID=;"
                + "MailPassword=;ContactMail=;EncryptKey=key;SkinName=default;PageType=aspx;NonePicture=;IsOpenCache=true;"
                + "IsCountOnline=false;MemberArticleMoney=1;MemberSoftMoney=1;MemberPictureMoney=1;IsOpenSafeUrl=false;"
                + "MaxCartProductNum=10;MoneyName=J币;MemberJobLimitNum=5;OnlineTimeSpan=20;PostTimeSpan=0;RefreshTimeSpan=0;"
                + "CacheRefreshTimeSpan=10;NewMemberGroup=38;NewMemberRank=0;NewMemberCent=0;NewMemberJMoney=0;NewMemberIsLock=0;"
                + "IsAllowUpImg=1;AllowImgExt=jpg;AllowImgSize=200;IsAllowUpFile=2;AllowFileExt=zip;AllowFileSize=200;"
                + "AdminLogDelTimeSpan=7;MaxOnlineSum=1;MaxOnlineTime=2010-03-09 13:40:00";
            // For example, "SiteTitle=测试站点" splits into [SiteTitle, 测试站点] and becomes
            // <SiteTitle>测试站点</SiteTitle>. An empty value such as "Keywords=" yields an empty
            // element.
            Write("Config/CmsSetting.config", "<CmsSetting>" + string.Concat(settings.Split(';').Select(s => s.Split('='))
                .Select(kv => "<" + kv[0] + ">" + kv[1] + "</" + kv[0] + ">")) + "</CmsSetting>");
            // Soft is written as disabled. This lets the tests show that GetEnableModuleList skips
            // it while GetModuleSpaceName still finds it by id.
            Write("Config/Module.config", "<Modules>"
                + "<Module ModuleID=\"0\" Name=\"文章\" SpaceName=\"Article\" RequestKey=\"ArticleID\" IsHaveClass=\"true\" Enable=\"true\" />"
                + "<Module ModuleID=\"1\" Name=\"软件\" SpaceName=\"Soft\" RequestKey=\"SoftID\" IsHaveClass=\"true\" Enable=\"false\" />"
                + "<Module ModuleID=\"2\" Name=\"图片\" SpaceName=\"Picture\" RequestKey=\"PictureID\" IsHaveClass=\"true\" Enable=\"true\" /></Modules>");
            // The two menu modules carry SortNum 1 and 2. These give the reorder test its starting
            // order and a maximum sort number of 2.
            Write("Config/menu.config", "<Modules>"
                + "<Module KeyID=\"1\" ChannelID=\"1\" Name=\"文章中心\" SortNum=\"1\"><AdminMenus Title=\"文章\">"
                + "<Menu KeyID=\"1_1\" Title=\"发布新的文章\" Link=\"Admin_Article.aspx\" Target=\"main\" /></AdminMenus></Module>"
                + "<Module KeyID=\"2\" ChannelID=\"2\" Name=\"下载中心\" SortNum=\"2\"><AdminMenus Title=\"软件\" /></Module></Modules>");
            // These AppDomain keys set the application's virtual path to "/" and its physical path
            // to Root, so the kernel's path lookups land in the temp folder.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", Root);
        }

        void Write(string path, string xml)
        {
            // Creates the Config folder on the first write; CreateDirectory does nothing when the
            // folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(Root + path));
            // Every file starts with a utf-8 XML declaration. This matches the UTF-8 that
            // File.WriteAllText writes by default, so the Chinese names load intact.
            File.WriteAllText(Root + path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
        }

        /// <summary>
        /// Makes HttpContext.Current a request for /Default.aspx with a new session.
        /// </summary>
        public void Request()
        {
            // The response goes to a StringWriter that nothing reads. Only the context, its
            // session and the path mapping matter to the kernel.
            HttpContext context = new HttpContext(new SiteRequest(Root));
            // The session is attached by hand because no session module runs in this host. The
            // arguments give it a 20-minute timeout, mark it as new and make it writable.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
        }

        class SiteRequest : SimpleWorkerRequest
        {
            readonly string root;

            /// <summary>
            /// The virtual root is "/", the physical root is the temp folder, and the page is
            /// Default.aspx with an empty query string.
            /// </summary>
            public SiteRequest(string root) : base("/", root, "Default.aspx", "", new StringWriter())
            {
                this.root = root;
            }

            public override string MapPath(string path)
            {
                // Drops the leading slash and joins the rest to the root. For example,
                // "/Config/Module.config" becomes Root + "Config/Module.config".
                return Path.Combine(root, path.TrimStart('/'));
            }
        }

        public void Dispose()
        {
            // Clears the context first, then removes the folder together with any cache files the
            // tests wrote there.
            HttpContext.Current = null;
            Directory.Delete(Root, true);
        }
    }

    // The kernel's rules that the generated pages rest on: template fields and sub-control tags
    // filled from the records, list templates with paging, the cache units, and the settings read
    // from the config files.
    [Collection("db")]
    public class KernelTests : IClassFixture<KernelSite>
    {
        readonly KernelSite site;

        public KernelTests(KernelSite site)
        {
            this.site = site;
            // xUnit creates a new instance of the class for each test. Each test therefore gets a
            // new request and session, while the site folder stays shared.
            site.Request();
        }

        /// <summary>
        /// Inserts an announcement and returns the id read back from JT_Announce. TitleColor "red"
        /// is what makes the title render inside a coloured span.
        /// </summary>
        static int AddAnnounce(string title, DateTime added)
        {
            JcAnnounceRecord record = new JcAnnounceRecord(0);
            record.FillTable();
            record["Title"] = title;
            record["TitleColor"] = "red";
            record["Content"] = "内容";
            record["AddTime"] = added;
            record.Insert();
            return JcRecord.GetLastRecordID("JT_Announce");
        }

        [Fact]
        public void TemplateFieldsAreFilledFromTheRecord()
        {
            // The first announcement is inserted first so that it becomes the
            // previous-announcement link of the second; the expected href uses its id.
            int first = AddAnnounce("前一个公告", DateTime.Now);
            int id = AddAnnounce("年度公告", new DateTime(2011, 12, 25, 15, 4, 5));
            JcAnnounceInfo info = new JcAnnounceInfo { AnnounceID = id };
            // Arguments after a tag's name change its output. ",2" cuts the title to two
            // characters ("年度"), the date tag takes a format string, and an unknown tag renders as
            // empty text.
            info.TemplateHtml = "{JustTag:网站名称}|{JustTag:公告标题}|{JustTag:公告标题,2}|{JustTag:添加时间,yyyy年MM月dd日,userdate}"
                + "|{JustTag:没有的标签}|{JustTag:上一篇公告}";

            Assert.Equal("测试站点|<span style=\"color:red;\">年度公告</span>|年度|2011年12月25日||<a href=\"/AnnounceView/"
                + first + ".aspx\">前一个公告</a>", info.GetRenderHtml());
            // An id that no row has switches the whole output to the not-found message.
            info.AnnounceID = id + 1000;
            Assert.Contains("您访问的公告已不存在", info.GetRenderHtml());
        }

        [Fact]
        public void SubControlTagsRenderWithTheirOwnRecordAndTemplate()
        {
            int outer = AddAnnounce("外层", DateTime.Now);
            int inner = AddAnnounce("内层", DateTime.Now);
            JcAnnounceInfo info = new JcAnnounceInfo { AnnounceID = outer, EnableSubControl = true };
            // The inner control tag carries its own AnnounceID and template, and its JustSubTag
            // fields come from that record. The unknown control is echoed inside 《》 followed by an
            // error note.
            info.TemplateHtml = "{JustTag:栏目标题}<Just:JcAnnounceInfo AnnounceID=\"" + inner + "\" runat=\"server\">"
                + "[{JustSubTag:栏目标题}]</Just:JcAnnounceInfo><Just:JcNoSuchList Rows=\"1\">x</Just:JcNoSuchList>";

            Assert.Equal("外层[内层]《<Just:JcNoSuchList Rows=\"1\">x</Just:JcNoSuchList>》无法识别的控件", info.GetRenderHtml());
        }

        [Fact]
        public void ListRepeatsTheRowTemplateForEachRecordOfThePage()
        {
            int[] ids = { AddAnnounce("列表一", DateTime.Now.AddMinutes(-3)), AddAnnounce("列表二", DateTime.Now.AddMinutes(-2)),
                AddAnnounce("列表三", DateTime.Now.AddMinutes(-1)) };
            // The {JustSubList} block repeats once per row of the page. 编号 is the row's number
            // within the page, counted from 1.
            string template = "<ul>{JustSubList}<li>{JustTag:编号}:{JustTag:公告ID}</li>{/JustSubList}</ul>";
            JcAnnounceList list = new JcAnnounceList { Title = "列表", Rows = 2, AllowPaging = true, TemplateHtml = template };

            // Title filters the list to the three "列表" rows, newest first. With Rows 2 they fill
            // two pages: page 1 holds the last two added and page 2 the first. A title that
            // matches nothing gives the not-found text.
            Assert.Equal("<ul><li>1:" + ids[2] + "</li><li>2:" + ids[1] + "</li></ul>", list.GetRenderHtml());
            Assert.Equal(2, list.GetPageCount());
            list.CurrPage = 2;
            Assert.Equal("<ul><li>1:" + ids[0] + "</li></ul>", list.GetRenderHtml());
            list.Title = "没有这样的公告";
            Assert.Contains("找不到列表记录", list.GetRenderHtml());
        }

        [Fact]
        public void MemoryCacheKeepsContentAndParamsUntilItsTimeSpanPasses()
        {
            ICacheManager cache = JcCacheFactory.CreateCacheManager();
            Assert.IsType<JcMemoryCache>(cache);
            int fills = 0;
            string[] pageParams;
            // The counter makes every refill visible. The nth call returns "htmln", so an
            // unchanged value proves that the cache served it.
            JcCacheUnit.CacheContentRefreshHandler fill = () => "html" + ++fills;
            // The paging parameters are taken from the counter at refill time. They therefore stay
            // "1" while the cached html1 is served.
            JcCacheUnit.ExtentParamsRefreshHandler paging = () => new[] { fills.ToString() };

            Assert.Equal("html1", cache.GetCacheContent("memory", 60, fill, out pageParams, paging));
            Assert.Equal("html1", cache.GetCacheContent("memory", 60, fill, out pageParams, paging));
            Assert.Equal("1", pageParams[0]);
            // Backdating the unit's last update to beyond the 60-second span forces the next call
            // to refill, giving html2 with parameters "2".
            JcCacheProvider.CacheContainer["memory"].LastUpdateTime = DateTime.Now.AddSeconds(-61);
            Assert.Equal("html2", cache.GetCacheContent("memory", 60, fill, out pageParams, paging));
            Assert.Equal("2", pageParams[0]);
            Assert.True(cache.Remove("memory"));
            // After Remove the key is gone, so even a call without a parameters handler refills.
            Assert.Equal("html3", cache.GetCacheContent("memory", 60, fill));
        }

        [Fact]
        public void FileCacheServesItsFileUntilItsTimeSpanPasses()
        {
            ICacheManager cache = JcCacheFactory.CreateCacheManager<JcFileCache>();
            // The key "list/2" is stored as the file list_2.inc under the ~default folder, with
            // the '/' turned into '_'.
            string file = site.Root + "IxdeLor/~JustHtmlCache/~default/list_2.inc";
            int fills = 0;
            JcCacheUnit.CacheContentRefreshHandler fill = () => "html" + ++fills;

            Assert.Equal("html1", cache.GetCacheContent("list/2", 60, fill));
            Assert.Equal("html1", File.ReadAllText(file));
            File.WriteAllText(file, "kept");
            // While the span lasts, the file's current text is served as it stands, so the file
            // rather than memory holds the content.
            Assert.Equal("kept", cache.GetCacheContent("list/2", 60, fill));
            File.Delete(file);
            // A missing file triggers a refill even inside the span.
            Assert.Equal("html2", cache.GetCacheContent("list/2", 60, fill));
            // The unit is found in the container under the file form of the key, "list_2", not
            // under the key that was requested.
            JcCacheProvider.CacheContainer["list_2"].LastUpdateTime = DateTime.Now.AddSeconds(-61);
            Assert.Equal("html3", cache.GetCacheContent("list/2", 60, fill));
            Assert.Equal("html3", File.ReadAllText(file));
            Assert.True(cache.Remove("list/2"));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void SiteAndModuleSettingsAreReadFromTheConfigFiles()
        {
            // IsAllowUpImg=1 reads as true and IsAllowUpFile=2 reads as false. CacheProvider reads
            // Memory although the written settings name no provider.
            JcGlobalMessage message = JcGlobalMessage.GetMessage();
            Assert.Equal("测试站点", message.SiteTitle);
            Assert.True(message.IsAllowUpImg);
            Assert.False(message.IsAllowUpFile);
            Assert.Equal("Memory", message.CacheProvider);
            // The kernel version is the assembly version cut to two parts, major.minor.
            Assert.Equal(typeof(JcGlobalMessage).Assembly.GetName().Version.ToString(2), message.KenelVersion);

            Assert.Equal(new[] { "文章", "图片" }, JcModuleHelper.GetEnableModuleList().Select(m => m.ModuleName));
            Assert.Equal("Soft", JcModuleHelper.GetModuleSpaceName(1));
        }

        [Fact]
        public void AdminMenusAreReorderedInMenuConfig()
        {
            // Each call returns true when it reorders, and the second call puts the menus back in
            // their first order. The call with empty arguments returns false, and the maximum sort
            // number stays 2.
            Assert.True(JcModuleConfig.SetOrderMenu("2", "1", "2", "1"));
            Assert.Equal(new[] { "下载中心", "文章中心" }, JcModuleConfig.GetMenuList().Select(m => m.MenuName));
            Assert.True(JcModuleConfig.SetOrderMenu("1", "2", "2", "1"));
            Assert.Equal(new[] { "文章中心", "下载中心" }, JcModuleConfig.GetMenuList().Select(m => m.MenuName));
            Assert.False(JcModuleConfig.SetOrderMenu("1", "", "1", ""));
            Assert.Equal(2, JcModuleConfig.GetMaxSortNumber());
        }
    }
}
