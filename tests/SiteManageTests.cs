using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static Tests.SiteClient;

namespace Tests
{
    // The admin's jobs on the site's structure through the started site: channels and their repair,
    // classes, page templates, skins, plugins, the tag dictionary and the maintenance pages.
    [Collection("site")]
    public class SiteManageTests
    {
        readonly SiteFixture site;

        public SiteManageTests(SiteFixture site)
        {
            this.site = site;
        }

        // A file of the site: config files are UTF-8, the generated pages gb2312.
        string Read(string path)
        {
            return File.ReadAllText(Path.Combine(site.SiteDir, path), path.EndsWith(".aspx") ? SiteFixture.Encoding : System.Text.Encoding.UTF8);
        }

        // A page the admin regenerated: Mono's polling file watcher sees the new file within about a second.
        string GetChanged(string path, string text)
        {
            SiteClient client = site.NewClient();
            for (int i = 0; i < 40 && !client.Get(path).Contains(text); i++) System.Threading.Thread.Sleep(250);
            return client.Html;
        }

        // The channel form as a browser posts it (the radio lists' first choices).
        internal static Dictionary<string, string> ChannelForm(string title, string catalog, string item)
        {
            return Fields("txtTitle", title, "txtCatalog", catalog, "ddlModule", "1", "txtItemName", item, "txtItemUnit", "个",
                "txtDesc", "", "txtIndexTemplate", "default/Soft/Index.htm", "txtListTemplate", "default/Soft/List.htm",
                "txtViewTemplate", "default/Soft/View.htm", "raHTML", "0", "raListStruct", "", "raListRule", "html/List_{Page}.html",
                "txtPageSize", "20", "raClassListRule", "html/List_{ClassID}_{Page}.html", "txtClassPageSize", "20",
                "raViewStrcut", "/", "raViewRule", "html/{年}{月}/{ID}.html", "raExIndex", "html", "raExList", "html",
                "raExView", "html", "btnSaveChannel", "保存频道");
        }

        // A new channel gets its row, its menu node from the node template, its layout file, its power
        // row for the admin's group and its pages; a reserved catalog is refused; editing renames its
        // menu; deleting removes the row, the menu node and the folder.
        [Fact]
        public void ChannelIsAddedEditedAndDeleted()
        {
            SiteClient client = site.Admin();
            client.Get("Admin/Admin_Channel.aspx?type=add");
            Assert.Contains("alert('admin 目录名非法')", client.PostBack(ChannelForm("保留目录", "admin", "软件")));
            Assert.Equal(0, (int)site.Scalar("select count(*) from JT_Channel where Title = @p0", "保留目录"));

            client.Get("Admin/Admin_Channel.aspx?type=add");
            Assert.Contains("window.location.href='Admin_Channel.aspx?type=success'", client.PostBack(ChannelForm("工具&下载", "Tools", "工具")));
            int id = (int)site.Scalar("select ID from JT_Channel where BuildCatalog = @p0", "Tools");
            Assert.Contains("<Menu Title=\"发布新的工具\" Link=\"Admin_Soft.aspx?ChannelID=" + id + "&amp;type=add\"", Read("Config/menu.config"));
            // its module sorts after the channels' modules, and the modules after them move down one
            int sort = int.Parse(Regex.Match(Read("Config/menu.config"), "ChannelID=\"" + id + "\" Name=\"工具&amp;下载\" SortNum=\"(\\d+)\"").Groups[1].Value);
            Assert.True(int.Parse(Regex.Match(Read("Config/menu.config"), "KeyID=\"Content\" Name=\"网站内容\" SortNum=\"(\\d+)\"").Groups[1].Value) > sort);
            Assert.True(File.Exists(Path.Combine(site.SiteDir, "Config/AdminLayout/LayFull/SoftWareSetting_" + id + ".config")));
            Assert.Equal(3, (int)site.Scalar("select ChannelAdminPower from JT_ChannelPower where MemberGroupID = @p0 and ChannelID = @p1", 1, id));
            Assert.Contains("很抱歉,找不到列表记录", site.NewClient().Get("Tools/Index.aspx"));

            client.Get("Admin/Admin_Channel.aspx?type=edit&ChannelID=" + id);
            Dictionary<string, string> edit = ChannelForm("工具中心", "", "小工具");
            edit.Remove("txtCatalog");
            edit.Remove("ddlModule");
            Assert.Contains("成功修改编号为" + id + "的频道", client.PostBack(edit));
            Assert.Equal("工具中心", site.Scalar("select Title from JT_Channel where ID = @p0", id));
            Assert.Matches("<AdminMenus Title=\"工具中心\" KeyID=\"" + id + "_0\">\\s*<Menu Title=\"发布新的小工具\"", Read("Config/menu.config"));

            string list = client.Get("Admin/Admin_Channel.aspx");
            string target = Regex.Match(list.Substring(list.IndexOf("工具中心")), "__doPostBack\\(&#39;(dlChannel\\$\\w+\\$lbtnDel)").Groups[1].Value;
            Assert.Contains("alert('删除频道成功')", client.PostBack(Fields("__EVENTTARGET", target, "__EVENTARGUMENT", "")));
            Assert.Equal(0, (int)site.Scalar("select count(*) from JT_Channel where ID = @p0", id));
            Assert.DoesNotContain("ChannelID=\"" + id + "\"", Read("Config/menu.config"));
            Assert.False(Directory.Exists(Path.Combine(site.SiteDir, "Tools")));
        }

        // The repair rebuilds every channel's menu node (item names filled in), layout file and skin
        // template type (the channel's Index.aspx, List.aspx and View.aspx); run twice, it leaves one of each.
        [Fact]
        public void ChannelRepairRebuildsMenusLayoutsAndTemplateTypes()
        {
            string layout = Path.Combine(site.SiteDir, "Config/AdminLayout/LayFull/SoftWareSetting_2.config");
            File.Delete(layout);
            SiteClient client = site.NewClient();
            client.Get("Admin/ChannelRepair.aspx?action=repaire");
            Assert.Contains("已执行频道修复", client.Get("Admin/ChannelRepair.aspx?action=repaire"));

            Assert.True(File.Exists(layout));
            string menu = Read("Config/menu.config");
            Assert.Single(Regex.Matches(menu, "<Module KeyID=\"2\" ChannelID=\"2\""));
            Assert.Contains("Title=\"发布新的软件\"", menu);
            Assert.DoesNotContain("{Just:", menu);
            Assert.Single(Regex.Matches(Read("Config/TemplateType/default/TemplateType.config"), "ChannelID=\"3\" ChannelIDir=\"Picture\">\\s*<SubTemplateType [^>]*TargetFile=\"Index.aspx\""));
        }

        // Classes are added (one under another), listed with edit and delete links to this page,
        // renamed, and deleted with their sub-classes; a sort number that is not a number is
        // refused. The class power popup lists them as check boxes.
        [Fact]
        public void ClassesAreAddedEditedAndDeleted()
        {
            SiteClient client = site.Admin();
            client.Get("Admin/Admin_Class.aspx?channelid=2&type=add");
            Assert.Contains("添加<span>[工具类]</span>栏目成功", client.PostBack(Fields("treeAddClass", "0", "tboxNewClassName", "工具类", "tboxNewSortNum", "3", "btnAdd", "添加栏目")));
            int parent = (int)site.Scalar("select ID from JT_Class where Title = @p0", "工具类");
            client.Get("Admin/Admin_Class.aspx?channelid=2&type=add");
            client.PostBack(Fields("treeAddClass", parent.ToString(), "tboxNewClassName", "压缩工具", "tboxNewSortNum", "1", "btnAdd", "添加栏目"));
            int child = (int)site.Scalar("select ID from JT_Class where Title = @p0 and ParentID = @p1", "压缩工具", parent);
            client.Get("Admin/Admin_Class.aspx?channelid=2&type=add");
            Assert.Contains("在添加栏目时出现异常", client.PostBack(Fields("treeAddClass", "0", "tboxNewClassName", "坏排序", "tboxNewSortNum", "x", "btnAdd", "添加栏目")));
            Assert.Equal(0, (int)site.Scalar("select count(*) from JT_Class where Title = @p0", "坏排序"));

            string list = client.Get("Admin/Admin_Class.aspx?channelid=2");
            string edit = "Admin_Class.aspx?channelid=2&type=edit&ClassID=" + child;
            Assert.Contains(edit, list);
            client.Get("Admin/" + edit);
            Assert.Contains("修改<span>[解压工具]</span>栏目成功", client.PostBack(Fields("treeEditClass", parent.ToString(), "tboxEditClassName", "解压工具", "tboxEditSortNum", "1", "btnEdit", "修改栏目")));
            Assert.Contains("value=\"" + child + "\"", site.NewClient().Get("Admin/Admin_ClassPower.aspx?ModuleID=2"));

            client.Get("Admin/Admin_Class.aspx?channelid=2&type=del&ClassID=" + parent);
            Assert.Equal(0, (int)site.Scalar("select count(*) from JT_Class where ID in (@p0, @p1)", parent, child));
        }

        // A page is added from a template picked in the template list and served at the root
        // through JcHttpModule; a file name outside the site is refused; the page is edited,
        // reinstalled and deleted.
        [Fact]
        public void PageTemplatesAreInstalledWhereVisitorsAreSent()
        {
            SiteClient client = site.Admin();
            Assert.Contains("OpenFile('default/index.htm')", client.Get("IxdeLor/TemplateList.aspx?Path=/Template/default/"));
            client.Get("Admin/Admin_PageSetting.aspx");
            client.PostBack(Fields("btnNewPage", "添加页面"));
            Dictionary<string, string> form = Fields("txtTitle", "测试页", "txtFileName", "../outside.aspx", "txtTemplatePath", "default/index.htm",
                "txtCacheTimeSpan", "0", "txtDescription", "", "btnSave", "保存并安装页面");
            client.PostBack(form);
            Assert.Contains("页面文件路径必须位于站点根目录内", client.Html);
            Assert.False(File.Exists(Path.Combine(site.SiteDir, "../outside.aspx")));

            client.Get("Admin/Admin_PageSetting.aspx");
            client.PostBack(Fields("btnNewPage", "添加页面"));
            form["txtFileName"] = "testpage.aspx";
            Assert.Contains("添加页面<span>[测试页]页面</span>成功", client.PostBack(form));
            Assert.Equal(0, (int)site.Scalar("select count(*) from JT_PageSetting where FileName = @p0", "../outside.aspx"));
            int id = (int)site.Scalar("select ID from JT_PageSetting where FileName = @p0", "testpage.aspx");
            Assert.Contains("<a href=\"/Article/Index.aspx\">", site.NewClient().Get("testpage.aspx"));

            client.Get("Admin/Admin_PageSetting.aspx?type=edit&PageID=" + id);
            form["txtTemplatePath"] = "default/Soft/Index.htm";
            Assert.Contains("修改页面<span>[测试页]页面</span>成功", client.PostBack(form));
            Assert.Contains("最新软件", Read("www/default/aspx/testpage.aspx"));
            File.Delete(Path.Combine(site.SiteDir, "www/default/aspx/testpage.aspx"));
            Assert.Contains("重新安装页面<span>[测试页]</span>成功", client.Get("Admin/Admin_PageSetting.aspx?type=install&PageID=" + id));
            Assert.Contains("最新软件", GetChanged("testpage.aspx", "最新软件"));
            client.Get("Admin/Admin_PageSetting.aspx?type=del&PageID=" + id);
            Assert.Equal(0, (int)site.Scalar("select count(*) from JT_PageSetting where ID = @p0", id));
        }

        // The skin list reads Template/*/SkinConfig.config; installing a skin writes the pages its
        // TemplateType lists as pages that compile (Register directive, SkinName): the channel pages
        // visitors use, the home page where JcHttpModule sends visitors; and keeps SkinName. A second
        // skin (a copy of the default one) gets a TemplateType of its own and serves the root pages.
        [Fact]
        public void SkinIsInstalled()
        {
            foreach (string file in Directory.GetFiles(Path.Combine(site.SiteDir, "Template/default"), "*", SearchOption.AllDirectories))
            {
                string copy = file.Replace("/Template/default/", "/Template/blue/");
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
            string home = Path.Combine(site.SiteDir, "www/default/aspx/index.aspx");
            File.Delete(home);
            File.Delete(Path.Combine(site.SiteDir, "Soft/List.aspx"));
            SiteClient client = site.Admin();
            string list = client.Get("Admin/Admin_Skin.aspx");
            Assert.Contains("<b>默认风格</b> (default)", list);
            Assert.Contains("href=\"Admin_Skin.aspx?type=setSkin&amp;SkinSpaceName=blue\"", list);
            Assert.Contains("您还未登录", site.NewClient().Get("Admin/Admin_Skin.aspx?type=setSkin&SkinSpaceName=blue"));
            try
            {
                Assert.Equal("安装[blue]风格成功", Result(client.Get("Admin/Admin_Skin.aspx?type=setSkin&SkinSpaceName=blue")));
                Assert.True(File.Exists(Path.Combine(site.SiteDir, "Config/TemplateType/blue/TemplateType.config")));
                Assert.Contains("SkinName=\"blue\"", Read("www/blue/aspx/index.aspx"));
                Assert.Contains("<a href=\"/Soft/Index.aspx\">", site.NewClient().Get("index.aspx"));
            }
            finally
            {
                client.Get("Admin/Admin_Skin.aspx?type=setSkin&SkinSpaceName=default");
            }
            Assert.Equal("安装[default]风格成功", Result(client.Html));

            string page = Read("Soft/List.aspx");
            Assert.StartsWith("<%@ Register Assembly=\"JalbeDexKenel\"", page);
            Assert.Contains("SkinName=\"default\"", page);
            Assert.True(File.Exists(home));
            Assert.Contains("<a href=\"/Soft/Index.aspx\">", site.NewClient().Get("index.aspx"));
            Assert.Contains("<SkinName>default</SkinName>", Read("Config/CmsSetting.config"));
        }

        // Plugins dropped into Plugin/ are listed, installed (their SQL, their menu items, their files)
        // and uninstalled again: Hello puts two admin and two member items under 人才招聘 and a page at
        // the root, Big a menu module of its own (IsBigMenu) and a page in the admin folder
        // ({$AdminPath}); a plugin folder that does not exist gives the error.
        [Fact]
        public void PluginIsInstalledAndUninstalled()
        {
            foreach (string name in new[] { "Hello", "Big" })
            {
                string dir = Path.Combine(site.SiteDir, "Plugin", name);
                Directory.CreateDirectory(dir);
                foreach (string file in Directory.GetFiles(Path.Combine(site.RepoDir, "tests/Plugin", name)))
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            }
            SiteClient client = site.Admin();
            Assert.Contains("<b>问候插件</b>", client.Get("Admin/Admin_Plugin.aspx"));
            Assert.Contains("您还未登录", site.NewClient().Get("Admin/Admin_Plugin.aspx"));
            client.Get("Admin/" + HttpUtility.HtmlDecode(Regex.Match(client.Html, "href=\"(Admin_Plugin.aspx\\?type=install[^\"]*Hello)\"").Groups[1].Value));
            Assert.Equal("安装插件[问候插件]成功", Result(client.Html));
            Assert.Equal("你好", site.Scalar("select Words from JT_Hello"));
            Assert.Contains("<Menu Title=\"问候语\" Link=\"../hello.htm\"", Read("Config/menu.config"));
            Assert.Contains("Hello", site.NewClient().Get("hello.htm"));

            client.Get("Admin/" + HttpUtility.HtmlDecode(Regex.Match(client.Html, "href=\"(Admin_Plugin.aspx\\?type=uninstall[^\"]*Hello)\"").Groups[1].Value));
            Assert.Equal("卸载插件[问候插件]成功", Result(client.Html));
            Assert.ThrowsAny<Exception>(() => site.Scalar("select count(*) from JT_Hello"));
            Assert.DoesNotContain("问候", Read("Config/menu.config"));
            Assert.False(File.Exists(Path.Combine(site.SiteDir, "hello.htm")));
            Assert.Contains("<IsInstalled>false</IsInstalled>", Read("Plugin/Hello/PluginConfig.config"));

            string big = "Admin/Admin_Plugin.aspx?PluginPath=" + HttpUtility.UrlEncode(site.SiteDir + "/Plugin/Big") + "&type=";
            Assert.Equal("安装插件[留言板插件]成功", Result(client.Get(big + "install")));
            Assert.Contains(">留言板</span>", client.Get("Admin/admin_left.aspx"));
            Assert.Contains("Big", site.NewClient().Get("Admin/big.htm"));
            Assert.Equal("卸载插件[留言板插件]成功", Result(client.Get(big + "uninstall")));
            Assert.DoesNotContain("留言板", Read("Config/menu.config"));
            Assert.ThrowsAny<Exception>(() => site.Scalar("select count(*) from JT_Big"));

            client.Get("Admin/Admin_Plugin.aspx?type=install&PluginPath=" + HttpUtility.UrlEncode(site.SiteDir + "/Plugin/None"));
            Assert.StartsWith("安装插件[" + site.SiteDir + "/Plugin/None]时出现异常", Result(client.Html));
        }

        // Tags of one module and type are added, listed by sort number, edited and deleted; an empty
        // tag is refused and deleting a missing tag says so.
        [Fact]
        public void TagsAreAddedEditedAndDeleted()
        {
            SiteClient client = site.NewClient();
            client.Get("IxdeLor/Tags.aspx?ModuleID=1&TagType=2");
            Assert.Contains("color:red;\">请填写标签</span>", client.PostBack(Fields("txtTagValue", "", "txtSortNum", "1", "btnAdd", "添加标签")));
            client.PostBack(Fields("txtTagValue", "绿色软件", "txtSortNum", "1", "btnAdd", "添加标签"));
            Assert.Equal("添加标签[免费软件]成功。", Result(client.PostBack(Fields("txtTagValue", "免费软件", "txtSortNum", "5", "btnAdd", "添加标签"))));
            string list = client.Html.Substring(client.Html.IndexOf("dlTagList"));
            Assert.True(list.IndexOf("免费软件") < list.IndexOf("绿色软件"));
            int id = (int)site.Scalar("select ID from JT_Tag where TagValue = @p0 and ModuleID = @p1 and TagType = @p2", "绿色软件", 1, 2);

            client.Get("IxdeLor/Tags.aspx?ModuleID=1&TagType=2&type=edit&TagID=" + id);
            Assert.Equal("修改标签[绿色工具]成功。", Result(client.PostBack(Fields("txtTagValue", "绿色工具", "txtSortNum", "9", "btnAdd", "修改标签"))));
            Assert.Equal(9, (int)site.Scalar("select SortNum from JT_Tag where ID = @p0", id));
            Assert.Contains("成功删除编号为<span>[" + id + "]</span>标签", client.Get("IxdeLor/Tags.aspx?ModuleID=1&TagType=2&type=del&TagID=" + id));
            Assert.Contains("的标签不存在，删除失败", client.Get("IxdeLor/Tags.aspx?ModuleID=1&TagType=2&type=del&TagID=" + id));
        }

        // The admin password is changed after the old one and the repeat are checked.
        [Fact]
        public void AdminPasswordIsChanged()
        {
            try
            {
                SiteClient client = site.Admin();
                client.Get("Admin/Admin_Single.aspx?type=modifyAdminpass");
                Assert.Equal("您的旧密码填写不正确", Result(client.PostBack(Fields("txtOldPwd", "wrong", "txtNewPwd", "newpass1", "txtCheckPwd", "newpass1", "btnModifyAdminPwd", "修改密码"))));
                Assert.Contains("<span id=\"CompareValidator1\" style=\"color:Red;\">两次填写的密码不一致</span>",
                    client.PostBack(Fields("txtOldPwd", "admin888", "txtNewPwd", "newpass1", "txtCheckPwd", "newpass2", "btnModifyAdminPwd", "修改密码")));
                Assert.Equal(Just.Security.JcStringEncode.MD5("admin888"), site.Scalar("select AdminPass from JT_Member where MemberID = @p0", "admin"));
                Assert.Equal("成功修改管理密码", Result(client.PostBack(Fields("txtOldPwd", "admin888", "txtNewPwd", "newpass1", "txtCheckPwd", "newpass1", "btnModifyAdminPwd", "修改密码"))));
                Assert.Equal(Just.Security.JcStringEncode.MD5("newpass1"), site.Scalar("select AdminPass from JT_Member where MemberID = @p0", "admin"));
                Assert.Contains("修改管理员密码", site.Admin("admin", "newpass1").Get("Admin/Admin_Single.aspx?type=modifyAdminpass"));
            }
            finally
            {
                site.Scalar("update JT_Member set AdminPass = @p0 where MemberID = @p1", Just.Security.JcStringEncode.MD5("admin888"), "admin");
            }
        }

        // The maintenance pages: the online list, the admin log, the talent counts, the cache (empty
        // while IsOpenCache is off) and the upgrade, which finds no update package (CmsUserVersion is
        // the kernel's version) and asks for one.
        [Fact]
        public void MaintenancePagesShowTheirData()
        {
            site.NewClient().Get("index.aspx");
            SiteClient client = site.Admin();
            Assert.Contains("| 127.0.0.1 |", client.Get("Admin/Admin_Single.aspx?type=onlineList"));
            client.Get("Admin/Admin_Plugin.aspx?type=install&PluginPath=none");
            Assert.Contains("<span class=\"redText\">异常</span> | admin | 安装插件<span>[none]</span>时出现异常", client.Get("Admin/Admin_Single.aspx?type=log"));
            Assert.Contains("<span id=\"spnMemberSum\">" + site.Scalar("select count(ID) from JT_Member") + "</span>", client.Get("Admin/Admin_Single.aspx?type=hrinfo"));
            Assert.Contains("<span id=\"spnCacheType\">高速缓存</span>", client.Get("Admin/Admin_Single.aspx?type=cache"));
            Assert.Contains("没有任何缓存文件可供清空。", client.Html);
            Assert.Contains("找不到可用的更新补丁包，请从官方下载补丁文件后，并把相应的DLL放置到BIN目录下。", client.Get("Admin/Admin_Single.aspx?type=update"));
        }
    }
}
