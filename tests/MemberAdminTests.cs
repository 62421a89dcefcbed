/*
 * Drives the running site's admin pages over HTTP as different users, checking both the page text
 * and the rows behind it. Each test logs in through the shared SiteFixture, loads a page, posts
 * its form back with named fields, and reads rows back through Scalar's parameterised SQL. Ajax
 * calls are posted once from an anonymous client, to show that they change nothing, and then from
 * the admin. Row ids, job classes and seeded members come from the site's shipped data. Each
 * test's own rows carry a prefix such as t16 or t17 so that searches can pick them out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static Tests.SiteClient;

namespace Tests
{
    // The administrator's jobs on members, groups, jobs, exams and payments, through the started
    // site's pages (the admin, and the tests' own jobs, applications, exam answers and orders).
    [Collection("site")]
    public class MemberAdminTests
    {
        readonly SiteFixture site;

        public MemberAdminTests(SiteFixture site)
        {
            this.site = site;
        }

        object Scalar(string sql, params object[] values)
        {
            return site.Scalar(sql, values);
        }

        [Fact]
        public void AdminAddsEditsFindsLocksAndDeletesAMember()
        {
            SiteClient admin = site.Admin();
            // The same form is posted twice, so the second add meets the check for an already
            // registered name.
            Dictionary<string, string> form = Fields("ddlMemberGroup", "38", "txtMemberID", "t16member", "txtPassword", "pw16",
                "txtMail", "t16@example.com", "txtPassAnswer", "蓝色", "txtRealName", "赵六", "sex", "rdbGirl", "txtCent", "3", "txtMoney", "9", "btnMemberInfo", "保存");
            // The add page is loaded again so that the second post starts from a fresh add form
            // rather than from the result page.
            admin.Get("Admin/Admin_Member.aspx?type=add");
            admin.PostBack(form);
            Assert.Contains("成功添加<span>t16member</span>用户", admin.Html);
            admin.Get("Admin/Admin_Member.aspx?type=add");
            admin.PostBack(form);
            Assert.Contains("<span>t16member</span> ,已经被注册了", admin.Html);
            int id = Convert.ToInt32(Scalar("select ID from JT_Member where MemberID=@p0", "t16member"));

            // the edit form shows the stored sex; a new member password replaces the old one, the answer posted back as shown stays
            admin.Get("Admin/Admin_Member.aspx?type=edit&ID=" + id);
            // The regex allows other attributes between the radio button's value and its checked
            // mark.
            Assert.Matches("value=\"rdbGirl\"[^>]*checked", admin.Html);
            // The answer is read out of the edit form and posted back as shown. The hash check
            // below then proves that the original answer survived.
            string answer = HttpUtility.HtmlDecode(Regex.Match(admin.Html, "value=\"([^\"]*)\" name=\"txtPassAnswer\"").Groups[1].Value);
            admin.PostBack(Fields("ddlMemberGroup", "1", "txtMail", "t16@example.com", "txtPassAnswer", answer, "txtRealName", "赵小六", "sex", "rdbGirl",
                "txtCent", "3", "txtMoney", "9", "txtEditPass", "pw16b", "btnMemberInfo", "保存"));
            Assert.Contains("成功修改<span>t16member</span>用户", admin.Html);
            // Passwords and answers are stored as MD5 hashes, so the comparisons use
            // JcStringEncode.MD5 of the plain text.
            Assert.Equal(Just.Security.JcStringEncode.MD5("pw16b"), Scalar("select MemberPass from JT_Member where ID=@p0", id));
            Assert.Equal(Just.Security.JcStringEncode.MD5("蓝色"), Scalar("select Answer from JT_Member where ID=@p0", id));
            Assert.Equal(1, Convert.ToInt32(Scalar("select MemberGroup from JT_Member where ID=@p0", id)));

            // The partial id "t16" finds the edited member, while the group filter keeps the
            // seeded members out.
            admin.Get("Admin/Admin_Member.aspx?GroupID=1&MemberID=t16");
            Assert.Contains("赵小六", admin.Html);
            Assert.DoesNotContain("zhangsan", admin.Html);

            string lockMember = "ajax/Just.CmsKenel.DAL.Member.JcMemberRecord,JalbeDexKenel.ashx?method=LockMember";
            // An anonymous client's lock call leaves IsLocked at 0; only the admin's call locks
            // the member.
            site.NewClient().Post(lockMember, Fields("iID", id.ToString(), "iFlag", "1"));
            Assert.Equal(0, Convert.ToInt32(Scalar("select IsLocked from JT_Member where ID=@p0", id)));
            admin.Post(lockMember, Fields("iID", id.ToString(), "iFlag", "1"));
            // The locked-members filter now finds the member, which confirms that the admin's call
            // took effect.
            admin.Get("Admin/Admin_Member.aspx?IsLocked=true&MemberID=t16member");
            Assert.Contains("赵小六", admin.Html);

            admin.Get("Admin/Admin_Member.aspx?cmd=del&id=" + id);
            Assert.Contains("成功删除编号为<span>[" + id + "]</span>的用户", admin.Html);
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from JT_Member where ID=@p0", id)));
        }

        [Fact]
        public void AGroupsMembersUseThePagesOfItsPowersAndLoseThemWhenAPowerIsTakenAway()
        {
            SiteClient admin = site.Admin();
            admin.Get("Admin/Admin_MemberGroup.aspx?type=add");
            // An empty group name is refused, and the page shows the prompt to enter one.
            admin.PostBack(Fields("txtGroupName", "", "txtDescription", "x", "txtPowerLevel", "5", "btnSaveInfo", "保存"));
            Assert.Contains("请输入部门名称", admin.Html);
            // the job classes' powers (channel 0): classes 40 and 41, not a third one
            Scalar("insert into JT_Class (ChannelID, Title) values (0, @p0)", "t17后勤部");
            // AdminPower and MemberPower are comma lists of power names. Level 1 on
            // rdoChannelAdminPower_0 goes with the ticked class list in
            // ClassAdminAddPower_0_NodeValue.
            Dictionary<string, string> group = Fields("txtGroupName", "t17客服部", "txtDescription", "客服", "txtPowerLevel", "5",
                "ckbIsAdminGroup", "on", "AdminPower", "会员查询,部门查询,职位查询,职位添加,职位修改,应聘记录查询", "MemberPower", "会员查询",
                "rdoChannelAdminPower_0", "1", "ClassAdminAddPower_0_NodeValue", "40,41", "btnSaveInfo", "保存");
            admin.PostBack(group);
            Assert.Contains("添加部门<span>t17客服部</span>成功!", admin.Html);
            // The new group's id is taken from the list's "id | name" line.
            string groupId = Regex.Match(admin.Html, @"(\d+) \| t17客服部").Groups[1].Value;
            admin.Get("Admin/Admin_Member.aspx?type=add");
            admin.PostBack(Fields("ddlMemberGroup", groupId, "txtMemberID", "t17kefu", "txtPassword", "kf17", "txtCent", "0", "txtMoney", "0",
                "sex", "rdbBoy", "btnMemberInfo", "保存"));

            SiteClient member = site.Admin("t17kefu", "kf17");
            member.Get("Admin/Admin_Member.aspx");
            Assert.Contains("t17kefu", member.Html);
            member.Get("Admin/Admin_Job.aspx?type=add");
            // The job form offers a class that was granted, but not the unticked class inserted
            // above.
            Assert.Contains("<option value=\"41\">市场部</option>", member.Html);
            Assert.DoesNotContain("t17后勤部", member.Html);
            member.PostBack(Fields("treeJobClass", "41", "txtJobName", "t17客服专员", "btnSave", "保存"));
            Assert.Contains("添加职位<span>[t17客服专员]</span>成功", member.Html);
            object job = Scalar("select ID from JT_Job where JobName=@p0", "t17客服专员");
            member.Get("Admin/Admin_Job.aspx?type=edit&jobid=" + job);
            member.PostBack(Fields("treeJobClass", "40", "txtJobName", "t17客服主管", "btnSave", "保存"));
            Assert.Contains("修改职位<span>[t17客服主管]</span>成功", member.Html);
            Assert.Contains("t17客服主管 | 技术部", member.Get("Admin/Admin_Job.aspx"));
            Assert.Contains("zhangsan | 程序员", member.Get("Admin/Admin_MemberJob.aspx"));
            // A missing power gives a message naming that power, not an error page.
            Assert.Contains("本操作需要[职位删除]权限才能完成", member.Get("Admin/Admin_Job.aspx?type=del&JobID=" + job));
            Assert.Contains("本操作需要[应聘记录管理]权限才能完成", member.Get("Admin/Admin_MemberJob.aspx?type=del&MemberJobID=1"));

            admin.Get("Admin/Admin_MemberGroup.aspx?type=edit&groupid=" + groupId);
            // The edit form shows the saved powers and classes ticked.
            Assert.Matches("checked=\"checked\" name=\"AdminPower\" type=\"checkbox\"\\s*value=\"会员查询\"", admin.Html);
            Assert.Contains("id=\"ClassAdminAddPower_0_41\" value=\"41\" checked=\"checked\"", admin.Html);
            // Reposts with only 部门查询 and without the MemberPower field. Each stored list is then
            // the login power plus whatever was posted, so the missing field saves just "会员登录,".
            group["AdminPower"] = "部门查询";
            group.Remove("MemberPower");
            admin.PostBack(group);
            Assert.Contains("修改<span>[t17客服部]</span>部门成功!", admin.Html);
            Assert.Equal("管理登录,部门查询", Scalar("select AdminPower from JT_MemberGroup where ID=@p0", int.Parse(groupId)));
            Assert.Equal("会员登录,", Scalar("select MemberPower from JT_MemberGroup where ID=@p0", int.Parse(groupId)));

            // The member's existing session loses the removed powers at once, without logging in
            // again.
            member.Get("Admin/Admin_Member.aspx");
            Assert.Contains("本操作需要[会员查询]权限才能完成", member.Html);
            Assert.DoesNotContain("t17kefu", member.Html);
            Assert.Contains("本操作需要[职位查询]权限才能完成", member.Get("Admin/Admin_Job.aspx"));
            // a member of a group without job powers is refused too (not shown a blank page)
            Assert.Contains("您必须以管理员状态登录", site.HomeLogin("zhangsan", "member888").Get("Admin/Admin_Job.aspx"));
            // 部门查询, which the group kept, still opens the group list.
            member.Get("Admin/Admin_MemberGroup.aspx");
            Assert.Contains("t17客服部", member.Html);
            // nor does anything run past the failed check (here a delete)
            object id = Scalar("select ID from JT_Member where MemberID=@p0", "t17kefu");
            member.Get("Admin/Admin_Member.aspx?cmd=del&id=" + id);
            Assert.Contains("本操作需要[会员管理]权限才能完成", member.Html);
            Assert.Equal(1, Convert.ToInt32(Scalar("select count(*) from JT_Member where ID=@p0", id)));

            // at 频道管理员 (level 3, no class ticked) a group's member works on every job class
            admin.Get("Admin/Admin_MemberGroup.aspx?type=add");
            // Level 3 is posted with no ClassAdminAddPower field at all.
            admin.PostBack(Fields("txtGroupName", "t26招聘部", "txtDescription", "招聘", "txtPowerLevel", "5", "ckbIsAdminGroup", "on",
                "AdminPower", "职位查询,职位添加,应聘记录查询", "rdoChannelAdminPower_0", "3", "btnSaveInfo", "保存"));
            string hrGroup = Regex.Match(admin.Html, @"(\d+) \| t26招聘部").Groups[1].Value;
            admin.Get("Admin/Admin_Member.aspx?type=add");
            admin.PostBack(Fields("ddlMemberGroup", hrGroup, "txtMemberID", "t26hr", "txtPassword", "hr26", "txtCent", "0", "txtMoney", "0",
                "sex", "rdbBoy", "btnMemberInfo", "保存"));
            SiteClient recruiter = site.Admin("t26hr", "hr26");
            Assert.Contains("市场专员 | 市场部", recruiter.Get("Admin/Admin_Job.aspx"));
            Assert.Contains("t17客服主管 | 技术部", recruiter.Html);
            Assert.Contains("t17后勤部", recruiter.Get("Admin/Admin_Job.aspx?type=add"));
            Assert.Contains("zhangsan | 程序员", recruiter.Get("Admin/Admin_MemberJob.aspx"));
        }

        // A group is locked through the list's Ajax call (a visitor's call changes nothing) and deleted
        // through the list's link, which carries the session's key (a link without it deletes nothing).
        [Fact]
        public void GroupIsLockedAndDeletedFromTheList()
        {
            SiteClient admin = site.Admin();
            admin.Get("Admin/Admin_MemberGroup.aspx?type=add");
            admin.PostBack(Fields("txtGroupName", "t27临时部", "txtDescription", "临时", "txtPowerLevel", "1", "btnSaveInfo", "保存"));
            string id = Regex.Match(admin.Html, @"(\d+) \| t27临时部").Groups[1].Value;
            string lockGroup = "ajax/Just.CmsKenel.DAL.Member.JcMemberGroupRecord,JalbeDexKenel.ashx?method=LockMemberGroup";
            // The anonymous call leaves IsLocked at 0, and the admin's call then sets it to 1.
            site.NewClient().Post(lockGroup, Fields("iID", id, "iFlag", "1"));
            Assert.Equal(0, Convert.ToInt32(Scalar("select IsLocked from JT_MemberGroup where ID=@p0", int.Parse(id))));
            admin.Post(lockGroup, Fields("iID", id, "iFlag", "1"));
            Assert.Equal(1, Convert.ToInt32(Scalar("select IsLocked from JT_MemberGroup where ID=@p0", int.Parse(id))));

            // A bare delete link without the session's key leaves the row in place.
            admin.Get("Admin/Admin_MemberGroup.aspx?type=del&groupid=" + id);
            Assert.Equal(1, Convert.ToInt32(Scalar("select count(*) from JT_MemberGroup where ID=@p0", int.Parse(id))));
            admin.Get("Admin/Admin_MemberGroup.aspx");
            // The real delete link is taken from the list and HTML-decoded from &amp;, so its
            // extra key parameter goes with the request.
            admin.Get("Admin/" + HttpUtility.HtmlDecode(Regex.Match(admin.Html, "href=\"(Admin_MemberGroup.aspx\\?type=del&amp;groupid=" + id + "&[^\"]*)\"").Groups[1].Value));
            Assert.Contains("成功删除编号为<span>[" + id + "]</span>的部门", admin.Html);
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from JT_MemberGroup where ID=@p0", int.Parse(id))));
        }

        [Fact]
        public void AdminPublishesEditsFindsAndDeletesJobsOfTheJobClasses()
        {
            SiteClient admin = site.Admin();
            admin.Get("Admin/Admin_Job.aspx?type=add");
            Assert.Contains("<option value=\"40\">技术部</option>", admin.Html);
            // Class 0 counts as no class chosen and triggers the alert.
            admin.PostBack(Fields("treeJobClass", "0", "txtJobName", "t18无类别", "btnSave", "保存"));
            Assert.Contains("alert('您必须选择一个栏目')", admin.Html);
            admin.Get("Admin/Admin_Job.aspx?type=add");
            admin.PostBack(Fields("treeJobClass", "41", "txtJobName", "t18销售经理", "txtWorkPlace", "广州", "txtEmolument", "8000",
                "txtJobRequire", "善于沟通", "jdsBeginTime", "2010-04-01", "jdsEndTime", "2010-10-01", "btnSave", "保存"));
            Assert.Contains("添加职位<span>[t18销售经理]</span>成功", admin.Html);
            int id = Convert.ToInt32(Scalar("select ID from JT_Job where JobName=@p0", "t18销售经理"));

            admin.Get("Admin/Admin_Job.aspx?type=edit&jobid=" + id);
            // nothing but the line break stands before the text (a browser posts back what follows it)
            Assert.Contains("id=\"txtJobRequire\">\r\n善于沟通</textarea>", admin.Html);
            // The stored class is preselected in the edit form.
            Assert.Contains("<option value=\"41\" selected=\"selected\">市场部</option>", admin.Html);
            admin.PostBack(Fields("treeJobClass", "40", "txtJobName", "t18销售总监", "txtWorkPlace", "深圳", "btnSave", "保存"));
            Assert.Contains("修改职位<span>[t18销售总监]</span>成功", admin.Html);

            // The keyword is URL-encoded with SiteFixture.Encoding. Class 40 plus the keyword
            // finds only the edited job.
            admin.Get("Admin/Admin_Job.aspx?classid=40&keyword=" + HttpUtility.UrlEncode("销售", SiteFixture.Encoding));
            Assert.Contains("t18销售总监 | 技术部 | 深圳", admin.Html);
            Assert.DoesNotContain("程序员", admin.Html);

            // Batch actions post the ticked ids as IDList, with the action's name in ddlBatchType.
            admin.PostBack(Fields("IDList", id.ToString(), "ddlBatchType", "批量删除", "btnBatchManage", "执行"));
            Assert.Contains("成功删除ID为<span>[" + id + "]</span>的职位", admin.Html);
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from JT_Job where ID=@p0", id)));
        }

        [Fact]
        public void AdminApprovesRejectsAndMailsApplicants()
        {
            SiteClient admin = site.Admin();
            // These are the application list's filter fields. Each batch post copies them, so the
            // filters go back with every action.
            Dictionary<string, string> search = Fields("ddlMemberGroup", "-1", "ddlSex", "", "checked", "rdoAll");
            admin.Get("Admin/Admin_MemberJob.aspx?MemberID=lisi");
            Assert.Contains("lisi | 市场专员", admin.Html);
            Assert.DoesNotContain("zhangsan |", admin.Html);

            site.NewClient().Post("ajax/Just.CmsKenel.DAL.Member.JcMemberJobRecord,JalbeDexKenel.ashx?method=CheckMemberJob", Fields("iID", "1", "iFlag", "1"));
            Assert.Equal(0, Convert.ToInt32(Scalar("select IsChecked from JT_MemberJob where ID=@p0", 1)));
            admin.Get("Admin/Admin_MemberJob.aspx");
            admin.PostBack(new Dictionary<string, string>(search) { { "IDList", "1" }, { "ddlBatchType", "通过审核" }, { "btnBatchManage", "执行" } });
            Assert.Equal(1, Convert.ToInt32(Scalar("select IsChecked from JT_MemberJob where ID=@p0", 1)));
            // Rejecting an applicant deletes the application row and leaves the applicant a
            // message from admin.
            admin.PostBack(new Dictionary<string, string>(search) { { "IDList", "3" }, { "ddlBatchType", "不录用该员工" }, { "btnBatchManage", "执行" } });
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from JT_MemberJob where ID=@p0", 3)));
            Assert.Equal("您本次的应聘未能成功，请继续努力", Scalar("select Title from JT_PM where Receiver=@p0 and Sender=@p1", "lisi", "admin"));

            // The mail action fills the receivers box with the chosen applicants' addresses,
            // joined by commas.
            admin.PostBack(new Dictionary<string, string>(search) { { "IDList", "1,2" }, { "ddlBatchType", "发送邮件" }, { "btnBatchManage", "执行" } });
            Assert.Contains("value=\"zhangsan@localhost,lisi@localhost\" name=\"txtMailReceivers\"", admin.Html);
            // The empty title is refused while no mail server is listening yet.
            admin.PostBack(new Dictionary<string, string>(search) { { "txtMailReceivers", "zhangsan@localhost,lisi@localhost" }, { "txtMailTitle", "" }, { "btnSendMail", "发送邮件" } });
            Assert.Contains("请输入邮件标题", admin.Html);

            // an SMTP server from Debian's python3-aiosmtpd at the address the site's SMTP setting names
            using (Process smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l " + site.SmtpHost + ":25")
                { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // Retries the connection every 100 ms until the server accepts, and rethrows
                    // the failure once more than 100 tries have failed, about ten seconds.
                    for (int i = 0; ; i++)
                    {
                        try { using (new TcpClient(site.SmtpHost, 25)) break; }
                        catch (SocketException) { if (i > 100) throw; System.Threading.Thread.Sleep(100); }
                    }
                    admin.PostBack(new Dictionary<string, string>(search) { { "txtMailReceivers", "zhangsan@localhost,lisi@localhost" },
                        { "txtMailTitle", "Interview" }, { "txtMailContent", "Monday 9am" }, { "btnSendMail", "发送邮件" } });
                    Assert.Contains("成功给用户<span>[zhangsan@localhost,lisi@localhost]</span>发送了邮件。", admin.Html);
                    StringBuilder mail = new StringBuilder();
                    // Reads the server's output on a worker thread up to the line that ends the
                    // message, and fails the test if nothing arrives within 30 seconds.
                    Assert.True(System.Threading.Tasks.Task.Run(() =>
                    {
                        for (string line; (line = smtp.StandardOutput.ReadLine()) != null && !line.Contains("END MESSAGE");) mail.AppendLine(line);
                    }).Wait(30000), "no mail arrived");
                    Assert.Contains("From: admin@localhost", mail.ToString());
                    Assert.Contains("To: zhangsan@localhost, lisi@localhost", mail.ToString());
                    Assert.Contains("Subject: Interview", mail.ToString());
                }
                finally
                {
                    // The server is killed even when an assertion fails, so nothing stays
                    // listening on the port.
                    smtp.Kill();
                }
            }
        }

        [Fact]
        public void AdminAddsQuestionsWithAPictureAndPicksThemInTheQuestionList()
        {
            SiteClient admin = site.Admin();
            admin.Get("Admin/Admin_ExamQuestion.aspx?type=add");
            // Both checks fail in one post: the title is empty and "x" is not a number.
            admin.PostBack(Fields("ddlQuestionClass", "0", "txtTitle", "", "txtDefineCent", "x", "btnSaveQuestion", "保存"));
            Assert.Contains("请输入题目", admin.Html);
            Assert.Contains("请输入分数", admin.Html);
            admin.PostBack(Fields("ddlQuestionClass", "0", "txtTitle", "t19 1+1=?", "txtDefineCent", "10", "txtA", "1", "txtB", "2",
                "txtAnswer", "B", "btnSaveQuestion", "保存"));
            Assert.Contains("添加题目成功", admin.Html);

            // a picture question: the upload field appears for its class, the picture goes to Upfile/Img/
            admin.Get("Admin/Admin_ExamQuestion.aspx?type=add");
            // Posting with __EVENTTARGET imitates the drop-down's automatic postback, which
            // redraws the form with the upload field.
            admin.PostBack(Fields("ddlQuestionClass", "5", "__EVENTTARGET", "ddlQuestionClass"));
            Assert.Contains("name=\"fluPicture\"", admin.Html);
            byte[] picture = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };
            PostFile(admin, Fields("ddlQuestionClass", "5", "txtTitle", "t19 picture", "txtDefineCent", "20", "txtAnswer", "a dot",
                "btnSaveQuestion", "保存"), "fluPicture", "dot.png", picture);
            Assert.Contains("添加题目成功", admin.Html);
            string path = (string)Scalar("select QuestionPicture from JT_ExamQuestion where Title=@p0", "t19 picture");
            // The picture is saved under Upfile/Img/ with a new GUID name and keeps its original
            // extension.
            Assert.Matches("^Upfile/Img/[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}\\.png$", path);
            Assert.Equal(picture, File.ReadAllBytes(Path.Combine(site.SiteDir, path)));
            // JT_Upfile keeps the original file name against the stored path without its folder.
            Assert.Equal("dot.png", Scalar("select OldName from JT_Upfile where FilePath=@p0", path.Substring("Upfile/Img/".Length)));

            admin.Get("Admin/Admin_MiniQuestionList.aspx?ClassID=5");
            Assert.Contains("t19 picture | 看图作答 | 20分", admin.Html);
            Assert.DoesNotContain("t19 1+1=?", admin.Html);
            admin.Get("Admin/Admin_ExamQuestion.aspx");
            Assert.Contains("t19 1+1=? | 单选题 | 10", admin.Html);
        }

        // Posts the last page's form as multipart/form-data with a file, as a browser does for an upload.
        static void PostFile(SiteClient client, Dictionary<string, string> fields, string fileField, string fileName, byte[] data)
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            // Copies the page's hidden inputs, such as ASP.NET's view state, as a browser would
            // send them.
            foreach (Match input in Regex.Matches(client.Html, @"<input\b[^>]*type=""hidden""[^>]*>"))
            {
                Match name = Regex.Match(input.Value, @"name=""([^""]*)""");
                // A field the caller already set takes precedence over the page's hidden value of
                // the same name.
                if (name.Success && !fields.ContainsKey(name.Groups[1].Value))
                    fields[name.Groups[1].Value] = HttpUtility.HtmlDecode(Regex.Match(input.Value, @"value=""([^""]*)""").Groups[1].Value);
            }
            foreach (KeyValuePair<string, string> pair in fields)
                content.Add(new ByteArrayContent(SiteFixture.Encoding.GetBytes(pair.Value)), "\"" + pair.Key + "\"");
            content.Add(new ByteArrayContent(data), "\"" + fileField + "\"", "\"" + fileName + "\"");
            // A separate HttpClient shares the client's cookie container so the login session goes
            // with the upload. The reply replaces client.Html for the assertions that follow.
            using (HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = client.Cookies }))
                client.Html = SiteFixture.Encoding.GetString(http.PostAsync(client.Url, content).Result.Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void AdminMakesAPaperAndMarksTheAnswers()
        {
            SiteClient admin = site.Admin();
            admin.Get("Admin/Admin_ExamPaper.aspx?type=add");
            admin.PostBack(Fields("txtTitle", "", "txtFullCent", "x", "txtBaseCent", "15", "ddlMemberGroup", "38", "btnSavePaper", "保存"));
            Assert.Contains("请输入试卷名称", admin.Html);
            admin.PostBack(Fields("txtTitle", "t19期中考试", "txtFullCent", "30", "txtBaseCent", "15", "txtExamineTime", "60",
                "txtQuestions", "1,2", "ddlMemberGroup", "38", "btnSavePaper", "保存"));
            Assert.Contains("成功添加试卷<span>[t19期中考试]</span>", admin.Html);
            // The question ids are stored as the posted comma list.
            Assert.Equal("1,2", Scalar("select Questions from JT_ExamPaper where Title=@p0", "t19期中考试"));
            admin.Get("Admin/Admin_ExamPaper.aspx");
            admin.PostBack(Fields("tboxKeyword", "期中", "btnSearch", "搜索"));
            Assert.Contains("t19期中考试", admin.Html);
            Assert.DoesNotContain("入职考试", admin.Html);

            // zhangsan's choice is marked by the page (10), his multiple choice with one of its two answers
            // too (0), the essay (shown as written) by the admin (15); 25 passes 18; a score that is not a number saves nothing
            Scalar("insert into JT_ExamQuestion (QuestionClass, Title, A, B, C, Answer, DefineCent, Adder, AddTime) values (1, @p0, 'C#', 'Java', 'SQL', 'A,C', 5, 'admin', @p1)", "t19多选", DateTime.Now);
            // Copies the new question's id into an answer row for paper 1 with the answer "A".
            Scalar("insert into JT_ExamMemberQuestion (MemberID, PaperID, QuestionID, Answer, Cent, isRight) select 'zhangsan', 1, ID, 'A', 0, 0 from JT_ExamQuestion where Title=@p0", "t19多选");
            admin.Get("Admin/Admin_ExamResult.aspx?type=correct&MemberID=zhangsan&PaperID=1");
            Assert.Contains("用户答案：<span>A</span>&nbsp;&nbsp;正确答案：<span>A</span>&nbsp;&nbsp;得分：<span>10</span>", admin.Html);
            Assert.Contains("用户答案：<span>A</span>&nbsp;&nbsp;正确答案：<span>A,C</span>&nbsp;&nbsp;得分：<span>0</span>", admin.Html);
            Assert.Contains("用户答案：<div>填写资料 -&gt; 提交</div>", admin.Html);
            // The essay's score input has a generated name, EQC_ followed by a number, and is
            // found by the " 分" label after it.
            string essay = Regex.Match(admin.Html, @"name=""(EQC_\d+)""/> 分</div></div>").Groups[1].Value;
            admin.PostBack(Fields(essay, "十五", "txtComment", "不错", "btnSaveCorrect", "保存评阅"));
            Assert.Contains("在评阅试卷时出现异常", Result(admin.Html));
            Assert.Equal(0, Convert.ToInt32(Scalar("select isChecked from JT_ExamResult where MemberID=@p0 and PaperID=@p1", "zhangsan", 1)));
            // The page is loaded again so the next post starts from a fresh marking form.
            admin.Get("Admin/Admin_ExamResult.aspx?type=correct&MemberID=zhangsan&PaperID=1");
            admin.PostBack(Fields(essay, "15", "txtComment", "不错", "btnSaveCorrect", "保存评阅"));
            Assert.Contains("成功评阅[<span>zhangsan</span>]的试卷，成绩为[<span>25</span>]分", admin.Html);
            Assert.Equal(1, Convert.ToInt32(Scalar("select isPass from JT_ExamResult where MemberID=@p0 and PaperID=@p1", "zhangsan", 1)));
            Assert.Contains("id=\"txtComment\">\r\n不错</textarea>", admin.Get("Admin/Admin_ExamResult.aspx?type=correct&MemberID=zhangsan&PaperID=1"));

            object lisi = Scalar("select ID from JT_ExamResult where MemberID=@p0 and PaperID=@p1", "lisi", 1);
            // Deleting a result also deletes that member's answers to the paper.
            admin.Get("Admin/Admin_ExamResult.aspx?type=del&ResultID=" + lisi + "&MemberID=lisi&PaperID=1");
            Assert.Contains("成功删除<span>[lisi]</span>", admin.Html);
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from JT_ExamMemberQuestion where MemberID=@p0 and PaperID=@p1", "lisi", 1)));
        }

        [Fact]
        public void AdminApprovesRefundsAndTopsUp()
        {
            SiteClient admin = site.Admin();
            // The payment list's filter fields, copied into every batch post.
            Dictionary<string, string> search = Fields("ddlModuleID", "-1", "status", "rdoAll", "txtMinNewMoney", "-1", "txtMaxNewMoney", "-1");
            // The anonymous call leaves Status at 0.
            site.NewClient().Post("ajax/Just.CmsKenel.DAL.Pay.JcPayRSet,JalbeDexKenel.ashx?method=CheckPayLog", Fields("sIDList", "1", "iStatus", "1"));
            Assert.Equal(0, Convert.ToInt32(Scalar("select Status from JT_PayLog where ID=@p0", 1)));
            admin.Get("Admin/Admin_PayCenter.aspx");
            admin.PostBack(new Dictionary<string, string>(search) { { "IDList", "1" }, { "ddlBatchType", "审核所选" }, { "btnBatchManage", "执行" } });
            Assert.Contains("成功审核所选ID为<span>[1]</span>的交易记录，共计<span>[1]</span>条", admin.Html);
            Assert.Equal(1, Convert.ToInt32(Scalar("select Status from JT_PayLog where ID=@p0", 1)));

            // The balance is read first so the refund can be checked as a difference: refunding
            // log entry 2 adds 5 back and removes the entry.
            double money = Convert.ToDouble(Scalar("select JMoney from JT_Member where MemberID=@p0", "lisi"));
            admin.PostBack(new Dictionary<string, string>(search) { { "IDList", "2" }, { "ddlBatchType", "退款" }, { "btnBatchManage", "执行" } });
            Assert.Contains("成功退款ID为<span>[2]</span>", admin.Html);
            Assert.Equal(money + 5, Convert.ToDouble(Scalar("select JMoney from JT_Member where MemberID=@p0", "lisi")));
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from JT_PayLog where ID=@p0", 2)));

            money = Convert.ToDouble(Scalar("select JMoney from JT_Member where MemberID=@p0", "zhangsan"));
            admin.Get("Admin/Admin_PayCenter.aspx?type=prepaid");
            // A non-numeric amount gives the error and adds nothing; the final balance is exactly
            // the starting balance plus 100.
            admin.PostBack(Fields("txtMemberID", "zhangsan", "txtPrepaidMoney", "abc", "btnPrepaid", "充值"));
            Assert.Contains("为会员<span>[zhangsan]</span>冲值出现错误", admin.Html);
            admin.PostBack(Fields("txtMemberID", "zhangsan", "txtPrepaidMoney", "100", "btnPrepaid", "充值"));
            Assert.Contains("当前帐户余额<span> [" + (money + 100) + "]</span> J币", admin.Html);
            Assert.Equal(money + 100, Convert.ToDouble(Scalar("select JMoney from JT_Member where MemberID=@p0", "zhangsan")));
        }
    }
}
