using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class InstallTests
    {
        const string AdminPage = "Admin/Admin_Main.aspx";

        // I1 as a site owner runs it on a site not yet installed: Install.html's form posted to
        // Install.aspx with a new admin password. The result page tells each step; the installer is
        // gone; web.config keeps the site's SQL Server connection; the admin gets in with the new
        // password only; the home page and each channel's pages open where visitors are sent.
        [Fact]
        public void InstallHtmlSetsTheAdminPasswordKeepsTheConnectionAndGeneratesThePages()
        {
            using (SiteFixture site = new SiteFixture(false))
            {
                SiteClient owner = site.NewClient();
                owner.Get("Install.html");
                foreach (string field in new[] { "txtCmsSiteUrl", "appprefix", "adminpass" })
                    Assert.Contains("name=\"" + field + "\"", owner.Html);
                owner.PostBack(new Dictionary<string, string> { { "txtCmsSiteUrl", site.BaseUrl }, { "appprefix", "Just" }, { "adminpass", "Owner8pw" } });
                Assert.Contains("重置网站管理员密码成功", owner.Html);
                Assert.Contains("<a href=\"Admin/Admin_Login.aspx\">", owner.Html);
                Assert.False(File.Exists(Path.Combine(site.SiteDir, "Install.aspx")) || File.Exists(Path.Combine(site.SiteDir, "Install.html")));

                XmlDocument config = new XmlDocument();
                config.Load(Path.Combine(site.SiteDir, "web.config"));
                Assert.StartsWith("Data Source=127.0.0.1,", config.SelectSingleNode("//add[@key='ConnStr']/@value").Value);
                Assert.Equal("/Admin/", config.SelectSingleNode("//add[@key='AdminPath']/@value").Value);

                SiteClient admin = site.Admin("admin", "Owner8pw");
                Assert.DoesNotContain("href='/Admin/Admin_Login.aspx'", admin.Get(AdminPage));
                Assert.Equal(HttpStatusCode.OK, admin.Status);
                SiteClient old = site.Admin();
                Assert.Contains("href='/Admin/Admin_Login.aspx'", old.Get(AdminPage));

                SiteClient visitor = site.NewClient();
                Assert.Contains("<a href=\"/Article/Index.aspx\">", visitor.Get("index.aspx"));
                Assert.True(File.Exists(Path.Combine(site.SiteDir, "www/default/aspx/index.aspx")));
                foreach (string channel in new[] { "Article", "Soft", "Picture" })
                    foreach (string page in new[] { "Index", "List", "View" })
                    {
                        Assert.DoesNotContain("找不到模板", visitor.Get(channel + "/" + page + ".aspx"));
                        Assert.Equal(HttpStatusCode.OK, visitor.Status);
                    }
            }
        }
    }
}
