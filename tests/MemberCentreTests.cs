/*
 * Integration tests that drive the site's member centre over HTTP through SiteClient, sharing one
 * SiteFixture through the xunit "site" collection. Most tests start with Register, which returns a
 * client already logged in as a new member. They then post WebForms postbacks, call the Ajax
 * handlers the pages use and take admin steps, and assert on the HTML each reply returns. Where a
 * page reads state the test can't reach through the site, the test writes rows straight into the
 * database with site.Scalar. Each test registers its own member ids, so name checks in one test do
 * not meet members made by another.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static Tests.SiteClient;

namespace Tests
{
    /// <summary>The member centre's jobs, each member registered through Member_Reg.aspx.</summary>
    [Collection("site")]
    public class MemberCentreTests
    {
        /// <summary>
        /// The shared fixture hands out fresh clients (NewClient), an admin client, the home page's
        /// login and direct SQL, all against the same site and database.
        /// </summary>
        readonly SiteFixture site;

        /// <summary>
        /// xunit injects the collection's single SiteFixture, so every test in the "site"
        /// collection works against the same running site.
        /// </summary>
        public MemberCentreTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>A new visitor agrees to the rules and posts the form: Member_Reg logs the new member in.</summary>
        SiteClient Register(string memberId, string password = "pass1234")
        {
            // A new client has its own cookies, so the registered member's login lives only in the
            // client this method returns.
            SiteClient client = site.NewClient();
            client.Get("Member/Member_Reg.aspx");
            // The first postback agrees to the rules; the registration form only appears after it,
            // which the empty txtInfo textarea in the reply confirms.
            client.PostBack(Fields("btnAccessRule", "同意注册条例"));
            Assert.Contains("id=\"txtInfo\">\r\n</textarea>", client.Html);
            client.PostBack(Fields("txtMemberID", memberId, "txtPassword", password, "txtCheckPassword", password,
                "txtMail", memberId + "@example.com", "txtPassQuestion", "我的猫", "txtPassAnswer", "咪咪", "sex", "rdbBoy",
                "txtHeadWidth", "80", "txtHeadHeight", "80", "btnReg", "注册"));
            return client;
        }

        /// <summary>
        /// Ajax handler for the name check; its JSON reply carries "value":false for a taken id and
        /// "value":true for a free one.
        /// </summary>
        const string CheckMemberID = "ajax/Just.CmsKenel.DAL.Member.JcMemberRecord,JalbeDexKenel.ashx?method=CheckMemberID";

        // M1 and M3: the rules, the form, then the member centre's frames, menu and main page.
        [Fact]
        public void RegisteredMemberEntersTheMemberCentre()
        {
            SiteClient client = Register("reg_zhao");
            Assert.Contains("注册成功", client.Html);

            // default.aspx is a frameset; the test checks that it names both the menu and the main
            // page and then loads each directly.
            string frames = client.Get("Member/default.aspx");
            Assert.Contains("Member/Member_Menu.aspx", frames);
            Assert.Contains("Member/Member_Main.aspx", frames);
            string menu = client.Get("Member/Member_Menu.aspx");
            Assert.Contains("<a href=\"Member_Resume.aspx?type=base\" target=\"fraMain\">我的简历</a>", menu);
            string main = client.Get("Member/Member_Main.aspx");
            Assert.Contains("reg_zhao", main);
            // The main page shows the group and a résumé state; the résumé test sees that state
            // change once a base résumé is saved.
            Assert.Contains("普通会员", main);
            Assert.Contains("未注册", main);
        }

        // The login page refuses a wrong code and a wrong password, then logs in and lands on the
        // member centre's frames. The image's text can't be read here: the home page's login box
        // leaves "LoginByCookies" as the session's code.
        [Fact]
        public void MemberLogsInAfterAWrongCodeAndAWrongPassword()
        {
            // The registering client logs out; the logins below use a separate client with its own
            // session.
            Register("login_he").Get("IxdeLor/CommonPage.aspx?type=loginout");
            SiteClient client = site.NewClient();
            client.Get("Member/Member_Login.aspx");
            // "abcd" never matches the session's code, so this post is refused before the password
            // is looked at.
            Assert.Contains("验证码填写不正确！", client.PostBack(Fields("userid", "login_he", "userpass", "pass1234", "verifycode", "abcd")));
            // Visiting the home page is what leaves "LoginByCookies" as the session's code, so the
            // next two posts get past the code check.
            client.Get("index.aspx");
            // Loading the login page again gives the postback a fresh form to post.
            client.Get("Member/Member_Login.aspx");
            Assert.Contains("您的帐号密码有误", client.PostBack(Fields("userid", "login_he", "userpass", "wrong", "verifycode", "LoginByCookies")));
            client.PostBack(Fields("userid", "login_he", "userpass", "pass1234", "verifycode", "LoginByCookies"));
            // After the successful post, the client's final URL ends on the member centre's
            // frameset.
            Assert.EndsWith("/Member/default.aspx", client.Url.AbsolutePath);
            Assert.Contains("Member/Member_Main.aspx", client.Html);
            Assert.Contains("<span id=\"spnMemberID\">login_he</span>", client.Get("Member/Member_Main.aspx"));
        }

        // The security answer and the code are checked before the new password is set, which then logs in.
        [Fact]
        public void ForgottenPasswordIsResetWithTheAnswerAndTheCode()
        {
            Register("find_lu");
            SiteClient client = site.NewClient();
            // The home page visit sets the session's code the same way as in the login test, for
            // the reset step's code field.
            client.Get("index.aspx");
            client.Get("Member/member_FindPassword.aspx");
            // An unknown id is refused at step 1, and the message names the id in brackets.
            Assert.Contains("帐号[find_nobody]不存在！", client.PostBack(Fields("txtMemberID", "find_nobody", "btnStep1", "下一步")));
            Assert.Contains("我的猫", client.PostBack(Fields("txtMemberID", "find_lu", "btnStep1", "下一步")));
            // Step 2's page is kept so that each failed attempt can be posted again from the same
            // form.
            string step2 = client.Html;
            client.PostBack(Fields("txtAnswer", "狗狗", "txtNewPassword", "newpass1", "txtCheckPassword", "newpass1", "txtVerifyCode", "LoginByCookies", "btnFindPassword", "重置密码"));
            // The right code with the wrong answer ("狗狗" against the registered "咪咪") is refused
            // with the answer's message.
            Assert.Equal("您填写的密码答案不正确！", Result(client.Html));
            // Putting step 2's page back into client.Html lets the next PostBack post that form
            // again, since the failed reply replaced it.
            client.Html = step2;
            client.PostBack(Fields("txtAnswer", "咪咪", "txtNewPassword", "newpass1", "txtCheckPassword", "newpass1", "txtVerifyCode", "abcd", "btnFindPassword", "重置密码"));
            Assert.Equal("验证码填写不正确！", Result(client.Html));
            client.Html = step2;
            client.PostBack(Fields("txtAnswer", "咪咪", "txtNewPassword", "newpass1", "txtCheckPassword", "newpass1", "txtVerifyCode", "LoginByCookies", "btnFindPassword", "重置密码"));
            Assert.Equal("您已经成功重置了密码,请使用新密码登录!", Result(client.Html));

            // The old password no longer logs in through the home page, and the new one does.
            Assert.Contains("您的帐号密码有误", site.HomeLogin("find_lu", "pass1234").Html);
            Assert.Contains("find_lu", site.HomeLogin("find_lu", "newpass1").Html);
        }

        // A taken name (the Ajax check and the form) and an empty required field are refused.
        [Fact]
        public void RegistrationRefusesATakenNameAndAnEmptyPassword()
        {
            Register("reg_qian");
            SiteClient client = site.NewClient();
            // The existing id reports as taken, and an id no one has registered reports as free.
            Assert.Contains("\"value\":false", client.Post(CheckMemberID, Fields("sMemberID", "reg_qian")));
            Assert.Contains("\"value\":true", client.Post(CheckMemberID, Fields("sMemberID", "reg_nobody")));

            // A second registration with the same id reaches the form and is refused there.
            Assert.Contains("该用户名已经被注册", Register("reg_qian").Html);

            client.Get("Member/Member_Reg.aspx");
            client.PostBack(Fields("btnAccessRule", "同意注册条例"));
            // The form is posted without the password fields.
            client.PostBack(Fields("txtMemberID", "reg_sun", "txtMail", "sun@example.com", "btnReg", "注册"));
            Assert.DoesNotContain("注册成功", client.Html);
            // The refused id is still reported free, so the failed post left no member behind.
            Assert.Contains("\"value\":true", client.Post(CheckMemberID, Fields("sMemberID", "reg_sun")));
        }

        // The profile is saved and shown again as stored (sex 0 = 男); a wrong old password keeps the password.
        [Fact]
        public void ProfileIsSavedAndTheOldPasswordIsChecked()
        {
            SiteClient client = Register("info_li");
            client.Get("Member/Member_Info.aspx");
            // The same field dictionary is posted twice; only the old password changes between the
            // two posts.
            Dictionary<string, string> form = Fields("txtRealName", "李明", "sex", "rdbBoy", "txtMail", "li@example.org", "txtQQ", "123456",
                "txtHeadWidth", "80", "txtHeadHeight", "80", "txtOldPass", "wrong", "txtPassword", "newpass1", "txtCheckPassword", "newpass1", "btnEdit", "保存资料");
            client.PostBack(form);
            Assert.Contains("旧密码不正确", Result(client.Html));
            // The second post goes from the reply page of the refused first one, with the correct
            // registered password.
            form["txtOldPass"] = "pass1234";
            client.PostBack(form);
            Assert.Contains("修改密码成功", Result(client.Html));

            // Reloading shows the stored values; the regex accepts any attributes between the
            // radio's id and "checked".
            string html = client.Get("Member/Member_Info.aspx");
            Assert.Contains("value=\"li@example.org\"", html);
            Assert.Contains("value=\"李明\"", html);
            Assert.Matches("id=\"rdbBoy\"[^>]*checked", html);
        }

        // The base résumé (its required name first) marks the member as having one; education rows
        // are added, edited and deleted through the list's links; the page's stylesheet is served.
        [Fact]
        public void ResumeBaseAndEducationRows()
        {
            SiteClient client = Register("resume_zhou");
            client.Get("Member/Member_Resume.aspx?type=base");
            // With an empty name, the save yields an empty Result, meaning no success message.
            client.PostBack(Fields("txtCnName", "", "sex", "rdbBoy", "btnModify", "保存基本资料"));
            Assert.Equal("", Result(client.Html));
            // The first successful save reports the résumé as added, and the main page's state
            // flips to registered.
            client.PostBack(Fields("txtCnName", "周一", "sex", "rdbBoy", "jdsBirthday", "", "ddlMarriage", "已婚", "btnModify", "保存基本资料"));
            Assert.Equal("简历基本资料补充成功!", Result(client.Html));
            Assert.Contains("已注册", client.Get("Member/Member_Main.aspx"));
            Assert.Contains("<option selected=\"selected\" value=\"已婚\">", client.Get("Member/Member_Resume.aspx?type=base"));
            // A second save of the same résumé reports a modification rather than an addition, and
            // the reloaded page keeps the chosen marriage option and the intro text.
            client.PostBack(Fields("txtCnName", "周一", "sex", "rdbBoy", "txtAge", "30", "jdsBirthday", "1990-01-02", "ddlMarriage", "已婚", "txtInfo", "自我介绍", "btnModify", "保存基本资料"));
            Assert.Equal("简历基本资料修改成功!", Result(client.Html));
            Assert.Contains("<option selected=\"selected\" value=\"已婚\">", client.Get("Member/Member_Resume.aspx?type=base"));
            Assert.Contains(">\r\n自我介绍</textarea>", client.Html);

            client.Get("Member/Member_Resume.aspx?type=education");
            // Both rows are posted in turn from the page each save returns.
            foreach (string school in new[] { "第一中学", "师范大学" })
                client.PostBack(Fields("txtOrganization", school, "txtPart", "数学系", "txtSpeciality", "数学", "jdsEduBeginTime", "2008-09-01",
                    "jdsEduEndTime", "2012-07-01", "ddlStudyForm", "全日制", "btnSaveEducation", "保存教育经历"));
            // Links in the HTML carry "&amp;", so each captured link is HtmlDecoded before it is
            // requested.
            MatchCollection edits = Regex.Matches(client.Html, @"href=""(Member_Resume\.aspx\?type=education&amp;editid=\d+)""");
            Assert.Equal(2, edits.Count);

            // The first edit link in document order opens the first school's row.
            client.Get("Member/" + HttpUtility.HtmlDecode(edits[0].Groups[1].Value));
            Assert.Contains("value=\"第一中学\"", client.Html);
            client.PostBack(Fields("txtOrganization", "第二中学", "txtPart", "数学系", "txtSpeciality", "数学", "jdsEduBeginTime", "2008-09-01",
                "jdsEduEndTime", "2012-07-01", "ddlStudyForm", "全日制", "btnSaveEducation", "保存教育经历"));
            Assert.Equal("修改个人教育经历成功!", Result(client.Html));

            // The first link whose text is the delete word is followed, and the page it returns is
            // the list after deletion.
            string delete = Regex.Match(client.Html, @"href=""(Member_Resume\.aspx\?type=education&amp;delid=\d+)"">删除</a>").Groups[1].Value;
            string list = client.Get("Member/" + HttpUtility.HtmlDecode(delete));
            Assert.StartsWith("成功删除编号为", Result(client.Html));
            // Exactly one edit link remains, and the renamed row is among what is left.
            Assert.Single(Regex.Matches(list, "editid="));
            Assert.Contains("第二中学", list);
            // The stylesheet's href is taken from the list page and requested as written, and the
            // reply must be 200 OK.
            Match css = Regex.Match(list, @"href=""([^""]*defaultcss\.css)""");
            Assert.True(css.Success);
            client.Get(css.Groups[1].Value);
            Assert.Equal(System.Net.HttpStatusCode.OK, client.Status);
        }

        // A member with a résumé applies (the Ajax method the job pages call) and sees the
        // applications; one is deleted, a second delete of it is refused.
        [Fact]
        public void JobApplicationsAreListedAndDeleted()
        {
            SiteClient client = Register("job_yang");
            client.Get("Member/Member_Resume.aspx?type=base");
            // A base résumé is saved first, since the test comment ties applying to having one.
            client.PostBack(Fields("txtCnName", "杨一", "sex", "rdbBoy", "btnModify", "保存基本资料"));
            foreach (string job in new[] { "1", "2" })
                Assert.Contains("\"value\":1", client.Post("ajax/Just.CmsKenel.DAL.Member.JcMemberJobRecord,JalbeDexKenel.ashx?method=AddNewMemberJob", Fields("iJobID", job)));

            string list = client.Get("Member/Member_Job.aspx");
            Assert.Contains("程序员", list);
            Assert.Contains("市场专员", list);
            // The first delete link's ID is taken from the list; the message echoes it in
            // brackets.
            string id = Regex.Match(list, @"type=del&amp;ID=(\d+)").Groups[1].Value;
            client.Get("Member/Member_Job.aspx?type=del&ID=" + id);
            Assert.Equal("删除ID号为[" + id + "]的应聘应录成功", Result(client.Html));
            // One delete link is left after the first removal.
            Assert.Single(Regex.Matches(client.Html, "href=\"Member_Job.aspx\\?type=del"));
            // Deleting the same ID again is refused with a message starting "失败!".
            client.Get("Member/Member_Job.aspx?type=del&ID=" + id);
            Assert.StartsWith("失败!", Result(client.Html));
        }

        // The papers of the member's group link to the exam page; a taken exam (its JT_ExamResult
        // row, which the exam page writes on the start) leaves the list for the results; a visitor is
        // sent to the login.
        [Fact]
        public void ExamsAreListedUntilTakenThenShownAsResults()
        {
            // A client that never logged in gets a page pointing to the login.
            Assert.Contains("Member_Login.aspx", site.NewClient().Get("Member/Member_Exam.aspx"));
            SiteClient client = Register("exam_xu");
            string list = client.Get("Member/Member_Exam.aspx");
            Assert.Contains("<td>1</td><td>入职考试</td>", list);
            Assert.Contains("href=\"../Exam.aspx?PaperID=1\"", list);
            // Before any result row exists, the results view does not show the paper.
            Assert.DoesNotContain("入职考试", client.Get("Member/Member_Exam.aspx?type=examine"));

            // The row the exam page would write is inserted directly, with positional @p0..@p3
            // parameters and isChecked 0, which the results view shows as not yet marked.
            site.Scalar("insert into JT_ExamResult (PaperID, MemberID, AddTime, isChecked) values (@p0, @p1, @p2, @p3)", 1, "exam_xu", DateTime.Now, 0);
            Assert.DoesNotContain("入职考试", client.Get("Member/Member_Exam.aspx"));
            string results = client.Get("Member/Member_Exam.aspx?type=examine");
            Assert.Contains("入职考试", results);
            Assert.Contains("未阅卷", results);
        }

        // M3 and M8: a message reaches the receiver (unread on the main page, read when opened), a
        // second one inside PostTimeSpan and one to nobody are refused, only the receiver may delete.
        [Fact]
        public void PrivateMessagesAreSentReadAndDeleted()
        {
            SiteClient receiver = Register("pm_wu");
            SiteClient sender = Register("pm_zheng");
            // The compose page is opened with the receiver in the query string; the form posts the
            // receiver field as well.
            sender.Get("Member/Member_PM.aspx?type=add&Receiver=pm_wu");
            sender.PostBack(Fields("txtReceiver", "pm_wu", "txtTitle", "你好", "txtContent", "第一条消息", "btnAdd", "发送"));
            Assert.Equal("成功给[pm_wu]发送了短消息。", Result(sender.Html));
            Assert.Contains("你好", sender.Html);
            // Sending a second message right after the first falls inside PostTimeSpan and is
            // refused.
            sender.Get("Member/Member_PM.aspx?type=add");
            sender.PostBack(Fields("txtReceiver", "pm_wu", "txtTitle", "再见", "txtContent", "第二条", "btnAdd", "发送"));
            Assert.StartsWith("您需要休息", Result(sender.Html));

            // The receiver's main page counts exactly one unread message.
            Assert.Contains("您有 <span id=\"spnNewPM\">1</span> 条未读短消息", receiver.Get("Member/Member_Main.aspx"));
            string box = receiver.Get("Member/Member_PM.aspx?type=receiveBox");
            string info = Regex.Match(box, @"href=""(Member_PM\.aspx\?type=info&amp;PMID=(\d+))""").Groups[1].Value;
            // The id is the trailing digits of the info link, e.g. "...type=info&amp;PMID=17"
            // gives "17".
            string pmId = Regex.Match(info, @"\d+$").Value;
            // Opening the message marks it read, so the unread counter span disappears from the
            // main page.
            Assert.Contains("第一条消息", receiver.Get("Member/" + HttpUtility.HtmlDecode(info)));
            Assert.DoesNotContain("spnNewPM", receiver.Get("Member/Member_Main.aspx"));

            // The sender's delete request through receiveBox leaves the message in the sender's
            // sendBox.
            sender.Get("Member/Member_PM.aspx?type=receiveBox&cmd=del&PMID=" + pmId);
            Assert.Contains("你好", sender.Get("Member/Member_PM.aspx?type=sendBox"));
            receiver.Get("Member/Member_PM.aspx?type=receiveBox&cmd=del&PMID=" + pmId);
            Assert.DoesNotContain("你好", receiver.Html);
            // After the receiver's delete, opening the message by id reports that it does not
            // exist.
            receiver.Get("Member/Member_PM.aspx?type=info&PMID=" + pmId);
            Assert.Contains("不存在", Result(receiver.Html));
        }

        // A visitor is sent to the login; a member's articles are added unchecked in the article channel's class,
        // the admin finds them unchecked in that channel and checks one, which a visitor reads; the other is edited
        // and deleted, the list staying shown; another's is refused.
        [Fact]
        public void MemberSubmitsEditsAndDeletesArticles()
        {
            // A visitor gets a script redirect to the login page rather than the article list.
            Assert.Contains("window.location.href='/Member/Member_Login.aspx'", site.NewClient().Get("Member/Member_Article.aspx"));
            SiteClient client = Register("art_feng");
            Assert.Contains("<option value=\"1\">网站新闻</option>", client.Get("Member/Member_Article.aspx?type=add"));
            string[] ids = new string[2];
            for (int i = 0; i < 2; i++)
            {
                client.Get("Member/Member_Article.aspx?type=add");
                // "一二"[i] picks one character, so i=0 gives the title "会员投稿一" with content
                // "<p>正文0</p>" and i=1 gives "会员投稿二" with "<p>正文1</p>".
                client.PostBack(Fields("ddlArticleClass", "1", "txtShortTitle", "投稿", "txtTitle", "会员投稿" + "一二"[i], "txtContent", "<p>正文" + i + "</p>",
                    "ddlPageSplitType", "0", "txtPageSize", "0", "btnSaveArticle", "保存文章"));
                Assert.Equal("发表投稿[投稿]成功", Result(client.Html));
                // Each new article's id is read from the edit link in the page the save returns.
                ids[i] = Regex.Match(client.Html, @"type=edit&amp;ArticleID=(\d+)").Groups[1].Value;
            }
            string id = ids[0];
            SiteClient admin = site.Admin();
            // The admin lists channel 1's unchecked articles, where both submissions appear, and
            // the page wires a CheckArticle call for the second one's id.
            admin.Get("Admin/Admin_Article.aspx?ChannelID=1&isChecked=0");
            Assert.Contains("会员投稿一", admin.Html);
            Assert.Contains("Admin_Article.CheckArticle(" + ids[1] + ",1,", admin.Html);
            // The admin's Ajax call sets the second article's status to 1, after which the public
            // index and view show it and the unchecked first one stays hidden.
            admin.Post("ajax/RalviRio.Admin.Admin_Article,RalviRio.ashx?method=CheckArticle&ChannelID=1&isChecked=0", Fields("iID", ids[1], "iStatus", "1"));
            string index = site.NewClient().Get("Article/Index.aspx");
            Assert.Contains("会员投稿二", index);
            Assert.DoesNotContain("会员投稿一", index);
            Assert.Contains("正文1", site.NewClient().Get("Article/View.aspx?ArticleID=" + ids[1]));

            client.Get("Member/Member_Article.aspx?type=edit&ArticleID=" + id);
            Assert.Contains("value=\"会员投稿一\"", client.Html);
            client.PostBack(Fields("ddlArticleClass", "1", "txtShortTitle", "投稿", "txtTitle", "会员投稿（改）", "txtContent", "<p>改</p>", "ddlPageSplitType", "0", "txtPageSize", "0", "btnSaveArticle", "保存文章"));
            Assert.Equal("修改文章[投稿]成功", Result(client.Html));
            // The edited article is still in the member's unchecked list.
            Assert.Contains("会员投稿（改）", client.Get("Member/Member_Article.aspx?isChecked=0"));

            // ArticleID 1 is not this member's, so both edit and delete of it are refused.
            client.Get("Member/Member_Article.aspx?type=edit&ArticleID=1");
            Assert.Equal("该文章您没有权限进行修改。", Result(client.Html));
            client.Get("Member/Member_Article.aspx?type=del&ArticleID=1");
            Assert.Equal("删除失败！该文章您没有权限进行删除。", Result(client.Html));
            client.Get("Member/Member_Article.aspx?type=del&ArticleID=" + id);
            Assert.Equal("删除文章稿件ID为[" + id + "]成功。", Result(client.Html));
            // After deleting its own article, the member is shown the list again with the other
            // article still there.
            Assert.Contains("会员投稿二", client.Html);
            Assert.DoesNotContain("会员投稿（改）", client.Html);
        }

        // The paid download's buy link (its ProductParam encrypted with the EncryptKey setting) puts
        // the soft into the cart once; paying without money is refused; a removed product goes, the rest
        // of the cart is shown; after a top-up it is paid in the same session, the money taken, and the
        // download allowed.
        [Fact]
        public void CartTakesAProductOnceAndIsPaidOnlyWithEnoughMoney()
        {
            SiteClient client = Register("pay_chen");
            // The buy link on the paid download's page is HTML-decoded and requested as the
            // member.
            string buy = HttpUtility.HtmlDecode(Regex.Match(client.Get("IxdeLor/DownPage.aspx?DownID=2"), @"href=""([^""]*type=addCartProduct[^""]*)""").Groups[1].Value);
            client.Get(buy);
            Assert.Equal("成功将商品添加至购物车中。", Result(client.Html));
            // Requesting the same link again is refused because the product is already in the
            // cart.
            client.Get(buy);
            Assert.Equal("购物车中已存在相同产品。", Result(client.Html));
            string id = Regex.Match(client.Html, @"name=""txtProductID"" value=""(\d+)""").Groups[1].Value;

            client.Get("Member/Member_PayCenter.aspx");
            // The new member has no J money, so paying is refused and no paid entry appears in the
            // pay log.
            client.PostBack(Fields("txtProductID", id, "txtProductNum", "1", "btnPay", "付款"));
            Assert.Equal("您没有足够的J币来完成本次交易。", Result(client.Html));
            Assert.DoesNotContain("已付款", client.Get("Member/Member_PayCenter.aspx?type=PayLog"));
            // A PayLog row with Status -1 is inserted for this member; the cart page after the
            // removal still shows it, while the removed product's row is gone.
            site.Scalar("insert into JT_PayLog (MemberID, ProductName, ProductNum, Status) values (@p0, @p1, @p2, @p3)", "pay_chen", "免费附件", 1, -1);
            client.Get("Member/Member_PayCenter.aspx?type=delCartProduct&CartProductID=" + id);
            Assert.Equal("从购物车中移除编号为[" + id + "]的商品成功", Result(client.Html));
            Assert.Contains("免费附件", client.Html);
            Assert.DoesNotContain("name=\"txtProductID\" value=\"" + id + "\"", client.Html);
            // The product is put back in the cart so it can be paid after the top-up.
            client.Get(buy);

            SiteClient admin = site.Admin();
            admin.Get("Admin/Admin_PayCenter.aspx?type=prepaid");
            // The admin tops up 100 J money for the member through the prepaid form.
            admin.PostBack(Fields("txtMemberID", "pay_chen", "txtPrepaidMoney", "100", "btnPrepaid", "充值"));
            client.Get("Member/Member_PayCenter.aspx");
            // The cart row's id is read again from the current page, since the product was removed
            // and added again.
            client.PostBack(Fields("txtProductID", Regex.Match(client.Html, @"name=""txtProductID"" value=""(\d+)""").Groups[1].Value, "txtProductNum", "1", "btnPay", "付款"));
            Assert.StartsWith("祝贺您，成功完成了本次交易", Result(client.Html));
            Assert.Contains("已付款", client.Get("Member/Member_PayCenter.aspx?type=PayLog"));
            // The balance goes from 100 to 95, so one unit of this product cost 5.
            Assert.Equal(95.0, Convert.ToDouble(site.Scalar("select JMoney from JT_Member where MemberID=@p0", "pay_chen")));
            client.Get("IxdeLor/DownPage.aspx?DownID=2");
            // Once paid, the download page takes the client through to the file itself.
            Assert.EndsWith("/Upfile/file/viewer.zip", client.Url.AbsolutePath);
        }
    }
}
