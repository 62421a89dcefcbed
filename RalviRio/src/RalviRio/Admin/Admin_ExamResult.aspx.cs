/*
 * Serves an admin page that lists exam results, deletes one member's answer record for a paper, or
 * shows and saves a grading form for that member's paper. On a first request, Page_Load picks the
 * mode from the "type" query value: "correct" builds the grading form with InitCorrectForm, "del"
 * removes the result row and the member's per-question answers, and anything else shows the paged
 * list from LoadResultList. The grading form writes one EQC_<answer-row id> field per answer row.
 * btnSaveCorrect_Click reads those fields back by the same ids, sums them, and updates every
 * answer row and the result row. Building and saving both depend on MemberID and PaperID staying
 * in the query string across the postback.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Exam;
using Just.CmsKenel.DAL.Member;
using Just.DataBase;
using Just.Web;
using Just.Utility;

namespace RalviRio.Admin
{
    /// <summary>
    /// Uses CheckAdminPage, ShowResult and WriteLog from the JcPage base class; each protected
    /// field refers to the markup control with the same name.
    /// </summary>
    public class Admin_ExamResult : JcPage
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        /// <summary>
        /// Receives only the total of the scores computed automatically in InitCorrectForm.
        /// </summary>
        protected HtmlGenericControl divCentSum;
        protected HtmlForm form1;
        protected Panel pnlManage;
        protected DataList dlExamResultList;
        protected Just.WebControls.JcPageButton PageButton;
        protected Panel pnlCorrect;
        /// <summary>
        /// Receives the whole generated grading-form HTML.
        /// </summary>
        protected HtmlGenericControl divExamQuestions;
        protected TextBox txtComment;
        protected Button btnSaveCorrect;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 初始化页面
            // Runs on every request, postbacks included, before any mode is chosen.
            CheckAdminPage("本部门试卷管理");
            #endregion
            // Only a first request dispatches on "type"; on a postback the work is left to event
            // handlers such as btnSaveCorrect_Click.
            if (!IsPostBack)
            {
                switch (Request.QueryString["type"])
                {
                    case "correct":
                        // The form is filled before its panel is shown; InitCorrectForm reads
                        // MemberID and PaperID from the query string itself.
                        InitCorrectForm();
                        pnlCorrect.Visible = true;
                        pnlManage.Visible = false;
                        break;
                    case "del":
                        try
                        {
                            CheckAdminPage("本部门试卷管理");
                            // Convert.ToInt32 turns a missing ResultID into 0, and a non-numeric
                            // one throws a FormatException that the catch below handles.
                            JcDbFactory.ExecuteNonQuery("delete from JT_ExamResult Where ID=" + Convert.ToInt32(Request.QueryString["ResultID"]).ToString());
                            // Removes every answer row for this member and paper; single quotes in
                            // MemberID are doubled so the value stays inside the SQL literal. A
                            // missing MemberID throws here, after the first delete has already
                            // run.
                            JcDbFactory.ExecuteNonQuery("delete from JT_ExamMemberQuestion Where MemberID='" + Request.QueryString["MemberID"].Replace("'", "''") + "' and PaperID=" + Convert.ToInt32(Request.QueryString["PaperID"]).ToString());
                            // Query values are HTML-encoded before they go inside the span markup
                            // of the message.
                            ShowResult("成功删除<span>[" + HttpUtility.HtmlEncode(Request.QueryString["MemberID"]) + "]</span>的编号为<span>[" + HttpUtility.HtmlEncode(Request.QueryString["PaperID"]) + "]</span>试卷答题记录");
                            LoadResultList();
                            pnlCorrect.Visible = false;
                            pnlManage.Visible = true;
                        }
                        catch (Exception ex)
                        {
                            // On failure the error is only logged, and neither panel's visibility
                            // is set on this path.
                            WriteLog("在删除答题记录时出现异常：<span>" + ex.Message + "</span>", JcLogLevel.Error);
                        }
                        break;
                    // Covers an absent "type" or any value not handled above.
                    default:
                        LoadResultList();
                        pnlCorrect.Visible = false;
                        pnlManage.Visible = true;
                        break;
                }
            }
        }
        /// <summary>
        /// 评阅试卷的表单生成
        /// </summary>
        private void InitCorrectForm()
        {
            #region 初始化用户给个人评阅考试试卷
            // Collects all of the form HTML. It is assigned to divExamQuestions after the finally
            // block, so anything appended before an exception is still shown.
            StringBuilder str = new StringBuilder();//输出字符串
            JcDbFactory db = null;
            // Adds up only the scores for question classes 0, 1 and 3, which are graded
            // automatically; classes 2, 4 and 5 are scored by hand and left out.
            int rightCent = 0;
            try
            {
                db = new JcDbFactory();
                // Each row pairs one answer row (a) with its question (b). a.id becomes ResultID
                // and names the EQC_ fields, a.cent is the stored score, and userAnswer is the
                // member's answer.
                DataTable dt = db.GetTable("select a.cent,a.answer as userAnswer,a.id as ResultID,b.* from JT_ExamMemberQuestion a inner join JT_ExamQuestion b on a.QuestionID = b.ID Where a.MemberID='" + Request.QueryString["MemberID"].Replace("'", "''") + "' and a.PaperID=" + Convert.ToInt32(Request.QueryString["PaperID"]).ToString());
                if (dt != null && dt.Rows.Count > 0)
                {
                    #region 单项选择题
                    // Question classes 0 to 5 are each rendered in their own section in this fixed
                    // order, and a section heading appears only when the class has rows.
                    DataRow[] rows = dt.Select("QuestionClass=0");
                    if (rows.Length > 0)
                    {
                        str.Append("<div class=\"ExamSubTitle\">单项选择题</div>");//设定题型为单项选择题型
                    }
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // Placeholders {1}–{7} hold the options A–G, and an option with an empty
                        // column is left out; {8} is the 1-based position, so numbering restarts
                        // in each section.
                        str.Append(String.Format("<div class=\"ExamModule\"><span>{8}. {0}</span><ul>{1}{2}{3}{4}{5}{6}{7}</ul></div>",
                            Convert.ToString(rows[i]["Title"]),
                            Convert.ToString(rows[i]["A"]).Length > 0 ? "<li>A. " + Convert.ToString(rows[i]["A"]) + "</li>" : "",
                            Convert.ToString(rows[i]["B"]).Length > 0 ? "<li>B. " + Convert.ToString(rows[i]["B"]) + "</li>" : "",
                            Convert.ToString(rows[i]["C"]).Length > 0 ? "<li>C. " + Convert.ToString(rows[i]["C"]) + "</li>" : "",
                            Convert.ToString(rows[i]["D"]).Length > 0 ? "<li>D. " + Convert.ToString(rows[i]["D"]) + "</li>" : "",
                            Convert.ToString(rows[i]["E"]).Length > 0 ? "<li>E. " + Convert.ToString(rows[i]["E"]) + "</li>" : "",
                            Convert.ToString(rows[i]["F"]).Length > 0 ? "<li>F. " + Convert.ToString(rows[i]["F"]) + "</li>" : "",
                            Convert.ToString(rows[i]["G"]).Length > 0 ? "<li>G. " + Convert.ToString(rows[i]["G"]) + "</li>" : "",
                            i + 1));
                        //判断是否正确
                        int thisCent = 0;
                        // Single choice: the whole answer must match, ignoring case ("b" matches
                        // "B"). The question earns its full DefineCent or nothing.
                        if (Convert.ToString(rows[i]["UserAnswer"]).ToLower().Equals(Convert.ToString(rows[i]["Answer"]).ToLower()))
                        {
                            //加分
                            thisCent = Convert.ToInt32(rows[i]["DefineCent"]);
                            rightCent += thisCent;
                        }
                        // The hidden EQC_<ResultID> field carries the computed score to
                        // btnSaveCorrect_Click, which stores this value.
                        str.Append(String.Format("<div class=\"ExamCorrect\">用户答案：<span>{0}</span>&nbsp;&nbsp;正确答案：<span>{1}</span>&nbsp;&nbsp;得分：<span>{2}</span> 分<input type=\"hidden\" value=\"{2}\" name=\"EQC_{3}\"/></div>", HttpUtility.HtmlEncode(Convert.ToString(rows[i]["UserAnswer"])), Convert.ToString(rows[i]["Answer"]), thisCent.ToString(), Convert.ToString(rows[i]["ResultID"])));
                    }
                    str.Append("<div class=\"ExamSperator\"></div>");
                    #endregion
                    #region 多项选择题
                    rows = dt.Select("QuestionClass=1");
                    if (rows.Length > 0)
                    {
                        str.Append("<div class=\"ExamSubTitle\">多项选择题</div>");
                    }
                    for (int i = 0; i < rows.Length; i++)
                    {
                        str.Append(String.Format("<div class=\"ExamModule\"><span>{8}. {0}</span><ul>{1}{2}{3}{4}{5}{6}{7}</ul></div>",
                            Convert.ToString(rows[i]["Title"]),
                            Convert.ToString(rows[i]["A"]).Length > 0 ? "<li>A. " + Convert.ToString(rows[i]["A"]) + "</li>" : "",
                            Convert.ToString(rows[i]["B"]).Length > 0 ? "<li>B. " + Convert.ToString(rows[i]["B"]) + "</li>" : "",
                            Convert.ToString(rows[i]["C"]).Length > 0 ? "<li>C. " + Convert.ToString(rows[i]["C"]) + "</li>" : "",
                            Convert.ToString(rows[i]["D"]).Length > 0 ? "<li>D. " + Convert.ToString(rows[i]["D"]) + "</li>" : "",
                            Convert.ToString(rows[i]["E"]).Length > 0 ? "<li>E. " + Convert.ToString(rows[i]["E"]) + "</li>" : "",
                            Convert.ToString(rows[i]["F"]).Length > 0 ? "<li>F. " + Convert.ToString(rows[i]["F"]) + "</li>" : "",
                            Convert.ToString(rows[i]["G"]).Length > 0 ? "<li>G. " + Convert.ToString(rows[i]["G"]) + "</li>" : "",
                            i + 1));
                        //判断是否正确
                        int thisCent = 0;
                        bool right = false;
                        // Multiple choice: the member's answer is split on commas, and each part
                        // is checked in turn.
                        string[] ua = Convert.ToString(rows[i]["UserAnswer"]).Split(',');
                        for (int j = 0; j < ua.Length; j++)
                        {
                            // The loop stops at the first part that fails the JcString.Instr check
                            // against the correct answer, and right stays false.
                            if (!JcString.Instr(Convert.ToString(rows[i]["Answer"]), ua[j]))
                            {
                                break;
                            }
                            else if (j == ua.Length - 1 && ua.Length == System.Text.RegularExpressions.Regex.Matches(Convert.ToString(rows[i]["Answer"]), "[A-Ga-g]").Count)
                            {
                                right = true;
                            }
                        }
                        if (right)
                        {
                            //加分
                            thisCent = Convert.ToInt32(rows[i]["DefineCent"]);
                            rightCent += thisCent;
                        }
                        str.Append(String.Format("<div class=\"ExamCorrect\">用户答案：<span>{0}</span>&nbsp;&nbsp;正确答案：<span>{1}</span>&nbsp;&nbsp;得分：<span>{2}</span> 分<input type=\"hidden\" value=\"{2}\" name=\"EQC_{3}\"/></div>", HttpUtility.HtmlEncode(Convert.ToString(rows[i]["UserAnswer"])), Convert.ToString(rows[i]["Answer"]), thisCent.ToString(), Convert.ToString(rows[i]["ResultID"])));
                    }
                    str.Append("<div class=\"ExamSperator\"></div>");
                    #endregion
                    #region 填空题
                    rows = dt.Select("QuestionClass=2");
                    if (rows.Length > 0)
                    {
                        str.Append("<div class=\"ExamSubTitle\">填空题</div>");
                    }
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // The {$Answer} marker in the title becomes an EQ_<question ID> text box
                        // that is only displayed; saving reads only the EQC_ fields.
                        str.Append(String.Format("<div class=\"ExamModule\"><span>{1}. {0}</span></div>",
                            Convert.ToString(rows[i]["Title"]).Replace("{$Answer}", "<input type=\"text\" class=\"LineInput\" name=\"EQ_" + Convert.ToString(rows[i]["ID"]) + "\" />"),
                            i + 1));
                        // The editable score starts at the stored Cent value, and keyup passes the
                        // question's DefineCent to the client-side CountCent function.
                        str.Append(String.Format("<div class=\"ExamCorrect\">用户答案：<span>{0}</span>&nbsp;&nbsp;正确答案：<span>{1}</span>&nbsp;&nbsp;得分：<input type=\"text\" onkeyup=\"CountCent(this, {3})\" value=\"{4}\" class=\"dataInput\" name=\"EQC_{2}\"/> 分</div>", HttpUtility.HtmlEncode(Convert.ToString(rows[i]["UserAnswer"])), Convert.ToString(rows[i]["Answer"]), Convert.ToString(rows[i]["ResultID"]), Convert.ToString(rows[i]["DefineCent"]), Convert.ToString(rows[i]["Cent"])));
                    }
                    str.Append("<div class=\"ExamSperator\"></div>");
                    #endregion
                    #region 判断题
                    rows = dt.Select("QuestionClass=3");
                    if (rows.Length > 0)
                    {
                        str.Append("<div class=\"ExamSubTitle\">判断题</div>");
                    }
                    for (int i = 0; i < rows.Length; i++)
                    {
                        str.Append(String.Format("<div class=\"ExamModule\"><span>{1}. {0}</span></div>",
                            Convert.ToString(rows[i]["Title"]),
                            i + 1));
                        //判断是否正确
                        int thisCent = 0;
                        // True/false: any answer other than "true" (ignoring case), an empty one
                        // included, counts as "false".
                        string rightAnswer = "false";
                        if (Convert.ToString(rows[i]["UserAnswer"]).ToLower().Equals("true"))
                        {
                            rightAnswer = "true";
                        }
                        // The normalised answer is compared with the lowercased correct answer, so
                        // an empty answer with Answer "False" still scores. The normalised value
                        // is also what is shown as the member's answer.
                        if (rightAnswer.Equals(Convert.ToString(rows[i]["Answer"]).ToLower()))
                        {
                            //加分
                            thisCent = Convert.ToInt32(rows[i]["DefineCent"]);
                            rightCent += thisCent;
                        }
                        str.Append(String.Format("<div class=\"ExamCorrect\">用户答案：<span>{0}</span>&nbsp;&nbsp;正确答案：<span>{1}</span>&nbsp;&nbsp;得分：<span>{2}</span> 分<input type=\"hidden\" value=\"{2}\" name=\"EQC_{3}\"/></div>", rightAnswer, Convert.ToString(rows[i]["Answer"]), thisCent.ToString(), Convert.ToString(rows[i]["ResultID"])));
                    }
                    str.Append("<div class=\"ExamSperator\"></div>");
                    #endregion
                    #region 回答题
                    // Class 4 uses the same editable-score layout as class 2, but shows the
                    // answers in block divs.
                    rows = dt.Select("QuestionClass=4");
                    if (rows.Length > 0)
                    {
                        str.Append("<div class=\"ExamSubTitle\">问答题</div>");
                    }
                    for (int i = 0; i < rows.Length; i++)
                    {
                        str.Append(String.Format("<div class=\"ExamModule\"><div>{1}. {0}</div></div>",
                            Convert.ToString(rows[i]["Title"]),
                            i + 1));
                        str.Append(String.Format("<div class=\"ExamCorrect\">用户答案：<div>{0}</div>正确答案：<div>{1}</div><div>得分：<input type=\"text\" onkeyup=\"CountCent(this, {3})\" class=\"dataInput\" value=\"{4}\" name=\"EQC_{2}\"/> 分</div></div>", HttpUtility.HtmlEncode(Convert.ToString(rows[i]["UserAnswer"])), Convert.ToString(rows[i]["Answer"]), Convert.ToString(rows[i]["ResultID"]), Convert.ToString(rows[i]["DefineCent"]), Convert.ToString(rows[i]["Cent"])));
                    }
                    str.Append("<div class=\"ExamSperator\"></div>");
                    #endregion
                    #region 看图作答
                    rows = dt.Select("QuestionClass=5");
                    if (rows.Length > 0)
                    {
                        str.Append("<div class=\"ExamSubTitle\">看图作答</div>");
                    }
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // The picture URL is the RootPath app setting followed by the stored
                        // QuestionPicture value.
                        str.Append(String.Format("<div class=\"ExamModule\"><div>{2}. {0}</div><br /><img src=\"{1}\" alt=\"问题例图\" /></div>",
                            Convert.ToString(rows[i]["Title"]),
                            JcWeb.GetAppSetting("RootPath") + Convert.ToString(rows[i]["QuestionPicture"]),
                            i + 1));
                        str.Append(String.Format("<div class=\"ExamCorrect\">用户答案：<div>{0}</div>正确答案：<div>{1}</div><div>得分：<input type=\"text\" onkeyup=\"CountCent(this, {3})\" value=\"{4}\" class=\"dataInput\" name=\"EQC_{2}\"/> 分</div></div>", HttpUtility.HtmlEncode(Convert.ToString(rows[i]["UserAnswer"])), Convert.ToString(rows[i]["Answer"]), Convert.ToString(rows[i]["ResultID"]), Convert.ToString(rows[i]["DefineCent"]), Convert.ToString(rows[i]["Cent"])));
                    }
                    #endregion
                    // Fetches the existing grader comment so that saving again keeps it; only the
                    // first matching result row is used.
                    DataTable dtComment = db.GetTable("Select Comment from JT_ExamResult Where MemberID='" + Request.QueryString["MemberID"].Replace("'", "''") + "' and PaperID=" + Convert.ToInt32(Request.QueryString["PaperID"]).ToString());
                    if (dtComment != null && dtComment.Rows.Count > 0)
                    {
                        txtComment.Text = Convert.ToString(dtComment.Rows[0][0]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the finally block still closes the connection before the
                // partial output is assigned.
                WriteLog("在初始化考试卷时出现异常：<span>" + ex.Message + "</span>", JcLogLevel.Error);
            }
            finally
            {
                if (db != null)
                {
                    db.DisposeConn();
                    db = null;
                }
            }
            // Shows only the automatic subtotal, not the hand-scored classes.
            divCentSum.InnerHtml = rightCent.ToString();
            divExamQuestions.InnerHtml = str.ToString();
            #endregion
        }
        /// <summary>
        /// 加载试卷结果列表
        /// </summary>
        private void LoadResultList()
        {
            try
            {
                JcExamResultRSet results = new JcExamResultRSet();
                // An admin who lacks the broader permission (NoPower) sees only results from their
                // own MemberGroup; otherwise no filter is applied.
                if (JcMemberRecord.CheckAdminPower("所有试卷管理") == JcMemberLoginInfo.LoginStatus.NoPower)
                {
                    results.SqlWhere = " MemberGroup=" + JcMemberRecord.GetLoginInfo().MemberGroup.ToString();
                }
                results.AllowPaging = true;
                results.PageSize = 20;
                // The page number comes from the query string, so after a delete or save the list
                // returns to that page.
                results.Page = Convert.ToInt32(Request.QueryString["Page"]);
                results.Load();

                dlExamResultList.DataSource = results.DataSource;
                dlExamResultList.DataBind();

                // Set after Load so that the pager reflects the page and page count the record set
                // actually used.
                PageButton.Page = results.Page;
                PageButton.PageCount = results.PageCount;
            }
            catch (Exception ex)
            {
                WriteLog("在载入考试结果列表时出现异常：<span>" + ex.Message + "</span>", JcLogLevel.Error);
            }
        }
        /// <summary>
        /// 保存试卷成绩
        /// </summary>
        protected void btnSaveCorrect_Click(object sender, EventArgs e)
        {
            JcDbFactory db = null;
            int rightCent = 0;//评阅后得分
            int baseCent = 0;//考试及格分
            try
            {
                // The save is checked against a different permission name than the one Page_Load
                // checks.
                CheckAdminPage("试卷审批");
                db = new JcDbFactory();
                // BaseCent is the pass mark; if the paper row is missing it stays 0, so any total
                // counts as a pass.
                DataTable dtBaseCent = db.GetTable("Select BaseCent from JT_ExamPaper Where ID=" + Convert.ToInt32(Request.QueryString["PaperID"]).ToString());
                if (dtBaseCent != null && dtBaseCent.Rows.Count > 0)
                {
                    baseCent = Convert.ToInt32(dtBaseCent.Rows[0][0]);
                }
                // Reads the same answer rows whose ids named the EQC_ fields in the form.
                DataTable dt = db.GetTable("select id from JT_ExamMemberQuestion Where MemberID='" + Request.QueryString["MemberID"].Replace("'", "''") + "' and PaperID=" + Convert.ToInt32(Request.QueryString["PaperID"]).ToString());
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string formName = "EQC_" + Convert.ToString(dt.Rows[i][0]);
                    // A positive score stores isRight=1 with that score, for example "3" gives
                    // Cent=3, while an empty field or a value of 0 or less stores 0. A missing
                    // field or non-numeric text throws here and stops the loop, and the updates
                    // already run stay in place.
                    if (Request.Form[formName].Length > 0 && Convert.ToInt32(Request.Form[formName]) > 0)
                    {
                        //此题为得分
                        rightCent += Convert.ToInt32(Request.Form[formName]);
                        db.ExecuteSql("Update JT_ExamMemberQuestion Set isRight=1,Cent=" + Convert.ToInt32(Request.Form[formName]).ToString() + " Where ID=" + Convert.ToString(dt.Rows[i][0]));
                    }
                    else
                    {
                        //此题代表没有得分
                        db.ExecuteSql("Update JT_ExamMemberQuestion Set isRight=0,Cent=0 Where ID=" + Convert.ToString(dt.Rows[i][0]));
                    }
                }
                // Marks the result as checked and sets isPass to 1 when the total reaches
                // BaseCent, so 60 against a pass mark of 60 passes. Quotes in the comment are
                // doubled for the SQL literal.
                db.ExecuteSql(String.Format("Update JT_ExamResult Set Cent={0},Comment='{1}',isChecked=1,isPass={2} Where MemberID='{3}' and PaperID={4}", rightCent.ToString(), txtComment.Text.Replace("'", "''"), (rightCent < baseCent) ? "0" : "1", Request.QueryString["MemberID"].Replace("'", "''"), Convert.ToInt32(Request.QueryString["PaperID"]).ToString()));
                // The connection is closed before the list reloads; setting db to null makes the
                // finally block skip a second close.
                if (db != null)
                {
                    db.DisposeConn();
                    db = null;
                }
                LoadResultList();
                pnlCorrect.Visible = false;
                pnlManage.Visible = true;
                ShowResult("您已经成功评阅[<span>" + HttpUtility.HtmlEncode(Request.QueryString["MemberID"]) + "</span>]的试卷，成绩为[<span>" + rightCent.ToString() + "</span>]分。");
            }
            catch (Exception ex)
            {
                // Unlike the Page_Load paths, a failure here is shown to the user through
                // ShowResult rather than only logged.
                ShowResult("在评阅试卷时出现异常：<span>" + ex.Message + "</span>", JcLogLevel.Error);
            }
            finally
            {
                if (db != null)
                {
                    db.DisposeConn();
                    db = null;
                }
            }
        }
    }
}
