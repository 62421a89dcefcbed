/*
 * Shows one exam paper and, to a logged-in member who is allowed to take it, the answer form, and
 * it saves the member's answers. InitTagList loads the paper named by PaperID and fills its detail
 * tags. It replaces the whole template with a message when the member's group or the paper's
 * except or accept list rules the member out. When Start is "true", it calls GetQuestionList,
 * which records an attempt in JT_ExamResult and renders the questions in a self-posting form.
 * Submitting that form returns to the same URL, so GetQuestionList runs again, sees FinishExam and
 * stores the answers.
 */
#region Using
using System;
using System.ComponentModel;
using System.Web.UI;
using Just;
using Just.DataBase;
using System.Web;
using Just.CmsKenel.DAL.Exam;
using Just.Web;
using Just.Utility;
using System.Text;
using System.Data;
using Just.CmsKenel.DAL.Member;
#endregion

namespace Just.CmsKenel.WebControls
{
	/// <summary>
	/// 考试详细 控件
	/// </summary>
    [ToolboxData("<{0}:JcExamInfo runat=server></{0}:JcExamInfo>")]
    public class JcExamInfo : JcCmsControlBase
    {
        #region 私有变量
        private int iPaperID = 0;
        #endregion

        #region 属性
      
        public JcExamInfo()
        {
            TemplateName = "ExamInfo";
        }

		/// <summary>
		/// 设置或获取日志ID
		/// </summary>
        [Description("设置或获取日志ID")]
        [Category("Appearance")]
        public int PaperID
        {
            get
            {
                // The PaperID request value takes precedence; iPaperID is passed to GetRequestInt
                // as the default.
                return GetRequestInt("PaperID", iPaperID);
            }
            set
            {
                iPaperID = value;
            }
        }

        public string Start
        {
            get
            {
                // Defaults to "false". InitTagList starts the exam only on the exact,
                // case-sensitive string "true".
                return GetRequestString("Start","false");
            }
        }
        #endregion

        #region 初始化
        /// <summary>
        ///  初始化数据集
        /// </summary>
        protected override void InitTagList()
        {
            // The template is looked up by TemplateName and SkinName. The early returns below
            // overwrite sTemplate with a plain message, so none of the tags are shown in those
            // cases.
            sTemplate = JcTemplate.GetTemplate(TemplateName, SkinName);
            base.InitTagList();

            JcExamPaperRecord tRecord = new JcExamPaperRecord(PaperID);
            tRecord.FillTable();
            if (!tRecord.EOF)
            {
                
                htCommonTags.Add("试卷名称", tRecord["Title"]);
                htCommonTags.Add("试卷描述", tRecord["Description"]);
                htCommonTags.Add("已考人数", tRecord["MemberCount"]);
                htCommonTags.Add("添加人", tRecord["Adder"]);
                htCommonTags.Add("添加时间", tRecord["Addtime"]);
                // Range changes only when a member list is shown below, and it feeds only the
                // 考试人员限制 tag.
                string Range = "所有会员";
                // A MemberGroup of -1 means there is no group limit; any other value must equal
                // the logged-in member's group. This runs before the login check. Example: a paper
                // in group 3 and a member in group 5 give the refusal that names group 3.
                if (Convert.ToInt32(tRecord["MemberGroup"]) != -1)
                {
                    if (JcMemberRecord.GetLoginInfo().MemberGroup != Convert.ToInt32(tRecord["MemberGroup"]))
                    {
                        sTemplate = "本次考试部门是<span>[" + JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(tRecord["MemberGroup"])).GroupName + "]</span>，您不属于该部门，无法参加本场考试。";
                        return; //检测本场考试限定的会员部门
                    }
                }
                // With IsLimitMember 1, a non-empty ExceptMember list is the only list checked and
                // AcceptMember is ignored; AcceptMember is checked only when ExceptMember is
                // empty. Both checks look for the member ID in the stored list string with
                // JcString.Instr.
                if (Convert.ToInt32(tRecord["IsLimitMember"]) == 1)
                {
                    if (Convert.ToString(tRecord["ExceptMember"]).Length > 0)
                    {
                        Range = "不允许参加的人员：" + Convert.ToString(tRecord["ExceptMember"]);
                        if (JcString.Instr(Convert.ToString(tRecord["ExceptMember"]), JcMemberRecord.GetLoginInfo().MemberID))
                        {
                            sTemplate = "您已经被禁止参加本次考试，如有疑问可联系本站管理员";
                            return;
                        }
                    }
                    else
                    {
                        if (Convert.ToString(tRecord["AcceptMember"]).Length > 0)
                        {
                            Range = "允许参加的人员：" + Convert.ToString(tRecord["AcceptMember"]);
                        }
                        if (!JcString.Instr(Convert.ToString(tRecord["AcceptMember"]), JcMemberRecord.GetLoginInfo().MemberID))
                        {
                            sTemplate = "您不在本次考试允许的名单中，如有疑问可联系本站管理员";
                            return;
                        }
                    }
                }
                htCommonTags.Add("考试人员限制", Range);
                // A MemberGroup above 0 is treated as logged in. Otherwise the question list tag
                // holds a login link whose BackUrl is the current area.
                if (JcMemberRecord.GetLoginInfo().MemberGroup > 0)
                {
                    if (Start.Equals("true"))
                    {
                        // 题目列表 receives whatever GetQuestionList returns: the form, the
                        // already-taken alert, or an error message.
                        htCommonTags.Add("题目列表", GetQuestionList(Convert.ToString(tRecord["Questions"])));
                        // The countdown starts when the page has loaded: js/just.js, which holds
                        // CountExmaineTime, is a deferred script.
                        htCommonTags.Add("考试时间", "<input type=\"text\" value=\"" + Convert.ToString(tRecord["ExamineTime"]) + "\" readonly=\"readonly\" id=\"txtExamineTime\" name=\"txtExamineTime\" /><script language=\"javascript\" type=\"text/javascript\">window.onload = function () { CountExmaineTime(); };</script>");
                    }
                    else
                    {
                        // The button reloads the current URL with &Start=true appended, which
                        // leads to the Start branch on the next request.
                        htCommonTags.Add("开始考试按钮", "<input type=\"button\" value=\"立即开始考试\" id=\"btnBeginExamine\" onclick=\"window.location.href = window.location.href + '&Start=true'\" />");
                        htCommonTags.Add("考试时间", "<input type=\"text\" value=\"" + Convert.ToString(tRecord["ExamineTime"]) + "\" readonly=\"readonly\" id=\"txtExamineTime\" name=\"txtExamineTime\" />");
                    }
                }
                else
                {
                    htCommonTags.Add("题目列表", "<div class=\"ExamModule\">您还未[<a href=\""+JcWeb.GetAppSetting("RootPath")+"Member/Member_Login.aspx?BackUrl="+HttpUtility.HtmlEncode(Convert.ToString(JcWeb.GetCurrentArea()))+"\">登录</a>]无法参加本场考试！</div>");
                    htCommonTags.Add("考试时间", "<input type=\"text\" value=\"" + Convert.ToString(tRecord["ExamineTime"]) + "\" readonly=\"readonly\" id=\"txtExamineTime\" name=\"txtExamineTime\" />");
                }
            }
            else
            {
                // An unknown PaperID replaces the whole template with this message.
                sTemplate = "您访问的职位信息已不存在,请从正常链接点击进入";
            }
        }
        /// <summary>
        /// Builds the answer form for the comma-separated question IDs and records one attempt per
        /// member and paper; stores the answers of the first hand-in (FinishExam). A second visit or
        /// hand-in only shows an alert and closes the window.
        /// </summary>
        string GetQuestionList(string sQuestions)
        {
            StringBuilder sbResult = new StringBuilder();
            JcDbFactory tDbFactory = null;
            try
            {
                tDbFactory = new JcDbFactory();
                // Quotes are doubled because the member ID is concatenated into the SQL text of
                // the JT_ExamResult statements. The JT_ExamMemberQuestion statements pass it as a
                // parameter instead.
                string sMemberID = Convert.ToString(JcMemberRecord.GetLoginInfo().MemberID).Replace("'", "''");
                // A returned row means an attempt already exists for this member and paper. This
                // one table decides both the hand-in below and the refusal after it.
                DataTable aRecord = tDbFactory.GetTable("select id from JT_ExamResult where MemberID='" + sMemberID + "' and PaperID=" + this.PaperID);
                // 交卷：开始考试时已写下JT_ExamResult行、本场考试还没有答案时，每题一行写入会员的答案(未答为空)，
                // 已考人数加一；交卷后与再次开始考试一样被下面的检查拒绝
                string sConnStr = tDbFactory.GetConnStr();
                string sMember = JcMemberRecord.GetLoginInfo().MemberID;
                if (aRecord != null && aRecord.Rows.Count > 0 && GetRequestFormStr("FinishExam", "").Equals("true")
                    && JcDbOperator.GetDataSet(sConnStr, "select ID from JT_ExamMemberQuestion where MemberID=@p0 and PaperID=@p1", CommandType.Text, JcDbOperator.GetParams(sMember, PaperID)).Tables[0].Rows.Count == 0)
                {
                    // Everything but digits and commas is removed and empty entries are dropped;
                    // for example, "12, 7,,x9" gives 12, 7 and 9. Each ID gets one row whose
                    // answer is the EQ_<ID> form value. A digit run beyond the int range throws
                    // into the catch below, and the rows already written stay.
                    foreach (string sID in System.Text.RegularExpressions.Regex.Replace(sQuestions, "[^0-9,]", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        JcDbOperator.ExecuteNonQuery(sConnStr, "insert into JT_ExamMemberQuestion (MemberID, PaperID, QuestionID, Answer, Cent, isRight) values (@p0, @p1, @p2, @p3, 0, 0)", CommandType.Text,
                            JcDbOperator.GetParams(sMember, PaperID, Convert.ToInt32(sID), GetRequestFormStr("EQ_" + sID, "")));
                    }
                    JcDbOperator.ExecuteNonQuery(sConnStr, "update JT_ExamPaper set MemberCount=MemberCount+1 where ID=@p0", CommandType.Text, JcDbOperator.GetParams(PaperID));
                }
                if (aRecord != null && aRecord.Rows.Count > 0)
                {
                    sbResult.Append("<script type=\"text/javascript\">alert('您已经参加过本场考试了！');window.close();</script>");
                    return sbResult.ToString();
                }
                // The attempt row is written before the questions are read. Once this runs, every
                // later visit for this member and paper gets the refusal above, even if building
                // the form fails.
                tDbFactory.ExecuteSql(string.Format("Insert Into JT_ExamResult (PaperID, MemberID, AddTime) values ({0},'{1}', '{2}')", this.PaperID, sMemberID, DateTime.Now));
                // The IN list uses the same digit-and-comma filter.
                DataTable BRecord = tDbFactory.GetTable("Select * from JT_ExamQuestion Where ID in(" + System.Text.RegularExpressions.Regex.Replace(sQuestions, "[^0-9,]", "") + ")");
                if (BRecord != null && BRecord.Rows.Count > 0)
                {
                    // The form has no action attribute, so it posts back to the current URL, which
                    // keeps Start=true. The hidden FinishExam field is what the hand-in check
                    // looks for on that post.
                    sbResult.Append("<form id=\"frmExam\" name=\"frmExam\" method=\"post\"><input type=\"hidden\" name=\"FinishExam\" value=\"true\" />");
                    // QuestionClass 0 to 5 each get a section in this fixed order. Numbering
                    // restarts at 1 in each section, and a separator follows every section, even
                    // an empty one.
                    DataRow[] drResult = BRecord.Select("QuestionClass=0"); //单项选择题
                    if (drResult.Length > 0)
                    {
                        sbResult.Append("<div class=\"ExamSubTitle\">单项选择题</div>");
                    }
                    for (int i = 0; i < drResult.Length; i++)
                    {
                        // Options A to G are shown only when they are non-empty, and every radio
                        // shares the name EQ_<ID> that is read back on hand-in. {8} is the number
                        // within the section and {9} is DefineCent; for example, the second
                        // question worth 5 shows "2. title (5分)".
                        sbResult.Append(string.Format("<div class=\"ExamModule\"><span>{8}. {0} ({9}分)</span><ul>{1}{2}{3}{4}{5}{6}{7}</ul></div>",
                            Convert.ToString(drResult[i]["Title"]),
                            Convert.ToString(drResult[i]["A"]).Length<=0?"":"<li><input type=\"radio\" value=\"A\" name=\"EQ_"+Convert.ToString(drResult[i]["ID"])+"\" />A. "+Convert.ToString(drResult[i]["A"])+"</li>",
                            Convert.ToString(drResult[i]["B"]).Length <= 0 ? "" : "<li><input type=\"radio\" value=\"B\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />B. " + Convert.ToString(drResult[i]["B"]) + "</li>",
                            Convert.ToString(drResult[i]["C"]).Length <= 0 ? "" : "<li><input type=\"radio\" value=\"C\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />C. " + Convert.ToString(drResult[i]["C"]) + "</li>",
                            Convert.ToString(drResult[i]["D"]).Length <= 0 ? "" : "<li><input type=\"radio\" value=\"D\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />D. " + Convert.ToString(drResult[i]["D"]) + "</li>",
                            Convert.ToString(drResult[i]["E"]).Length <= 0 ? "" : "<li><input type=\"radio\" value=\"E\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />E. " + Convert.ToString(drResult[i]["E"]) + "</li>",
                            Convert.ToString(drResult[i]["F"]).Length <= 0 ? "" : "<li><input type=\"radio\" value=\"F\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />F. " + Convert.ToString(drResult[i]["F"]) + "</li>",
                            Convert.ToString(drResult[i]["G"]).Length <= 0 ? "" : "<li><input type=\"radio\" value=\"G\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />G. " + Convert.ToString(drResult[i]["G"]) + "</li>",
                            i + 1,
                            Convert.ToString(drResult[i]["DefineCent"])
                            ));
                    }
                    sbResult.Append("<div class=\"ExamSperator\"></div>");
                    drResult = BRecord.Select("QuestionClass=1"); //多项选择题
                    if (drResult.Length > 0)
                    {
                        sbResult.Append("<div class=\"ExamSubTitle\">多项选择题</div>");
                    }
                    for (int i = 0; i < drResult.Length; i++)
                    {
                        // Because the checkboxes share EQ_<ID>, several letters can be posted for
                        // one question.
                        sbResult.Append(string.Format("<div class=\"ExamModule\"><span>{8}. {0} ({9}分)</span><ul>{1}{2}{3}{4}{5}{6}{7}</ul></div>",
                            Convert.ToString(drResult[i]["Title"]),
                            Convert.ToString(drResult[i]["A"]).Length <= 0 ? "" : "<li><input type=\"checkbox\" value=\"A\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />A. " + Convert.ToString(drResult[i]["A"]) + "</li>",
                            Convert.ToString(drResult[i]["B"]).Length <= 0 ? "" : "<li><input type=\"checkbox\" value=\"B\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />B. " + Convert.ToString(drResult[i]["B"]) + "</li>",
                            Convert.ToString(drResult[i]["C"]).Length <= 0 ? "" : "<li><input type=\"checkbox\" value=\"C\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />C. " + Convert.ToString(drResult[i]["C"]) + "</li>",
                            Convert.ToString(drResult[i]["D"]).Length <= 0 ? "" : "<li><input type=\"checkbox\" value=\"D\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />D. " + Convert.ToString(drResult[i]["D"]) + "</li>",
                            Convert.ToString(drResult[i]["E"]).Length <= 0 ? "" : "<li><input type=\"checkbox\" value=\"E\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />E. " + Convert.ToString(drResult[i]["E"]) + "</li>",
                            Convert.ToString(drResult[i]["F"]).Length <= 0 ? "" : "<li><input type=\"checkbox\" value=\"F\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />F. " + Convert.ToString(drResult[i]["F"]) + "</li>",
                            Convert.ToString(drResult[i]["G"]).Length <= 0 ? "" : "<li><input type=\"checkbox\" value=\"G\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" />G. " + Convert.ToString(drResult[i]["G"]) + "</li>",
                            i + 1,
                            Convert.ToString(drResult[i]["DefineCent"])
                            ));
                    }
                    sbResult.Append("<div class=\"ExamSperator\"></div>");
                    drResult = BRecord.Select("QuestionClass=2"); //填空题
                    if (drResult.Length > 0)
                    {
                        sbResult.Append("<div class=\"ExamSubTitle\">填空题</div>");
                    }
                    for (int i = 0; i < drResult.Length; i++)
                    {
                        // Every {$Answer} in the title becomes a text input named EQ_<ID>, so a
                        // title without it shows no input.
                        sbResult.Append(string.Format("<div class=\"ExamModule\"><span>{1}. {0} ({2}分)</span></div>",
                            Convert.ToString(drResult[i]["Title"]).Replace("{$Answer}", "<input type=\"text\" class=\"LineInput\" name=\"EQ_"+Convert.ToString(drResult[i]["ID"])+"\" />"), i+1, Convert.ToString(drResult[i]["DefineCent"])));
                    }
                    sbResult.Append("<div class=\"ExamSperator\"></div>");
                    drResult = BRecord.Select("QuestionClass=3"); //判断题
                    if (drResult.Length > 0)
                    {
                        sbResult.Append("<div class=\"ExamSubTitle\">判断题(正确请打勾,错误则不打勾。)</div>");
                    }
                    for (int i = 0; i < drResult.Length; i++)
                    {
                        // The checkbox posts "true" only when it is ticked.
                        sbResult.Append(string.Format("<div class=\"ExamModule\"><span>{2}. {0} ({3}分) {1}</span></div>",
                            Convert.ToString(drResult[i]["Title"]),
                            "<input type=\"checkbox\" value=\"true\" name=\"EQ_" + Convert.ToString(drResult[i]["ID"])+"\" />",i+1,Convert.ToString(drResult[i]["DefineCent"])));
                    }
                    sbResult.Append("<div class=\"ExamSperator\"></div>");
                    drResult = BRecord.Select("QuestionClass=4"); //问答题
                    if (drResult.Length > 0)
                    {
                        sbResult.Append("<div class=\"ExamSubTitle\">问答题</div>");
                    }
                    for (int i = 0; i < drResult.Length; i++)
                    {
                        sbResult.Append(string.Format("<div class=\"ExamModule\"><span>{2}. {0} ({3}分)</span><br />{1}</div>",
                            Convert.ToString(drResult[i]["Title"]),
                            "<textarea name=\"EQ_" + Convert.ToString(drResult[i]["ID"])+"\" cols=\"80\" rows=\"20\"></textarea>", i+1, Convert.ToString(drResult[i]["DefineCent"])));
                    }
                    sbResult.Append("<div class=\"ExamSperator\"></div>");
                    drResult = BRecord.Select("QuestionClass=5"); //看图作答
                    if (drResult.Length > 0)
                    {
                        sbResult.Append("<div class=\"ExamSubTitle\">看图作答</div>");
                    }
                    for (int i = 0; i < drResult.Length; i++)
                    {
                        // The picture URL is the RootPath setting followed by the QuestionPicture
                        // value.
                        sbResult.Append(string.Format("<div class=\"ExamModule\"><span>{3}. {0} ({4}分)</span><br /><img src=\"{1}\" alt=\"问题例图\" /><br />{2}</div>",
                            Convert.ToString(drResult[i]["Title"]),
                            JcWeb.GetAppSetting("RootPath") + Convert.ToString(drResult[i]["QuestionPicture"]),
                            "<textarea name=\"EQ_" + Convert.ToString(drResult[i]["ID"]) + "\" cols=\"80\" rows=\"20\"></textarea>", i + 1, Convert.ToString(drResult[i]["DefineCent"])));
                    }
                    sbResult.Append("<div class=\"ExamSperator\"></div>");
                    sbResult.Append("<div class=\"ExamModule\"><input type=\"submit\" value=\"我要交卷\" /></div>");
                    sbResult.Append("</form>");
                }
            }
            catch (Exception createTableEx)
            {
                // The error text is appended after whatever HTML was already built.
                sbResult.Append("初始化考试卷时失败：" + createTableEx.Message + "<br />请联系管理员报告以上错误");
            }
            finally
            {
                // The factory connection is released on every path, including the early return.
                // The JcDbOperator calls are given the connection string rather than this factory.
                if (tDbFactory != null)
                {
                    tDbFactory.DisposeConn();
                    tDbFactory = null;
                }
            }
            return sbResult.ToString();
        }
        #endregion

        #region 重载函数

        /// <summary>
        /// 获得模块的HTML代码
        /// </summary>
        public override string GetRenderHtml()
        {
            // The HTML comes from GetSingleHtml without a GetCacheHtml callback, and its output
            // depends on the member, on Start and on the posted answers.
            return GetSingleHtml();
        }
        #endregion
    }
}
