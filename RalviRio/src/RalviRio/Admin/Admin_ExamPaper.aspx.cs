/*
 * Admin page for exam papers, with a list view (divList) and an add/edit form (divInfo) in one
 * page, chosen by the type query value. Users with the "all papers" right see and change every
 * paper. Other users are limited to papers whose MemberGroup equals their own login group, and
 * their group drop-down holds only that group. Page_Load sends add, edit and del requests to their
 * branches and shows the paged list otherwise. The save and batch buttons write through the record
 * class, or through direct SQL for batch delete. Most errors go to WriteLog rather than
 * ShowResult.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.Exam;
using Just.DataBase;
using Just.WebControls;
namespace RalviRio.Admin
{
    public class Admin_ExamPaper : JcPage
    {
        #region 页面控件
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected HtmlGenericControl divContent;
        protected JcDiv divInfo;
        protected JcTextBox txtTitle;
        protected JcTextBox txtFullCent;
        protected JcTextBox txtBaseCent;
        protected JcTextBox txtExamineTime;
        protected JcUBB JcUBB1;
        protected JcTextBox txtDescription;
        /// <summary>
        /// Raw text for the Questions column, loaded in the edit form and written back as-is on
        /// save.
        /// </summary>
        protected TextBox txtQuestions;
        protected DropDownList ddlMemberGroup;
        /// <summary>
        /// Maps to the IsLimitMember column: checked is stored as 1 and unchecked as 0.
        /// </summary>
        protected CheckBox ckbIsLimit;
        protected JcTextBox txtAcceptMember;
        protected JcTextBox txtExceptMember;
        protected JcButton btnSavePaper;
        protected JcDiv divList;
        protected DataList dlPaperList;
        protected JcPageButton PageButton;
        /// <summary>
        /// Only the value "批量删除" (batch delete) has a branch in btnBatchManage_Click. Any other
        /// value only reloads the list.
        /// </summary>
        protected DropDownList ddlBatchType;
        protected Button btnBatchManage;
        protected TextBox tboxKeyword;
        protected Button btnSearch;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Every request, postbacks included, first needs the department-level paper management
            // right.
            base.CheckAdminPage("本部门试卷管理");
            if (!IsPostBack)
            {
                string type = Request.QueryString["type"];
                if (type != null)
                {
                    switch (type)
                    {
                        case "add":
                            // Administrators get every member group, ordered by PowerLevel.
                            // Everyone else gets a single item for their own group, so a new paper
                            // can only be saved into that group.
                            if (JcMemberRecord.CheckAdminPower("所有试卷管理") == JcMemberLoginInfo.LoginStatus.Administrator)
                            {
                                JcMemberGroupRSet groupRset = new JcMemberGroupRSet();
                                groupRset.LoadWith("","PowerLevel asc");
                                ddlMemberGroup.DataSource = groupRset.DataSource;
                                ddlMemberGroup.DataBind();
                            }
                            else
                            {
                                JcMemberGroupRecord record= JcMemberGroupRecord.GetGroupInfo(JcMemberRecord.GetLoginInfo() .MemberGroup ) ;
                                ddlMemberGroup .Items .Clear ();
                                ddlMemberGroup.Items.Add(new ListItem(record.GroupName, record.ID.ToString()));
                            }
                            divInfo.Visible = true;
                            divList.Visible = false;
                            break;
                        case "edit":
                            divInfo.Visible = true;
                            divList.Visible = false;
                            // The form panel is shown before InitEditForm runs, so a missing
                            // PaperID still shows an empty form.
                            InitEditForm();
                            break;
                        case "del":
                            try
                            {
                                // A missing PaperID gives Convert.ToInt32(null) = 0.
                                JcExamPaperRecord record = new JcExamPaperRecord(Convert.ToInt32(Request.QueryString["PaperID"]));
                                if (JcMemberRecord.CheckAdminPower("所有试卷管理") != JcMemberLoginInfo.LoginStatus.Administrator)
                                {
                                    record.FillTable();
                                    // A non-administrator is refused both when the paper does not
                                    // exist (EOF) and when its MemberGroup differs from the login
                                    // group.
                                    if (record.EOF || Convert.ToString(record["MemberGroup"]) != JcMemberRecord.GetLoginInfo().MemberGroup.ToString())
                                    {
                                        throw new Exception("无权删除该试卷");
                                    }
                                }
                                record.Delete();
                                base.ShowResult("成功删除编号为[" + Request.QueryString["PaperID"] + "]试卷", JcCmsEnum.ErrorType.Ok);
                                // After a delete, the list reloads with no keyword filter.
                                this.LoadPaperList("");
                                divInfo.Visible = false;
                                divList.Visible = true;
                            }
                            catch (Exception ex)
                            {
                                // A refused or failed delete is only logged, and neither panel's
                                // visibility is changed here.
                                base.WriteLog("在删除试卷过程中出现异常：<span>" + ex.Message + "</span>", JcCmsEnum.ErrorType.Error);
                            }
                            break;
                        default:
                            divInfo.Visible = false;
                            divList.Visible = true;
                            // A type value other than add, edit or del lists without a keyword.
                            // Only a request with no type reads the Keyword query value.
                            LoadPaperList("");
                            break;
                    }
                }
                else
                {
                    divInfo.Visible = false;
                    divList.Visible = true;
                    // This branch is where the pager links built in LoadPaperList land, so the
                    // keyword search continues across pages.
                    LoadPaperList(Request.QueryString["Keyword"] ?? "");
                }
            }
        }
        #region 载入试卷列表
        /// <summary>
        /// 载入试卷列表
        /// </summary>
        private void LoadPaperList(string sKeyword)
        {
            try
            {
                // "1=1" lets each optional filter be appended with a leading " and".
                string sSqlWhere = "1=1";
                //如果登录用户的权限不是所有试卷管理
                if (JcMemberRecord.CheckAdminPower("所有试卷管理") == JcMemberLoginInfo.LoginStatus.Member )
                {
                    sSqlWhere += " and MemberGroup = " + JcMemberRecord.GetLoginInfo().MemberGroup.ToString();
                }
                if (sKeyword.Length > 0)
                {
                    // Single quotes are doubled so the keyword stays inside the SQL string
                    // literal. For example, O'Neil becomes like '%O''Neil%'.
                    sSqlWhere += " and Title like '%" + sKeyword.Replace("'", "''") + "%'";
                }
                JcExamPaperRSet rset = new JcExamPaperRSet();
                rset.AllowPaging = true;
                rset.PageSize = 20;
                // A missing Page value gives Convert.ToInt32(null) = 0, which is passed on to the
                // record set as is.
                rset.Page = Convert.ToInt32(Request.QueryString["Page"]);
                rset.SqlWhere = sSqlWhere;
                // Newest papers come first, and id breaks ties between papers with the same add
                // time.
                rset.SqlOrderBy = " addtime desc,id desc";
                rset.Load();
                PageButton.PageCount = rset.PageCount;
                PageButton.Page = rset.Page;
                // When searching, pager links carry the URL-encoded keyword and no type, so
                // Page_Load's no-type branch reapplies the filter. Without a keyword, the pager
                // keeps its default link path.
                if (sKeyword.Length > 0) PageButton.LinkPath = "Admin_ExamPaper.aspx?Keyword=" + HttpUtility.UrlEncode(sKeyword, Request.ContentEncoding);
                dlPaperList.DataSource = rset.DataSource;
                dlPaperList.DataBind();
            }
            catch (Exception ex)
            {
                base.WriteLog("在初始化试卷列表中出现异常：<span>" + ex.Message + "</span>", JcCmsEnum.ErrorType.Error);
            }
        }
        #endregion
        #region 初始化编辑表单
        /// <summary>
        /// 初始化编辑表单
        /// </summary>
        private void InitEditForm()
        {
            try
            {
                JcExamPaperRecord record = new JcExamPaperRecord(Convert.ToInt32(Request.QueryString["PaperID"]));
                record.FillTable();
                // When no paper has this ID, the form stays empty and no error is shown.
                if (!record.EOF)
                {
                    //加载会员组
                    if (JcMemberRecord.CheckAdminPower("所有试卷管理") == JcMemberLoginInfo.LoginStatus.Administrator)
                    {
                        JcMemberGroupRSet groupSet = new JcMemberGroupRSet();
                        groupSet.LoadWith("", "PowerLevel asc");
                        ddlMemberGroup.DataSource = groupSet.DataSource;
                        ddlMemberGroup.DataBind();
                        // This selects the group item whose value equals the paper's stored
                        // MemberGroup. When none matches, the drop-down's default selection stays.
                        foreach (ListItem li in ddlMemberGroup.Items)
                        {
                            if (li.Value.Equals(Convert.ToString(record["MemberGroup"])))
                            {
                                li.Selected = true;
                            }
                        }
                    }
                    else
                    {
                        // Non-administrators see only their own group here, whatever group the
                        // paper holds.
                        JcMemberGroupRecord groupRecord = JcMemberGroupRecord.GetGroupInfo(JcMemberRecord.GetLoginInfo().MemberGroup);
                        ddlMemberGroup.Items.Clear();
                        ddlMemberGroup.Items.Add(new ListItem(groupRecord.GroupName, groupRecord.ID.ToString()));
                    }
                    txtTitle.Text = Convert.ToString(record["title"]);
                    txtDescription.Text = Convert.ToString(record["Description"]);
                    txtAcceptMember.Text = Convert.ToString(record["AcceptMember"]);
                    txtExceptMember.Text = Convert.ToString(record["ExceptMember"]);
                    txtExamineTime.Text = Convert.ToString(record["ExamineTime"]);
                    txtFullCent.Text = Convert.ToString(record["FullCent"]);
                    txtBaseCent.Text = Convert.ToString(record["BaseCent"]);
                    txtQuestions.Text = Convert.ToString(record["Questions"]);
                    // Only a stored value of 1 checks the box. Any other number leaves it
                    // unchecked.
                    ckbIsLimit.Checked = Convert.ToInt32(record["IsLimitMember"]) == 1 ? true : false;
                }
            }
            catch (Exception ex)
            {
                base.WriteLog("在初始化试卷修改表单中出现异常：<span>" + ex.Message + "</span>", JcCmsEnum.ErrorType.Error);
            }
        }
        #endregion
        protected void btnSavePaper_Click(object sender, EventArgs e)
        {
            try
            {
                JcExamPaperRecord record = null;
                // A PaperID in the query string means update. The edit URL's query string is still
                // present on the postback, which is what makes this test work.
                if (Request.QueryString["PaperID"] != null)
                {
                    record = new JcExamPaperRecord(Convert.ToInt32(Request.QueryString["PaperID"]));
                    record.FillTable();
                    if (JcMemberRecord.CheckAdminPower("所有试卷管理") != JcMemberLoginInfo.LoginStatus.Administrator
                        && (record.EOF || Convert.ToString(record["MemberGroup"]) != JcMemberRecord.GetLoginInfo().MemberGroup.ToString()))
                    {
                        throw new Exception("无权修改该试卷");
                    }
                }
                else
                {
                    // ID 0 with FillTable gives an empty record to fill. Adder and Addtime are set
                    // only for new papers, so an edit keeps the original adder and time.
                    record = new JcExamPaperRecord(0);
                    record.FillTable();
                    record["Adder"] = JcMemberRecord.GetLoginInfo().MemberID;
                    record["Addtime"] = DateTime.Now;
                }
                record["title"] = txtTitle.Text;
                record["Description"] = txtDescription.Text;
                record["AcceptMember"] = txtAcceptMember.Text;
                record["ExceptMember"] = txtExceptMember.Text;
                // The numeric fields are assigned as raw text, and conversion is left to the
                // record's column handling.
                record["ExamineTime"] = txtExamineTime.Text;
                record["FullCent"] = txtFullCent.Text;
                record["BaseCent"] = txtBaseCent.Text;
                record["IsLimitMember"] = ckbIsLimit.Checked ? 1 : 0;
                record["Questions"] = txtQuestions.Text;
                // The group comes from the drop-down, which for non-administrators holds only
                // their own group.
                record["MemberGroup"] = ddlMemberGroup.SelectedValue;
                if (Request.QueryString["PaperID"] != null)
                {
                    record.Update();
                    // After a save, the form stays visible and the list is not reloaded.
                    base.ShowResult("成功修改试卷<span>[" + txtTitle.Text + "]</span>", JcCmsEnum.ErrorType.Success);
                }
                else
                {
                    record.Insert();
                    base.ShowResult("成功添加试卷<span>[" + txtTitle.Text + "]</span>", JcCmsEnum.ErrorType.Success);
                }
            }
            catch (Exception ex)
            {
                base.WriteLog("在试卷添加修改中出现异常：<span>" + ex.Message + "</span>", JcCmsEnum.ErrorType.Error);
            }
        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            LoadPaperList(tboxKeyword.Text);
        }
        #region 批量处理试卷
        protected void btnBatchManage_Click(object sender, EventArgs e)
        {
            // "0" keeps the IN list non-empty when no IDs are posted.
            string sIDList = "0";
            if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
            {
                // This is the same cleaning as in ToIDList on the other admin pages. For example,
                // "5,abc, 7" becomes "5,7", and if nothing parses the value falls back to "0"
                // below.
                sIDList = string.Join(",", Request.Form["IDList"].Split(',')
                    .Select(s => { int id; return int.TryParse(s.Trim(), out id) ? id.ToString() : null; })
                    .Where(s => s != null).ToArray());
                if (sIDList.Length == 0)
                {
                    sIDList = "0";
                }
            }
            try
            {
                string batchType = ddlBatchType.SelectedValue;
                switch (batchType)
                {
                    //批量删除
                    case "批量删除":
                        string sDelWhere = "id in(" + sIDList + ")";
                        // Non-administrators only delete the selected papers that belong to their
                        // own group. Other IDs in the list are ignored by the WHERE clause.
                        if (JcMemberRecord.CheckAdminPower("所有试卷管理") != JcMemberLoginInfo.LoginStatus.Administrator)
                        {
                            sDelWhere += " and MemberGroup = " + JcMemberRecord.GetLoginInfo().MemberGroup.ToString();
                        }
                        // The delete runs as direct SQL against JT_ExamPaper, not through
                        // JcExamPaperRecord.
                        JcDbFactory.ExecuteNonQuery("delete from JT_ExamPaper where " + sDelWhere);
                        // The message repeats the cleaned ID list, not the number of rows actually
                        // deleted.
                        base.ShowResult("成功删除ID为<span>[" + sIDList + "]</span>的试卷", JcCmsEnum.ErrorType.Ok);
                        break;
                }
                // The list is reloaded unfiltered and the list panel is shown, whatever batch type
                // was chosen.
                this.LoadPaperList("");
                divInfo.Visible = false;
                divList.Visible = true;
            }
            catch (Exception ex)
            {
                base.WriteLog("执行试卷批量管理过程中出现错误：<span>" + ex.Message + "</span>", JcCmsEnum.ErrorType.Error);
            }
        }
        #endregion
    }
}
