/*
 * Admin page for listing, adding, editing and deleting exam questions. On the first request,
 * Page_Load picks a mode from the "type" query-string value. "add" shows the form through
 * InitForm, "del" deletes the question named by QuestionID and shows the list, and any other value
 * shows the list. InitForm fills the form from the stored question when QuestionID is present and
 * shows the input panels that suit the selected question class; the class dropdown's change
 * handler runs it again. btnSaveQuestion_Click updates or inserts the question, and the search and
 * batch handlers all end in LoadQuestionList, which binds 20-row pages.
 */
using Just.CmsKenel;
using Just.CmsKenel.DAL.Exam;
using Just.CmsKenel.DAL.Member;
using Just.DataBase;
using Just.IO;
using Just.Security;
using Just.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Admin_Admin_ExamQuestion : JcPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // The mode switch runs only on the first request; postbacks are served by the button and
        // dropdown handlers instead.
        if (!this.IsPostBack)
        {
            switch (Request.QueryString["type"])
            {
                case "add":
                    // Each branch calls CheckAdminPage with its own permission name before it
                    // touches any data.
                    CheckAdminPage("题目添加");
                    divInfo.Visible = true;
                    InitForm();
                    break;
                case "del":
                    try
                    {
                        CheckAdminPage("题目删除");
                        // Convert.ToInt32 turns a missing QuestionID into 0, and a non-numeric one
                        // throws FormatException, which the catch below logs.
                        JcExamQuestionRecord objRecord = new JcExamQuestionRecord(Convert.ToInt32(Request.QueryString["QuestionID"]));
                        objRecord.Delete();
                        // A class of -1 and an empty keyword make LoadQuestionList apply no class
                        // filter and no keyword filter.
                        LoadQuestionList(-1,"");
                        divList.Visible = true;
                        divInfo.Visible = false;
                        ShowResult("成功删除编号为<span>[" + Request.QueryString["QuestionID"] +"]</span>的题目",emResultType.Warning);
                    }
                    catch (Exception exp)
                    {
                        // On failure the exception is only logged, and the rest of the branch,
                        // including showing the list panel, is skipped.
                        WriteLog("在删除试卷题目过程中出现异常：<span>" + exp.Message + "</span>",emLogLevel.Error);
                    }
                    break;
                default:
                    CheckAdminPage("题目查询");
                    LoadQuestionList(-1,"");
                    divList.Visible = true;
                    divInfo.Visible = false;
                    break;
            }
        }
    }

    /// <summary>
    /// 编辑模式下初始化表单
    /// </summary>
    private void InitForm()
    {
        // Runs on the first add/edit request and again on every class-dropdown postback, so the
        // stored values are copied into the boxes only when the request is not a postback;
        // otherwise a class change would overwrite the user's edits.
        try
        {
            // A QuestionID in the query string means edit mode; without one the form stays blank
            // for a new question.
            if (Request.QueryString["QuestionID"] != null)
            {
                CheckAdminPage("题目修改");
                JcExamQuestionRecord objRecord = new JcExamQuestionRecord(Convert.ToInt32(Request.QueryString["QuestionID"]));
                objRecord.FillTable();
                // When EOF is set after FillTable, no field is copied and the form keeps its
                // defaults.
                if (!this.IsPostBack && !objRecord.EOF)
                {
                    txtTitle.Text = Convert.ToString(objRecord["title"]);
                    txtDefineCent.Text = Convert.ToString(objRecord["DefineCent"]);
                    txtA.Text = Convert.ToString(objRecord["a"]);
                    txtB.Text = Convert.ToString(objRecord["b"]);
                    txtC.Text = Convert.ToString(objRecord["C"]);
                    txtD.Text = Convert.ToString(objRecord["D"]);
                    txtE.Text = Convert.ToString(objRecord["E"]);
                    txtF.Text = Convert.ToString(objRecord["F"]);
                    txtG.Text = Convert.ToString(objRecord["G"]);
                    txtAnswer.Text = Convert.ToString(objRecord["Answer"]);
                    // Clears each item it visits and selects the first whose Value equals the
                    // stored QuestionClass as a string; if none matches, the visited items are all
                    // left unselected.
                    foreach (ListItem li in ddlQuestionClass.Items)
                    {
                        li.Selected = false;
                        if (li.Value.Equals( Convert.ToString(objRecord["QuestionClass"])))
                        {
                            li.Selected = true;
                            break;
                        }
                    }
                    spnUpfileMsg.Visible = true;
                }
            }
            // Runs after the record is loaded, so on first load the layout follows the stored
            // class and on postback it follows the user's choice. For example, "4" gives 10-row,
            // 450px title and answer boxes, while "0" gives single-line boxes with the option
            // panel shown and the extra options hidden.
            switch (ddlQuestionClass.SelectedValue)
            {
                case "0"://单选题
                    txtTitle.StyleText = "width:250px;";
                    txtTitle.Rows = 1;
                    txtAnswer.StyleText = "width:150px;";
                    txtAnswer.Rows = 1;
                    divSelection.Visible = true;
                    divUpfile.Visible = false;
                    divMoreSelection.Visible = false;
                    break;
                case "1"://多选题
                    txtTitle.StyleText = "width:250px;";
                    txtTitle.Rows = 1;
                    txtAnswer.StyleText = "width:150px;";
                    txtAnswer.Rows = 1;
                    divSelection.Visible = true;
                    divMoreSelection.Visible = true;
                    divUpfile.Visible = false;
                    break;
                // True/false and fill-in questions share one layout, with no option panel and no
                // upload panel.
                case "2"://判断题
                case "3"://填空题
                    txtTitle.StyleText = "width:250px;";
                    txtTitle.Rows = 1;
                    txtAnswer.StyleText = "width:150px;";
                    txtAnswer.Rows = 1;
                    divUpfile.Visible = false;
                    divSelection.Visible = false;
                    break;
                case "4"://问答题
                    txtTitle.StyleText = "display:block;width:450px;";
                    txtTitle.Rows = 10;
                    txtAnswer.StyleText = "display:block;width:450px;";
                    txtAnswer.Rows = 10;
                    divUpfile.Visible = false;
                    divSelection.Visible=false;
                    break;
                // Class "5" only toggles the panels and leaves the box sizes and rows as they were
                // before.
                case "5":
                    divSelection.Visible = false;
                    divUpfile.Visible = true;
                    break;
                 
            }
        }
        catch (Exception exp)
        {
            WriteLog("在初始化试卷题目表单中出现异常：<span>" + exp.Message + "</span>", emLogLevel.Error);
        }
    }
    protected void ddlQuestionClass_SelectedIndexChanged(object sender, EventArgs e)
    {
        InitForm();
    }
    /// <summary>
    /// 载入试题列表
    /// </summary>
    private void LoadQuestionList(int iClassID,string sKeyword)
    {
        try
        {
            // Starting from "1=1" lets every filter be appended with " and ..." without tracking
            // whether it is the first. For example, class 2 with keyword "abc" gives "1=1 and
            // QuestionClass=2 and Title like '%abc%'".
            string sSqlWhere = "1=1";
            if (iClassID > -1)
            {
                sSqlWhere += " and QuestionClass="+ iClassID;
            }
            if (sKeyword.Length > 0)
            {
                // Single quotes are doubled so that the keyword stays inside the SQL string
                // literal.
                sSqlWhere += " and Title like '%"+sKeyword.Replace("'","''")+"%'";
            }
            JcExamQuestionRSet objRSet = new JcExamQuestionRSet();
            objRSet.AllowPaging = true;
            objRSet.PageSize = 20;
            // A missing Page parameter converts to 0.
            objRSet.Page = Convert.ToInt32(Request.QueryString["Page"]);
            objRSet.SqlWhere = sSqlWhere;
            // Newest questions come first, and the id breaks ties between questions added at the
            // same time.
            objRSet.SqlOrderBy = " addtime desc,id desc";
            objRSet.Load();
            // The pager reads PageCount and Page back from the record set after Load.
            PageButton.PageCount = objRSet.PageCount;
            PageButton.Page = objRSet.Page;
            dlQuestionList.DataSource = objRSet.DataSource;
            dlQuestionList.DataBind();
        }
        catch (Exception exp)
        {
            WriteLog("在载入试题列表过程中出现异常：<span>"+ exp.Message +"</span>",emLogLevel.Error);
        }
    }
    /// <summary>
    /// 添加(保存)题目信息
    /// </summary>
    protected void btnSaveQuestion_Click(object sender, EventArgs e)
    {
        try
        {
            // The presence of QuestionID in the query string decides both which record is loaded
            // and, further down, whether it is updated or inserted; both places use the same test.
            JcExamQuestionRecord objRecord =null;
            if (Request.QueryString["QuestionID"] != null)
            {
                objRecord = new JcExamQuestionRecord(Convert.ToInt32(Request.QueryString["QuestionID"]));
                objRecord.FillTable();
            }
            else
            {
                // A record built with ID 0 becomes a new row. Adder and Addtime are set only here,
                // so editing keeps the original author and time.
                objRecord = new JcExamQuestionRecord(0);
                objRecord.FillTable();
                objRecord["Adder"] = JcMemberRecord.GetLoginInfo().MemberID;
                objRecord["Addtime"] = DateTime.Now;
            }
            objRecord["Title"]=txtTitle.Text;
            objRecord["DefineCent"]=txtDefineCent.Text;
            objRecord["A"]=txtA.Text;
            objRecord["B"]=txtB.Text;
            objRecord["C"]=txtC.Text;
            objRecord["D"]=txtD.Text;
            objRecord["E"]=txtE.Text;
            objRecord["F"]=txtF.Text;
            objRecord["G"]=txtG.Text;
            objRecord["QuestionClass"] =ddlQuestionClass.SelectedValue;
            objRecord["Answer"]=txtAnswer.Text;
            //插入图片
            if (fluPicture.FileName.Length > 0)
            {
                JcUpFile objUpFile = new JcUpFile(fluPicture);
                // The file is saved under a GUID name, with its allowed extensions and size taken
                // from the global settings, in RootPath + "Upfile/Img/".
                objUpFile.CreatedNameType = JcUpFile.NamedType.GUID;
                objUpFile.AllowUpFileType = JcGlobalMessage.GetMessage().AllowImgExt;
                objUpFile.AllowUpFileSize = JcGlobalMessage.GetMessage().AllowImgSize;
                objUpFile.UpFileSavePath = Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Upfile/Img/");
                objUpFile.Upload();
                // The upload is logged with the member, the time, the extension and the name of
                // the uploaded file.
                JcUpfileRecord.AddUpfileLog(objUpFile.FileName,JcMemberRecord.GetLoginInfo().MemberID,DateTime.Now,objUpFile.FileEx, JcFile.GetFileNameEx(fluPicture.FileName),0);
                // The stored path is relative and carries no RootPath prefix.
                objRecord["QuestionPicture"] = "Upfile/Img/" + objUpFile.FileName;
            }
            if (Request.QueryString["QuestionID"] != null)
            {
                objRecord.Update();
                ShowResult("修改题目成功!", emResultType.Succeed);
            }
            else
            {
                objRecord.Insert();
                ShowResult("添加题目成功", emResultType.Succeed);
            }
        }
        catch (Exception exp)
        {
            WriteLog("在保存试题过程中出现异常：<span>" + exp.Message + "</span>",emLogLevel.Error);
        }
    }
    /// <summary>
    /// 根据试题ID获取试题名称
    /// </summary>
    protected string GetClassName(int iClassID)
    {
        // Looks the item up by position, so the result is right only when the item at index
        // iClassID is that class's entry.
        return ddlSearchClass.Items[iClassID].Text;
    }
    /// <summary>
    /// 设置试题查询条件
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Convert.ToInt32 throws on a non-numeric value; a value below 0 turns off the class
        // filter in LoadQuestionList.
        LoadQuestionList(Convert.ToInt32(ddlSearchClass.SelectedValue),tboxKeyword.Text);
    }
    /// <summary>
    /// 批量管理试题
    /// </summary>
    protected void btnBatchManage_Click(object sender, EventArgs e)
    {
        // "0" is the fallback so the statement's "in(0)" stays valid when no ID is posted; it
        // matches no row only if no question has id 0.
        string sIDList = "0";
        if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
        {
            List<string> lstID = new List<string>();
            // Each comma-separated piece is trimmed and parsed, and pieces that are not integers
            // are dropped. The parsed ints are written back out, so "3, x,7" becomes "3,7".
            foreach (string sID in Request.Form["IDList"].Split(','))
            {
                int iID;
                if (int.TryParse(sID.Trim(), out iID))
                {
                    lstID.Add(iID.ToString());
                }
            }
            if (lstID.Count > 0)
            {
                sIDList = string.Join(",", lstID.ToArray());
            }
        }
        try
        {
            // Only the "批量删除" value acts; any other value just reloads the list.
            switch (ddlBatchType.SelectedValue)
            {
                case "批量删除":
                    CheckAdminPage("题目删除");
                    JcDbFactory.ExecuteNonQuery("delete from JT_ExamQuestion where id in(" + sIDList + ")");
                    ShowResult("成功删除ID为<span>[" + sIDList + "]</span>的题目", emResultType.Warning);
                    break;
            }
            // After any batch action the list is reloaded without filters and the list panel is
            // shown.
            LoadQuestionList(-1,"");
            divList.Visible = true;
            divInfo.Visible = false;
        }
        catch (Exception exp)
        {
            WriteLog("执行题目批量管理过程中出现错误：<span>"+ exp.Message +"</span>",emLogLevel.Error);
        }
    }
}
