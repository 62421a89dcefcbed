using System.IO;
using System.Xml;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class HomePageTests
    {
        readonly SiteFixture site;

        public HomePageTests(SiteFixture site)
        {
            this.site = site;
        }

        // The home page the installer generated from Template/default/index.htm, reached at
        // /index.aspx through JcHttpModule: the site's title, the channel menu from JT_Channel and
        // the tests' own articles, newest first.
        [Fact]
        public void HomePageShowsTheSiteTitleTheChannelMenuAndTheLatestArticles()
        {
            XmlDocument settings = new XmlDocument();
            settings.Load(Path.Combine(site.SiteDir, "Config/CmsSetting.config"));
            string title = settings.SelectSingleNode("CmsSetting/SiteTitle").InnerText;

            string html = site.NewClient().Get("index.aspx");

            Assert.Contains("<title>" + title + "</title>", html);
            Assert.Contains("<a href=\"/Article/Index.aspx\">文章中心</a>", html);
            Assert.Contains("<a href=\"/Soft/Index.aspx\">下载中心</a>", html);
            Assert.Contains("<a href=\"/Picture/Index.aspx\">图片中心</a>", html);
            Assert.Contains("<a href=\"/Article/View.aspx?ArticleID=5\">", html);
            Assert.True(html.IndexOf("图片频道上线") < html.IndexOf("下载频道上线") && html.IndexOf("下载频道上线") < html.IndexOf("欢迎使用本网站"));
        }
    }
}
