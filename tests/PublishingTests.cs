using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static Tests.SiteClient;

namespace Tests
{
    // The admin's publishing jobs through the started site's pages: articles, software and pictures
    // with their static HTML, specials, comments, announcements and single pages, guestbook, orders and
    // bookings, polls, friend links and uploads. Rows a visitor's form would write are put in with SQL.
    [Collection("site")]
    public class PublishingTests
    {
        readonly SiteFixture site;
        readonly SiteClient admin;

        public PublishingTests(SiteFixture site)
        {
            this.site = site;
            admin = site.Admin();
        }

        string StaticFile(string catalog, string id)
        {
            string file = Directory.GetFiles(Path.Combine(site.SiteDir, catalog, "html"), id + ".html", SearchOption.AllDirectories).Single();
            return File.ReadAllText(file, SiteFixture.Encoding);
        }

        // An article saved with the make-HTML boxes ticked is written by the channel's rules
        // (html/{年}{月}/{ID}.html, html/List_{Page}.html, Index.html) from the site's own pages; an
        // edit is saved before its page is made again, and a form without a title saves nothing.
        [Fact]
        public void ArticleIsPublishedWithItsStaticPages()
        {
            admin.Get("Admin/Admin_Article.aspx?ChannelID=1&type=add");
            admin.PostBack(Fields("ddlArticleClass", "1", "txtShortTitle", "静态甲", "txtTitle", "静态页面的文章甲",
                "txtContent", "<p>甲的正文</p>", "ckbIsChecked", "on", "ckbIsMakeHtml", "on", "ckbIsMakeListHtml", "on", "ckbIsMakeChannelIndex", "on", "btnSaveArticle", "保存"));
            Assert.Contains("添加文章", admin.Html);
            string id = site.Scalar("select ID from JT_Article where Title=@p0", "静态页面的文章甲").ToString();
            Assert.Contains("<p>甲的正文</p>", StaticFile("Article", id));
            Assert.Contains("静态页面的文章甲", File.ReadAllText(Path.Combine(site.SiteDir, "Article/html/List_1.html"), SiteFixture.Encoding));
            Assert.True(File.Exists(Path.Combine(site.SiteDir, "Article/Index.html")));

            admin.Get("Admin/Admin_Article.aspx?ChannelID=1&type=edit&ArticleID=" + id);
            admin.PostBack(Fields("ddlArticleClass", "1", "txtContent", "<p>甲改过的正文</p>", "ckbIsMakeHtml", "on", "btnSaveArticle", "保存"));
            Assert.Contains("<p>甲改过的正文</p>", StaticFile("Article", id));

            admin.Get("Admin/Admin_Article.aspx?ChannelID=1&type=add");
            admin.PostBack(Fields("ddlArticleClass", "1", "txtShortTitle", "", "txtTitle", "", "txtContent", "无标题的正文", "btnSaveArticle", "保存"));
            Assert.Contains("请输入完整标题", admin.Html);
            Assert.Equal(0, Convert.ToInt32(site.Scalar("select count(*) from JT_Article where Content=@p0", "无标题的正文")));

            // the edit form of an article that is gone reports it and has nothing to save
            admin.Get("Admin/Admin_Article.aspx?ChannelID=1&type=edit&ArticleID=99999");
            Assert.Contains("在初始化文章编辑表单时出现异常", Result(admin.Html));
            Assert.DoesNotContain("btnSaveArticle", admin.Html);
        }

        // Software keeps its download links in JT_ExtentUrl (a title with a comma stays whole); its page links them through DownPage.
        [Fact]
        public void SoftIsPublishedWithItsDownloadLinks()
        {
            admin.Get("Admin/Admin_Soft.aspx?ChannelID=2&type=add");
            admin.PostBack(Fields("ddlSoftClass", "2", "txtTitle", "下载测试软件", "txtSoftContent", "<p>软件的介绍</p>",
                "txtNewDownTitle", "电信,联通", "txtNewDownUrl", "/Upfile/file/tool.zip", "ckbIsMakeHtml", "on", "btnSaveSoft", "保存"));
            string id = site.Scalar("select ID from JT_Soft where Title=@p0", "下载测试软件").ToString();
            Assert.Equal("电信,联通", site.Scalar("select UrlTitle from JT_ExtentUrl where ModuleID=@p0 and RecordID=@p1", 2, id));
            string downId = site.Scalar("select ID from JT_ExtentUrl where ModuleID=@p0 and RecordID=@p1 and UrlPath=@p2", 2, id, "/Upfile/file/tool.zip").ToString();
            string html = StaticFile("Soft", id);
            Assert.Contains("<p>软件的介绍</p>", html);
            Assert.Contains("DownPage.aspx?DownID=" + downId, html);

            // the list of all programs (no type=) posts back its batch action without an error in the log
            admin.Get("Admin/Admin_Soft.aspx?ChannelID=2");
            admin.PostBack(Fields("Checked", "rdoAll", "IDList", id, "ddlBatchType", "设为热门", "btnBatchManage", "执行"));
            Assert.Equal(1, Convert.ToInt32(site.Scalar("select IsHot from JT_Soft where ID=@p0", id)));
            Assert.Equal(0, Convert.ToInt32(site.Scalar("select count(*) from JT_AdminLog where Description like @p0", "在载入软件中心管理页面时出现异常%")));
        }

        // A picture's addresses go to JT_ExtentUrl and show on its page, which links the one before it
        // at that one's channel (here a second picture channel); a batch action marks it hot.
        [Fact]
        public void PictureIsPublishedWithItsImages()
        {
            admin.Get("Admin/Admin_Channel.aspx?type=add");
            Dictionary<string, string> channel = SiteManageTests.ChannelForm("图库", "Gallery", "图片");
            channel["ddlModule"] = "2";
            admin.PostBack(channel);
            int gallery = (int)site.Scalar("select ID from JT_Channel where BuildCatalog=@p0", "Gallery");
            site.Scalar("insert into JT_Picture (ChannelID, ClassID, Title, IsChecked, Adder, AddTime) values (@p0, 0, @p1, 1, 'admin', @p2)", gallery, "图库的图片", new DateTime(2010, 3, 11));
            object before = site.Scalar("select ID from JT_Picture where Title=@p0", "图库的图片");

            admin.Get("Admin/Admin_Picture.aspx?ChannelID=3&type=add");
            admin.PostBack(Fields("ddlPictureClass", "3", "txtTitle", "风景测试图片", "txtNewPicUrl", "/Upfile/image/view.jpg",
                "ckbIsMakeHtml", "on", "btnSavePicture", "保存"));
            string id = site.Scalar("select ID from JT_Picture where Title=@p0", "风景测试图片").ToString();
            Assert.Contains("<img src=\"/Upfile/image/view.jpg\"", StaticFile("Picture", id));
            Assert.Contains("<a href=\"/Gallery/html/20103/" + before + ".html\">图库的图片</a>", StaticFile("Picture", id));
            string list = admin.Get("Admin/Admin_Channel.aspx");
            admin.PostBack(Fields("__EVENTTARGET", Regex.Match(list.Substring(list.IndexOf("图库")), "__doPostBack\\(&#39;(dlChannel\\$\\w+\\$lbtnDel)").Groups[1].Value, "__EVENTARGUMENT", ""));

            admin.Get("Admin/Admin_Picture.aspx?ChannelID=3");
            admin.PostBack(Fields("Checked", "rdoAll", "IDList", id, "ddlBatchType", "设为热门", "btnBatchManage", "执行"));
            Assert.Equal(1, Convert.ToInt32(site.Scalar("select IsHot from JT_Picture where ID=@p0", id)));
        }

        // The list's 审核 link calls Admin_Article.CheckArticle through the Ajax proxy, which also sends
        // the page's query string: the method runs with the request, so it reads the channel's power
        // of an editor who has power on the article channel alone (none at first, and then nothing is checked).
        [Fact]
        public void ArticleIsCheckedThroughItsAjaxMethod()
        {
            admin.Get("Admin/Admin_MemberGroup.aspx?type=add");
            admin.PostBack(Fields("txtGroupName", "文章审核组", "txtDescription", "审核", "txtPowerLevel", "5", "ckbIsAdminGroup", "on", "AdminPower", "所有文章管理", "rdoChannelAdminPower_1", "0", "btnSaveInfo", "保存"));
            string group = site.Scalar("select ID from JT_MemberGroup where GroupName=@p0", "文章审核组").ToString();
            site.Scalar("insert into JT_Member (MemberID, MemberPass, AdminPass, MemberGroup, LastLoginTime) select @p0, AdminPass, AdminPass, @p1, LastLoginTime from JT_Member where MemberID=@p2", "checker11", group, "admin");
            site.Scalar("insert into JT_Article (ChannelID, ClassID, Title, Content, IsChecked, Adder, AddTime) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                1, 1, "待审核的文章", "正文", 0, "admin", "2010-03-11 10:00:00");
            string id = site.Scalar("select ID from JT_Article where Title=@p0", "待审核的文章").ToString();
            SiteClient editor = site.Admin("checker11", "admin888");
            editor.Post("ajax/RalviRio.Admin.Admin_Article,RalviRio.ashx?method=CheckArticle&type=manage&ChannelID=1", Fields("iID", id, "iStatus", "1"));
            Assert.Equal(0, Convert.ToInt32(site.Scalar("select IsChecked from JT_Article where ID=@p0", id)));
            site.Scalar("update JT_ChannelPower set ChannelAdminPower=@p0 where MemberGroupID=@p1 and ChannelID=@p2", 3, group, 1);
            editor.Get("Admin/Admin_Article.aspx?type=manage&ChannelID=1");
            Assert.Contains("Admin_Article.CheckArticle(" + id + ",1,", editor.Html);
            editor.Post("ajax/RalviRio.Admin.Admin_Article,RalviRio.ashx?method=CheckArticle&type=manage&ChannelID=1", Fields("iID", id, "iStatus", "1"));
            Assert.Equal(1, Convert.ToInt32(site.Scalar("select IsChecked from JT_Article where ID=@p0", id)));
        }

        // A special of the soft module is added with its content IDs (shown on edit), found by its title and deleted.
        [Fact]
        public void SpecialIsAddedSearchedAndDeleted()
        {
            admin.Get("Admin/Admin_Special.aspx?ModuleID=1&type=add");
            admin.PostBack(Fields("txtTitle", "软件专题测试", "txtSpaceName", "softsp", "txtCollectionList", "5", "jdsBeginTime", "2010-01-01", "btnSaveSpecial", "保存"));
            string id = site.Scalar("select ID from JT_Special where ModuleID=@p0 and Title=@p1", 1, "软件专题测试").ToString();
            Assert.Equal("5", site.Scalar("select CollectionList from JT_Special where ID=@p0", int.Parse(id)));
            admin.PostBack(Fields("txtSearchKeyword", "软件专题", "btnSearch", "搜索"));
            Assert.Contains("SpecialID=" + id + "\"", admin.Html);
            Assert.Contains("value=\"5\" name=\"txtCollectionList\"", admin.Get("Admin/Admin_Special.aspx?ModuleID=1&type=edit&SpecialID=" + id));
            admin.Get("Admin/Admin_Special.aspx?ModuleID=1&type=del&SpecialID=" + id);
            Assert.Equal(0, Convert.ToInt32(site.Scalar("select count(*) from JT_Special where ID=@p0", id)));
        }

        // The ticked comments of a record are deleted; posting none is reported as a failure; an
        // article's list (module 0) holds only the article module's comments.
        [Fact]
        public void CommentsAreDeleted()
        {
            site.Scalar("insert into JT_Comment (ModuleID, RecordID, Content, Adder, AddTime) values (@p0, @p1, @p2, @p4, @p5), (@p0, @p1, @p3, @p4, @p6)",
                2, 901, "图片评论一", "图片评论二", "guest", "2010-03-10 10:00:00", "2010-03-10 11:00:00");
            string first = site.Scalar("select min(ID) from JT_Comment where RecordID=@p0", 901).ToString();
            admin.Get("Admin/Admin_Comment.aspx?ModuleID=2&RecordID=901");
            Assert.Contains("图片评论二", admin.Html);
            admin.PostBack(Fields("IDList", first, "btnDelete", "删除所选"));
            Assert.Equal("图片评论二", site.Scalar("select Content from JT_Comment where RecordID=@p0", 901));
            admin.PostBack(Fields("btnDelete", "删除所选"));
            Assert.Contains("出现异常", admin.Html);
            // module 0 is the article module: its list holds no picture comment on the same record
            site.Scalar("insert into JT_Comment (ModuleID, RecordID, Content, Adder, AddTime) values (@p0, @p1, @p2, @p3, @p4)", 0, 901, "文章评论", "guest", "2010-03-10 12:00:00");
            admin.Get("Admin/Admin_Comment.aspx?ModuleID=0&RecordID=901");
            Assert.Contains("文章评论", admin.Html);
            Assert.DoesNotContain("图片评论二", admin.Html);
        }

        // Announcements are JT_Announce rows of class 0, single pages of class 1.
        [Fact]
        public void AnnouncementAndSinglePageAreSavedInTheirClasses()
        {
            admin.Get("Admin/Admin_Announce.aspx?type=add");
            admin.PostBack(Fields("txtTitle", "测试公告", "ddlTitleColor", "red", "txtContent", "<p>公告的内容</p>", "btnSave", "保存"));
            admin.Get("Admin/Admin_UnitPage.aspx?type=add");
            admin.PostBack(Fields("txtTitle", "测试单页", "txtContent", "<p>单页的内容</p>", "btnSave", "保存"));
            Assert.Equal(0, Convert.ToInt32(site.Scalar("select ClassID from JT_Announce where Title=@p0 and TitleColor=@p1", "测试公告", "red")));
            Assert.Equal(1, Convert.ToInt32(site.Scalar("select ClassID from JT_Announce where Title=@p0", "测试单页")));
            Assert.Contains("测试单页", admin.Html);
            Assert.DoesNotContain("测试公告", admin.Html);
        }

        // A message gets the admin's reply; an order and a line booking are deleted in a batch and
        // leave their lists.
        [Fact]
        public void GuestBookIsRepliedAndOrdersAreDeleted()
        {
            site.Scalar("insert into JT_GuestBook (BookType, Title, PosterName, Content, AddTime) values (@p0, @p1, @p2, @p3, @p8), (@p4, @p5, @p6, @p7, @p8)",
                0, "测试留言", "访客", "请问", 1, "测试订单", "买家", "订购", "2030-03-10 10:00:00");
            site.Scalar("insert into JT_CustomOrder (OrderType, RecordID, OrderUser, CustomFieldKeys, CustomFieldValues, AddTime) values (@p0, @p1, @p2, @p3, @p4, @p5)",
                "ticketorder", 1, "测试旅客", "FromCity###JUST###", "北京###JUST###", "2030-03-10 10:00:00");
            string message = site.Scalar("select ID from JT_GuestBook where Title=@p0", "测试留言").ToString();
            admin.Get("Admin/Admin_GuestBook.aspx?type=reply&GuestBookID=" + message);
            admin.PostBack(Fields("txtReply", "已经回复", "btnReply", "回复"));
            Assert.Equal("admin", site.Scalar("select Replyer from JT_GuestBook where ReplyContent=@p0", "已经回复"));
            // nothing but the line break stands before the text (a browser posts back what follows it)
            Assert.Contains("id=\"txtReply\">\r\n已经回复</textarea>", admin.Get("Admin/Admin_GuestBook.aspx?type=reply&GuestBookID=" + message));

            string order = site.Scalar("select ID from JT_GuestBook where Title=@p0", "测试订单").ToString();
            admin.Get("Admin/Admin_Order.aspx");
            Assert.DoesNotContain("测试留言", admin.Html);
            admin.PostBack(Fields("IDList", order, "ddlBatchType", "批量删除", "btnBatchManage", "执行"));
            Assert.DoesNotContain("测试订单", admin.Html);

            string booking = site.Scalar("select ID from JT_CustomOrder where OrderUser=@p0", "测试旅客").ToString();
            admin.Get("Admin/CustomOrder.aspx?type=ticketorder");
            Assert.Contains("测试旅客", admin.Html);
            admin.PostBack(Fields("IDList", booking, "ddlBatchType", "批量删除", "btnBatchManage", "执行"));
            Assert.DoesNotContain("测试旅客", admin.Html);
            Assert.Equal(0, Convert.ToInt32(site.Scalar("select count(*) from JT_CustomOrder where ID=@p0", booking)));
        }

        // A poll is added with its options (one text box each, a comma kept), made the current one, and its options are edited.
        [Fact]
        public void PollIsAddedMadeCurrentAndEdited()
        {
            admin.Get("Admin/Admin_Vote.aspx?type=add");
            admin.PostBack(Fields("txtVoteTheme", "测试投票", "ddlVoteType", "0", "ddlLimitType", "0", "jdsEndTime", "2030-01-01",
                "btnSave", "保存"), "newOption", "选项甲", "newOption", "17\"显示器,音箱");
            string theme = site.Scalar("select ID from JT_VoteTheme where Title=@p0", "测试投票").ToString();
            Assert.Equal(2, Convert.ToInt32(site.Scalar("select count(*) from JT_VoteOption where ThemeID=@p0", theme)));

            admin.Get("Admin/Admin_Vote.aspx?type=set&ThemeID=" + theme);
            Assert.Equal(theme, site.Scalar("select ID from JT_VoteTheme where IsCurrent=@p0", 1).ToString());

            string option = site.Scalar("select min(ID) from JT_VoteOption where ThemeID=@p0", theme).ToString();
            admin.Get("Admin/Admin_Vote.aspx?type=edit&ThemeID=" + theme);
            // 增加选项 clones the first row of its container (AddOption): the new-option row, not a saved option
            Assert.Contains("<div><div class=\"SingleModule\"><input type=\"text\" name=\"newOption\" />", admin.Html);
            string second = site.Scalar("select max(ID) from JT_VoteOption where ThemeID=@p0", theme).ToString();
            // a browser posts the text box's value as shown, quote included
            string shown = HttpUtility.HtmlDecode(Regex.Match(admin.Html, "name=\"editOption" + second + "\" class=\"dataInput\" value=\"([^\"]*)\"").Groups[1].Value);
            admin.PostBack(Fields("editOptionID", option + "," + second, "editOption" + option, "选项丙", "editOption" + second, shown, "newOption", "", "btnSave", "保存"));
            Assert.Equal("选项丙", site.Scalar("select Title from JT_VoteOption where ThemeID=@p0", theme));
            Assert.Equal("17\"显示器,音箱", site.Scalar("select Title from JT_VoteOption where ID=@p0", second));
        }

        // A friend link is added (a sort number that is not a number is refused) and checked through
        // the Ajax method, which a visitor cannot call.
        [Fact]
        public void FriendLinkIsAddedAndChecked()
        {
            admin.Get("Admin/Admin_SiteLink.aspx?type=add");
            admin.PostBack(Fields("txtSiteName", "测试友站", "txtSiteUrl", "http://friend.example/", "txtSortNum", "abc", "btnSave", "保存"));
            Assert.Contains("排序须为数字", admin.Html);
            admin.PostBack(Fields("txtSiteName", "测试友站", "txtSiteUrl", "http://friend.example/", "txtSortNum", "5", "btnSave", "保存"));
            string id = site.Scalar("select ID from JT_SiteLink where SiteName=@p0", "测试友站").ToString();
            site.NewClient().Post("ajax/Just.CmsKenel.DAL.SiteLink.JcSiteLinkRecord,JalbeDexKenel.ashx?method=CheckSiteLink", Fields("iID", id, "iStatus", "1"));
            Assert.Equal(0, Convert.ToInt32(site.Scalar("select IsChecked from JT_SiteLink where ID=@p0", id)));

            admin.Post("ajax/Just.CmsKenel.DAL.SiteLink.JcSiteLinkRecord,JalbeDexKenel.ashx?method=CheckSiteLink", Fields("iID", id, "iStatus", "1"));
            Assert.Contains("\"value\":1", admin.Html);
            Assert.Equal(1, Convert.ToInt32(site.Scalar("select IsChecked from JT_SiteLink where ID=@p0", id)));
        }

        string Upload(string url, Dictionary<string, string> fields, string fileField, string fileName)
        {
            using (HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = admin.Cookies }))
            using (MultipartFormDataContent form = new MultipartFormDataContent())
            {
                foreach (KeyValuePair<string, string> field in fields) form.Add(new StringContent(field.Value), field.Key);
                form.Add(new ByteArrayContent(new byte[] { 71, 73, 70, 56, 57, 97 }), fileField, fileName);
                return SiteFixture.Encoding.GetString(http.PostAsync(new Uri(new Uri(site.BaseUrl), url), form).Result.Content.ReadAsByteArrayAsync().Result);
            }
        }

        // The file manager keeps files sent a moment apart under GUID names and refuses a file its type
        // does not allow; the editor's quick upload saves under Upfile/<Type>/.
        [Fact]
        public void FilesAreUploaded()
        {
            string url = "IxdeLor/UpfileManage.aspx?type=flash";
            admin.Get(url);
            Dictionary<string, string> fields = Regex.Matches(admin.Html, @"<input type=""hidden""[^>]*>").Cast<Match>().ToDictionary(
                m => Regex.Match(m.Value, @"name=""([^""]*)""").Groups[1].Value, m => HttpUtility.HtmlDecode(Regex.Match(m.Value, @"value=""([^""]*)""").Groups[1].Value));
            fields["btnUploadNew"] = "上传";
            Assert.Contains("不允许上传的文件类型", Upload(url, fields, "FileUpload1", "movie.exe"));
            Assert.Empty(Directory.GetFiles(Path.Combine(site.SiteDir, "Upfile/flash")));
            Assert.Contains("文件上传成功", Upload(url, fields, "FileUpload1", "movie.swf"));
            Assert.Contains("文件上传成功", Upload(url, fields, "FileUpload1", "movie.swf"));
            string[] swf = Directory.GetFiles(Path.Combine(site.SiteDir, "Upfile/flash"), "*.swf");
            Assert.Equal(2, swf.Length);
            Assert.All(swf, f => Assert.True(Guid.TryParse(Path.GetFileNameWithoutExtension(f), out _)));

            string quick = Upload("WebControls/FCKeditor/editor/filemanager/upload/aspx/upload.aspx?Type=media", new Dictionary<string, string>(), "NewFile", "song.mp3");
            Assert.Contains("OnUploadCompleted(0,'/Upfile/media/song.mp3'", quick);
            Assert.True(File.Exists(Path.Combine(site.SiteDir, "Upfile/media/song.mp3")));
        }
    }
}
