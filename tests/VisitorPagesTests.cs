using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;
using static Tests.SiteClient;

namespace Tests
{
    // What a visitor does on the pages generated from Template/default (JT_PageSetting rows and the
    // channel pages), and the helper pages under IxdeLor/.
    [Collection("site")]
    public class VisitorPagesTests
    {
        const string JobAjax = "ajax/Just.CmsKenel.DAL.Member.JcMemberJobRecord,JalbeDexKenel.ashx?method=AddNewMemberJob";
        readonly SiteFixture site;

        public VisitorPagesTests(SiteFixture site)
        {
            this.site = site;
        }

        static string Alert(string html)
        {
            return Regex.Match(html, @"alert\('([^']*)'\)").Groups[1].Value;
        }

        static string Link(string html, string pattern)
        {
            Match m = Regex.Match(html, pattern);
            Assert.True(m.Success, pattern);
            return WebUtility.HtmlDecode(m.Groups[1].Value);
        }

        static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>Registers a new member through register.aspx (JcRegisterPost); the session is logged in.</summary>
        SiteClient Register(string memberId)
        {
            SiteClient client = site.NewClient();
            client.Get("Register.aspx");
            client.Post("Register.aspx", Fields("post", "true", "txtMemberID", memberId, "txtPassword", "pass123",
                "txtCheckPassword", "pass123", "txtMail", memberId + "@localhost"));
            Assert.Equal("注册成功!", Alert(client.Html));
            return client;
        }

        // Channel index -> view page (Hits + 1, previous/next links), the article's previous/next
        // links (rows with their ChannelID), list pages by class, and the announcement page from the home page.
        [Fact]
        public void ViewPagesCountHitsAndLinkTheirNeighbours()
        {
            SiteClient client = site.NewClient();
            string view = Link(client.Get("Soft/Index.aspx"), "<a href=\"([^\"]*)\"><span[^>]*>示例文本编辑器</span>");
            Assert.Contains("<h2><span style=\"font-family:;color:;\">示例文本编辑器</span></h2>", client.Get(view));
            Assert.Contains("示例看图工具</a>", client.Html);

            string article = client.Get("Article/View.aspx?ArticleID=2");
            Assert.Contains("<a href=\"/Article/View.aspx?ArticleID=1\">欢迎使用本网站</a>", article);
            Assert.Contains("<a href=\"/Article/View.aspx?ArticleID=3\">文章频道使用说明</a>", article);
            int before = int.Parse(Link(article, @"浏览：(\d+)"));
            Thread.Sleep(1100);
            Assert.Equal(before + 1, int.Parse(Link(client.Get("Article/View.aspx?ArticleID=2"), @"浏览：(\d+)")));

            Assert.Contains("图片频道上线", client.Get(Link(client.Get("Article/Index.aspx"), "<a href=\"(\\?ClassID=\\d+)\">网站新闻")));
            Assert.Contains("<img src=\"/skin/just/nopic.gif\"", client.Get(Link(client.Get("Picture/List.aspx"), "<a href=\"([^\"]*)\"><img")));

            string announce = client.Get(Link(client.Get("index.aspx"), "<a href=\"([^\"]*)\"><span[^>]*>网站开通</span>"));
            Assert.Contains("<p>本网站正式开通。</p>", announce);
            Assert.Contains("<p>注册会员可以应聘职位和参加考试。</p>", client.Get(Link(announce, "下一条：<a href=\"([^\"]*)\">欢迎注册会员")));
        }

        // The guestbook form posts to GuestBook.aspx (JcGuestBookPost), the message is listed; a
        // second post in the same session within PostTimeSpan is refused.
        [Fact]
        public void GuestBookMessageIsPostedAndFloodingIsRefused()
        {
            SiteClient client = site.NewClient();
            string action = Link(client.Get("GuestBook.aspx"), "<form method=\"post\" id=\"frmGuestBook\" action=\"([^\"]*)\"");
            Assert.Equal("/GuestBook.aspx", action);
            string name = Unique("访客");
            client.Post(action, Fields("Post", "", "txtPosterName", name, "sltSex", "女", "txtQQ", "10001", "txtMail", "g@localhost",
                "txtHomeWeb", "http://", "txtContent", "网站不错 & 好用", "sltHead", "3"));
            Assert.Equal("发表留言成功", Alert(client.Html));
            client.Post(action, Fields("Post", "", "txtPosterName", name + "又来", "txtContent", "再说一句"));
            Assert.StartsWith("您需要等待[", Alert(client.Html));

            string list = site.NewClient().Get("GuestBook.aspx");
            Assert.Contains("<img src=\"/skin/just/head/3.gif\" alt=\"\" /> <b>" + name + "</b> (女)", list);
            Assert.Contains("<div>网站不错 &amp; 好用</div>", list);
            Assert.DoesNotContain(name + "又来", list);
        }

        // The view page's comment link leads to Comment/Post.aspx (JcCommentPost); the comment is
        // counted in the picture's CommentSum and shows on its view page and the comment list page.
        [Fact]
        public void CommentIsPostedFromThePictureViewPage()
        {
            SiteClient client = site.NewClient();
            string view = Link(client.Get("Picture/Index.aspx"), "<a href=\"([^\"]*)\"><img[^>]*> <span[^>]*>示例风景");
            string post = Link(client.Get(view), "<a href=\"([^\"]*)\">发表评论</a>");
            Assert.StartsWith("/Comment/Post.aspx?ModuleID=2&RecordID=", post);
            string listLink = Link(client.Get(post), "<a href=\"([^\"]*)\">查看全部评论</a>");
            string id = Link(post, @"RecordID=(\d+)");
            int sum = Convert.ToInt32(site.Scalar("select CommentSum from JT_Picture where ID=@p0", int.Parse(id)));
            string text = Unique("风景很美");
            client.PostBack(Fields("txtPosterName", "小王", "txtContent", text));
            Assert.Equal("评论发表成功!", Alert(client.Html));
            Assert.Equal(sum + 1, Convert.ToInt32(site.Scalar("select CommentSum from JT_Picture where ID=@p0", int.Parse(id))));

            Assert.Contains("<b>小王</b>", client.Get(view));
            Assert.Contains(text, client.Html);
            // a browser sends the link's Chinese theme in the page's encoding
            Assert.Contains(text, client.Get(Regex.Replace(listLink, "[^\\x00-\\x7f]+", m => HttpUtility.UrlEncode(m.Value, SiteFixture.Encoding))));
            Assert.Contains("查看评论 示例风景", client.Html);
            // the soft with the picture's id: its comments are module 1's
            Assert.DoesNotContain(text, client.Get("Soft/View.aspx?SoftID=" + id));
        }

        // The home page's poll posts to VoteResult.aspx (JcVoteInfo -> JcVoteThemeRecord.Vote), which
        // shows the count with the vote; a second vote and a vote without an option are refused.
        [Fact]
        public void VoteIsCountedOnceAndShownOnTheResultPage()
        {
            SiteClient client = site.NewClient();
            string home = client.Get("index.aspx");
            string theme = Link(home, "value=\"(\\d+)\" name=\"VoteThemeID\"");
            string option = Link(home, "name=\"VoteOptions\" value=\"(\\d+)\" />下载中心");
            int count = int.Parse(Link(client.Get("VoteResult.aspx"), @"下载中心：(\d+) 票"));

            client.Post("VoteResult.aspx", Fields("VoteThemeID", theme, "VoteOptions", option));
            Assert.Equal("投票成功,谢谢您的参与", Alert(client.Html));
            Assert.Contains("下载中心：" + (count + 1) + " 票", client.Html);
            client.Post("VoteResult.aspx", Fields("VoteThemeID", theme, "VoteOptions", option));
            Assert.Equal("您已经投过票了", Alert(client.Html));
            Assert.Equal("请选择投票选项", Alert(site.NewClient().Post("VoteResult.aspx", Fields("VoteThemeID", theme))));
            Assert.Contains("下载中心：" + (count + 1) + " 票", site.NewClient().Get("IxdeLor/VoteResult.aspx"));
        }

        // An order (JcOrderPost -> JT_GuestBook BookType 1) and a line booking (JcCustomOrderForm with
        // Config/CustomOrder/lineorder.config) land on Order.aspx and in the admin's lists; a second post
        // in the same session is refused.
        [Fact]
        public void OrderAndBookingAreSentAndListedForTheAdmin()
        {
            string company = Unique("公司"), person = Unique("旅客");
            SiteClient client = site.NewClient();
            client.Get("Order.aspx");
            client.Post("Order.aspx", Fields("Post", "", "txtTitle", "示例看图工具", "txtPosterName", "王五", "txtCompanyName", company,
                "txtTelphone", "010-1234", "txtContent", "要十套"));
            Assert.Contains("alert('发送订单成功');window.location.href='/Order.aspx';", client.Html);
            client.Post("Order.aspx", Fields("Post", "", "txtTitle", "再来一份"));
            Assert.StartsWith("您需要等待[", Alert(client.Html));

            SiteClient booking = site.NewClient();
            Assert.Contains("<textarea  name=\"Remark\" id=\"Remark\"></textarea>", booking.Get("LineOrder.aspx?ProID=7"));
            booking.Post("LineOrder.aspx?ProID=7", Fields("Post", "", "LineName", "北京三日游", "StartDate", "2026-12-20",
                "PersonNum", "2", "OrderUser", person, "LinkPhone", "010-5678", "Remark", "靠窗"));
            Assert.Contains("alert('发送订单成功');window.location.href='/Order.aspx';", booking.Html);

            SiteClient admin = site.Admin();
            Assert.Contains(company, admin.Get("Admin/Admin_Order.aspx"));
            Assert.Contains(person, admin.Get("Admin/CustomOrder.aspx?type=lineorder"));
        }

        // The search form (JcSearchForm, Search() in js/just.js) leads to the module's list page with
        // the keyword as escape() writes it; matches are marked, other titles left out, also on the pager's link.
        [Fact]
        public void SearchListsTheMatchingTitles()
        {
            SiteClient client = site.NewClient();
            Assert.Contains("onclick=\"Search('/');\"", client.Get("index.aspx"));
            Assert.Contains("window.location.href = sRootPath + sModule + \"/List.aspx?Keyword=\" + escape(sKeyword);", client.Get("js/just.js"));
            string found = client.Get("Article/List.aspx?Keyword=%u9891%u9053");
            Assert.Contains("图片<span class=\"keyword\">频道</span>上线", found);
            Assert.DoesNotContain("欢迎使用本网站", found);
            Assert.Contains("<span class=\"keyword\">看图</span>", client.Get("Soft/List.aspx?Keyword=%u770B%u56FE"));
            Assert.DoesNotContain("示例文本编辑器", client.Html);
            Assert.Contains("<span class=\"keyword\">看图</span>", client.Get(Regex.Match(client.Html, @"href=""(\?keyword=[^""]*)""").Groups[1].Value));
            Assert.Contains("很抱歉,找不到列表记录", client.Get("Article/List.aspx?Keyword=zzz"));
        }

        // Registering on register.aspx logs the member in; a taken name is refused; the home page's
        // login form logs in.
        [Fact]
        public void VisitorRegistersAndLogsInFromTheFrontForms()
        {
            string name = Unique("reg");
            Assert.Contains("欢迎您，" + name, Register(name).Get("index.aspx"));
            Assert.Equal("会员注册失败，该用户名已经被注册!", Alert(site.NewClient().Post("Register.aspx",
                Fields("post", "true", "txtMemberID", name, "txtPassword", "x", "txtCheckPassword", "x"))));
            Assert.Contains("欢迎您，" + name, site.HomeLogin(name, "pass123").Html);
        }

        // The job pages (JcJobList, JcJobInfo) and applying through AddMyJob ->
        // JcMemberJobRecord.AddNewMemberJob: a guest, a member without a résumé and a member at
        // MemberJobLimitNum are refused; an application counts once and is renewed after.
        [Fact]
        public void MemberAppliesForAJobWithinTheLimits()
        {
            SiteClient guest = site.NewClient();
            string list = guest.Get("Job.aspx");
            string editor = Link(list, "<a href=\"/JobInfo.aspx\\?JobID=(\\d+)\">网站编辑</a>");
            string designer = Link(list, "<a href=\"/JobInfo.aspx\\?JobID=(\\d+)\">网站美工</a>");
            Assert.Contains("<a href=\"javascript:AddMyJob(" + editor + ");\">应聘该职位</a>", guest.Get("JobInfo.aspx?JobID=" + editor));
            Assert.Contains("职位描述</h3><div class=\"content\">负责网站文章的编辑和审核。", guest.Html);
            int applied = int.Parse(Link(guest.Html, @"应聘人数：(\d+)"));
            Func<SiteClient, string, string> apply = (c, job) => c.Post(JobAjax, Fields("iJobID", job));

            Assert.Equal("{\"value\":-1,\"error\":null}", apply(guest, editor));
            Assert.Equal("{\"value\":3,\"error\":null}", apply(Register(Unique("job")), editor));
            SiteClient member = site.HomeLogin("zhangsan", "member888");
            Assert.Equal("{\"value\":1,\"error\":null}", apply(member, editor));
            Assert.Equal("{\"value\":2,\"error\":null}", apply(member, editor));
            Assert.Contains("应聘人数：" + (applied + 1), member.Get("JobInfo.aspx?JobID=" + editor));
            SiteClient full = site.HomeLogin("lisi", "member888");
            Assert.Equal("{\"value\":1,\"error\":null}", apply(full, designer));
            Assert.Equal("{\"value\":0,\"error\":null}", apply(full, editor));
        }

        // exam.aspx?PaperID (JcExamInfo) asks a guest to log in; a member starts the paper linked from
        // the member centre, sees its questions, cannot start it again, hands it in once (the answers
        // stored in JT_ExamMemberQuestion), and sees the admin's marking under 我的考试结果.
        [Fact]
        public void MemberStartsAnExamOnce()
        {
            string name = Unique("exam");
            SiteClient member = Register(name);
            string link = Link(member.Get("Member/Member_Exam.aspx"), "网站知识测试(?:</a>)?</td>.*?<a href=\"([^\"]*PaperID=\\d+)\"");
            string paper = Link(link, @"PaperID=(\d+)");
            Assert.Contains("您还未[<a href=\"/Member/Member_Login.aspx", site.NewClient().Get("Exam.aspx?PaperID=" + paper));
            Assert.Contains("id=\"btnBeginExamine\" onclick=\"window.location.href = window.location.href + '&Start=true'\" />",
                member.Get("Member/" + link));
            member.Get("?PaperID=" + paper + "&Start=true");
            Assert.Contains("网站的首页文件是哪一个？ (50分)", member.Html);
            Assert.Equal(1, Convert.ToInt32(site.Scalar("select count(*) from JT_ExamResult where MemberID=@p0 and PaperID=@p1", name, int.Parse(paper))));
            string choice = Link(member.Html, "<input type=\"radio\" value=\"A\" name=\"(EQ_\\d+)\"");
            string tick = Link(member.Html, "<input type=\"checkbox\" value=\"true\" name=\"(EQ_\\d+)\"");
            int taken = int.Parse(Link(member.Html, @"已考人数：(\d+)"));
            Assert.Contains("<input type=\"hidden\" name=\"FinishExam\" value=\"true\" />", member.Html);
            // js/just.js is deferred: the countdown starts on load
            Assert.Contains("<script language=\"javascript\" type=\"text/javascript\">window.onload = function () { CountExmaineTime(); };</script>", member.Html);
            string exam = member.Url.ToString();
            Assert.Equal("您已经参加过本场考试了！", Alert(member.Get("Exam.aspx?PaperID=" + paper + "&Start=true")));

            // the answer form posts back to the exam page; a second hand-in stores nothing
            member.Post(exam, Fields("FinishExam", "true", choice, "A", tick, "true"));
            Assert.Equal("您已经参加过本场考试了！", Alert(member.Post(exam, Fields("FinishExam", "true", choice, "B"))));
            Assert.Contains("已考人数：" + (taken + 1), member.Html);
            Assert.Equal(2, Convert.ToInt32(site.Scalar("select count(*) from JT_ExamMemberQuestion where MemberID=@p0 and PaperID=@p1", name, int.Parse(paper))));
            SiteClient admin = site.Admin();
            admin.Get("Admin/Admin_ExamResult.aspx?type=correct&MemberID=" + name + "&PaperID=" + paper);
            admin.PostBack(Fields("btnSaveCorrect", "保存评阅"));
            Assert.Contains("成功评阅[<span>" + name + "</span>]的试卷，成绩为[<span>100</span>]分", admin.Html);
            Assert.Matches(@"<td>网站知识测试</td><td>[^<]*</td><td>100</td>\s*<td>已阅卷</td><td>通过</td>", member.Get("Member/Member_Exam.aspx?type=examine"));
        }

        // The soft page's download link (IxdeLor/DownPage.aspx) redirects to the file and counts
        // the download; a soft that costs money asks a guest to log in and a member who has not
        // bought it to buy it, and lets its buyer download it.
        [Fact]
        public void SoftIsDownloadedOrHasToBeBought()
        {
            SiteClient client = site.NewClient();
            string view = Link(client.Get("Soft/Index.aspx"), "<a href=\"([^\"]*)\"><span[^>]*>示例文本编辑器</span>");
            int times = int.Parse(Link(client.Get(view), @"下载次数：(\d+)"));
            client.Get(Link(client.Html, "<li><a href=\"([^\"]*)\">本地下载</a>"));
            Assert.Equal("/Upfile/file/editor.zip", client.Url.AbsolutePath);
            Assert.Contains("下载次数：" + (times + 1), client.Get(view));

            string paid = Link(client.Get("Soft/Index.aspx"), "<a href=\"([^\"]*)\"><span[^>]*>示例看图工具</span>");
            string down = Link(client.Get(paid), "<li><a href=\"([^\"]*)\">本地下载</a>");
            Assert.Contains("需要金钱：5", client.Html);
            Assert.Contains("您还未<a href=\"/Member/Member_Login.aspx", client.Get(down));
            string buy = site.HomeLogin("lisi", "member888").Get(down);
            Assert.Contains("<a href=\"/Member/Member_PayCenter.aspx?type=addCartProduct&ProductParam=", buy);
            Assert.Contains("下载次数：0", client.Get(paid));
            // zhangsan bought it (JT_PayLog, module 1)
            SiteClient buyer = site.HomeLogin("zhangsan", "member888");
            buyer.Get(down);
            Assert.Equal("/Upfile/file/viewer.zip", buyer.Url.AbsolutePath);
            Assert.Contains("下载次数：1", client.Get(paid));
        }

        // ?MySkin= on a page with JcCmsHeader sets the cookie that JcHttpModule reads to serve the
        // root pages from www/<skin>/aspx/.
        [Fact]
        public void SkinIsSwitchedWithMySkin()
        {
            string folder = Path.Combine(site.SiteDir, "www/test14/aspx");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "index.aspx"), File.ReadAllText(Path.Combine(site.SiteDir, "www/default/aspx/index.aspx"),
                SiteFixture.Encoding).Replace("<body>", "<body class=\"test14\">"), SiteFixture.Encoding);
            SiteClient client = site.NewClient();
            Assert.Contains("<body class=\"test14\">", client.Get("index.aspx?MySkin=test14"));
            Assert.Equal("/index.aspx", client.Url.PathAndQuery);
            Assert.Contains("<body>", client.Get("index.aspx?MySkin=default"));
            Assert.Contains("<body>", site.NewClient().Get("index.aspx"));
        }

        // JcHttpModule's short URLs reach the channel templates generated into www/<skin>/aspx/:
        // /<module>view/<id> (<module>Info.aspx) and /<module>list/[<classid>_]<page> (<module>List.aspx, 20 rows a page).
        [Fact]
        public void ShortUrlsShowTheRecordsAndTheListPages()
        {
            SiteClient client = site.NewClient();
            foreach (string[] view in new[] { new[] { "article", "会员注册说明" }, new[] { "article", "图片频道上线" },
                new[] { "soft", "示例文本编辑器" }, new[] { "picture", "示例风景" } })
            {
                object id = site.Scalar("select ID from JT_" + view[0] + " where Title=@p0", view[1]);
                Assert.Contains("<h2><span style=\"font-family:;color:;\">" + view[1] + "</span></h2>", client.Get(view[0] + "view/" + id));
            }
            Assert.Contains("您访问的文章已不存在", client.Get("articleview/" + (Convert.ToInt32(site.Scalar("select max(ID) from JT_Article")) + 1)));

            // a sub-class of 网站新闻 holding 21 articles older than the others
            site.Scalar("insert into JT_Class (ChannelID, ParentID, Title, SortNum, Tree, Content) values (1, 1, @p0, 0, '', '')", "t21分类");
            object classId = site.Scalar("select ID from JT_Class where Title=@p0", "t21分类");
            site.Scalar("update JT_Class set Tree=@p0 where ID=@p1", "|1|" + classId + "|", classId);
            for (int i = 1; i <= 21; i++)
                site.Scalar("insert into JT_Article (ChannelID, ClassID, Title, IsChecked, Adder, AddTime) values (1, @p0, @p1, 1, 'admin', @p2)",
                    classId, "t21第" + i + "篇", new DateTime(2001, 1, i));
            const string oldest = ">t21第1篇</span>";
            Assert.Contains(oldest, client.Get("articlelist/" + classId + "_2"));
            Assert.DoesNotContain("t21第2篇", client.Html);
            Assert.Contains("t21第21篇", client.Get("articlelist/" + classId + "_1"));
            Assert.DoesNotContain(oldest, client.Html);
            Assert.DoesNotContain("会员注册说明", client.Html);
            Assert.Contains("会员注册说明", client.Get("articlelist/1"));
            Assert.DoesNotContain(oldest, client.Html);
            Assert.Contains(oldest, client.Get("articlelist/2"));

            // the pager's and the class box's links (?ClassID=..&page=..) stand over the path's class and page
            Assert.Contains(oldest, client.Get(Regex.Match(client.Get("articlelist/" + classId + "_1"), "<a href=\"([^\"]*)\" title=\"下一页\"").Groups[1].Value));
            Assert.Contains(oldest, client.Get(Regex.Match(client.Get("articlelist/1"), "<a href=\"([^\"]*)\" title=\"下一页\"").Groups[1].Value));
            Assert.Contains("<a href=\"?ClassID=1\">网站新闻</a>", client.Get("articlelist/" + classId + "_1"));
            Assert.Contains("会员注册说明", client.Get("?ClassID=1"));
            Assert.Contains("<a href=\"?ClassID=2\">常用软件</a>", client.Get("softlist/2_1"));
            Assert.Contains("<a href=\"?ClassID=3\">风景图片</a>", client.Get("picturelist/3_1"));
        }

        // H2 and H4: the sub-class lookup, the avatar and member pickers and the announcement feed.
        [Fact]
        public void HelperPagesAnswer()
        {
            SiteClient client = site.NewClient();
            Assert.Equal("[{ClassID:1, ClassTitle:'网站新闻', ParentID:0}]", client.Get("IxdeLor/Ajax.aspx?type=subclass&ChannelID=1&ParentID=0"));
            Assert.Equal(10, Regex.Matches(client.Get("IxdeLor/UserHead.aspx"), "onclick=\"SelectHead\\('skin/just/head/\\d+\\.gif'\\);\"").Count);
            Assert.StartsWith("document.getElementById('announceData').innerHTML = '<marquee", client.Get("IxdeLor/GetAnnounce.aspx"));
            Assert.Contains(">网站开通</span></a>", client.Html);
            Assert.DoesNotContain("SelectMember('zhangsan')", client.Get("IxdeLor/MiniMemberList.aspx"));
            Assert.Contains("您还未登录", client.Html);
            Assert.Contains("window.location.href='/Member/Member_Login.aspx'", client.Html);
            SiteClient admin = site.Admin();
            Assert.Contains("<a href=\"javascript:SelectMember('zhangsan');\">zhangsan</a>", admin.Get("IxdeLor/MiniMemberList.aspx?selectMode=multi"));

        }
    }
}
