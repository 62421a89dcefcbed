using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;
using static Tests.SiteClient;

namespace Tests
{
    // The admin's own jobs through the started site: login, the frameset with its menu, dashboard
    // and logout, the custom menu and form layout, the site settings.
    [Collection("site")]
    public class AdminTests
    {
        readonly SiteFixture site;

        public AdminTests(SiteFixture site)
        {
            this.site = site;
        }

        // The verification image comes up at the URL the login pages use; the login form refuses a
        // wrong code and a wrong password with their messages. The code's text can't be read here:
        // the home page's login box (no image) sets "LoginByCookies" as the session's code, which the
        // form accepts; then the form's login writes JT_AdminLog and lands on the frameset.
        [Fact]
        public void AdminLogsInThroughTheFormAndIsRefusedAWrongCodeOrPassword()
        {
            SiteClient client = site.NewClient();
            Assert.StartsWith("GIF8", client.Get("VerifyImage.aspx"));
            Assert.Equal("image/gif", new System.Net.Http.HttpClient().GetAsync(site.BaseUrl + "VerifyImage.aspx").Result.Content.Headers.ContentType.MediaType);
            client.Get("admin/Admin_Login.aspx");
            Assert.Contains("验证码填写不正确！", client.PostBack(Fields("userid", "admin", "password", "admin888", "verifycode", "abcd")));

            client.RememberLogin("admin", "admin888", true);
            Assert.Contains("<span id=\"spnMemberID\">admin</span>", client.Get("admin/Admin_Main.aspx"));
            int logs = (int)site.Scalar("select count(*) from JT_AdminLog where Description = @p0", "管理员登录");
            client.Get("index.aspx");
            client.Get("admin/Admin_Login.aspx");
            Assert.Contains("您的帐号密码有误", client.PostBack(Fields("userid", "admin", "password", "wrong", "verifycode", "LoginByCookies")));
            client.PostBack(Fields("userid", "admin", "password", "admin888", "verifycode", "LoginByCookies"));

            Assert.EndsWith("/admin/default.aspx", client.Url.AbsolutePath, StringComparison.OrdinalIgnoreCase);
            Assert.Contains("/Admin/admin_left.aspx", client.Html);
            Assert.Equal(logs + 1, (int)site.Scalar("select count(*) from JT_AdminLog where Description = @p0", "管理员登录"));
        }

        // A visitor who is not logged in is sent to the login page; the admin gets the frameset,
        // the menu filtered by the group's powers, the dashboard's counts, and logs out from the top bar (isOnline reset, cookie cleared).
        [Fact]
        public void AdminFramesetMenuDashboardAndLogout()
        {
            Assert.Contains("window.location.href='/Admin/Admin_Login.aspx'", site.NewClient().Get("admin/Admin_Main.aspx"));

            SiteClient client = site.Admin();
            string frames = client.Get("admin/default.aspx");
            Assert.Contains("SRC=\"/Admin/admin_left.aspx\"", frames);
            Assert.Contains("SRC=\"/Admin/Admin_Main.aspx\"", frames);
            Assert.Contains("<a href=\"Admin_Config.aspx\" target=\"fraMain\">网站参数设置</a>", client.Get("Admin/admin_left.aspx"));
            string main = client.Get("Admin/Admin_Main.aspx");
            Assert.Contains("<span id=\"spnMemberGroup\">管理员</span>", main);
            Assert.Contains("<span id=\"spnArticleSum\">" + site.Scalar("select count(id) from JT_Article") + "</span>", main);

            string top = client.Get("IxdeLor/CommonPage.aspx?type=admintoppage");
            client.Get(Regex.Match(top, "href=\"/([^\"]*type=loginout)\"").Groups[1].Value);
            Assert.EndsWith("/index.aspx", client.Url.AbsolutePath);
            Assert.Equal(0, Convert.ToInt32(site.Scalar("select isOnline from JT_Member where MemberID = @p0", "admin")));
            Assert.Contains("Admin_Login.aspx", client.Get("admin/Admin_Main.aspx"));
        }

        // In the custom view a menu item is switched off and on again (menu.config) and the left
        // menu follows; a form field hidden through the layout handler is offered again by
        // FormLayout and brought back.
        [Fact]
        public void CustomMenuAndFormLayout()
        {
            SiteClient client = site.Admin();
            Assert.Contains("/Admin/Admin_CustomMenu.aspx", client.Get("admin/default.aspx?ViewMode=Custome"));
            Assert.Contains("toogleMenu('System_15')", client.Get("Admin/Admin_CustomMenu.aspx"));
            Assert.Contains("您还未登录", site.NewClient().Get("Admin/Admin_LayoutHandler.aspx?menuop=toogle&menuid=System_15&isparent=0"));
            Assert.Equal("System_15$0", client.Get("Admin/Admin_LayoutHandler.aspx?menuop=toogle&menuid=System_15&isparent=0"));
            Assert.DoesNotContain("Admin_Single.aspx?type=cache", client.Get("Admin/admin_left.aspx"));
            Assert.Equal("System_15$1", client.Get("Admin/Admin_LayoutHandler.aspx?menuop=toogle&menuid=System_15&isparent=0"));
            Assert.Contains("Admin_Single.aspx?type=cache", client.Get("Admin/admin_left.aspx"));

            string file = Path.Combine(site.SiteDir, "Config/AdminLayout/LayFull/PictrueSetting_3.config");
            Assert.Equal("true", client.Get("Admin/Admin_LayoutHandler.aspx?layout=300&channelid=3&laycontent=DTag_Hits|false$"));
            Assert.Contains("Visible=\"false\" Description=\"点击数\"", File.ReadAllText(file));
            Assert.Contains("value=\"DTag_Hits\"", client.Get("IxdeLor/FormLayout.aspx?layout=300&channelid=3"));
            Assert.Contains("追加表单成功", client.PostBack(Fields("hidLayout", "|DTag_Hits|", "btnMore", "追加表单")));
            Assert.Contains("TagName=\"DTag_Hits\" Optional=\"true\" Visible=\"true\"", File.ReadAllText(file));
        }

        // The settings page writes back every node it reads; a missing title is refused; a new
        // title shows on the home page at once. The old title is put back.
        [Fact]
        public void SiteSettingsAreSavedAndShowOnTheSite()
        {
            string file = Path.Combine(site.SiteDir, "Config/CmsSetting.config");
            XmlDocument before = new XmlDocument();
            before.Load(file);
            string title = before.SelectSingleNode("CmsSetting/SiteTitle").InnerText;
            SiteClient client = site.Admin();

            client.Get("Admin/Admin_Config.aspx");
            Assert.Contains("style=\"color:red;\">请填写网站名称</span>", Save(client, ""));
            Assert.Contains("保存站点配置成功！", Save(client, "管理测试网站"));
            Assert.Contains("<title>管理测试网站</title>", site.NewClient().Get("index.aspx"));
            XmlDocument after = new XmlDocument();
            after.Load(file);
            foreach (XmlNode node in before.DocumentElement.ChildNodes)
                if (node.Name != "SiteTitle" && !node.Name.StartsWith("MaxOnline"))
                    Assert.Equal(node.InnerText.Trim(), after.DocumentElement[node.Name].InnerText.Trim());

            Assert.Contains("保存站点配置成功！", Save(client, title));
            Assert.Contains("<title>" + title + "</title>", site.NewClient().Get("index.aspx"));
        }

        // Posts the settings form back as a browser does: the ticked boxes and a new title.
        static string Save(SiteClient client, string title)
        {
            Dictionary<string, string> fields = Fields("txtSiteTitle", title, "btnSave", "保存设置");
            foreach (Match box in Regex.Matches(client.Html, "<input[^>]*type=\"checkbox\" name=\"(\\w+)\" checked"))
                fields[box.Groups[1].Value] = "on";
            return client.PostBack(fields);
        }
    }
}
