/*
 * Admin page for job postings, limited to the classes in AdminClassList. On the first request,
 * Page_Load picks a mode from "type": "edit" fills the form through InitEditForm, "add" shows the
 * class tree in select mode, "del" deletes one job, and any other value shows the list filtered by
 * the classid and keyword query values. LoadJobList always restricts rows to AdminClassList and
 * writes the filters into the pager link, so paging comes back through the default branch with the
 * same filters. btnSave_Click inserts or updates depending on the hidden txtJobID, and
 * btnBatchManage_Click deletes the posted IDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Job;
using Just.DataBase;

public partial class Admin_Admin_Job : JcPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // A thread abort, as raised by Response.Redirect or Response.End, is caught on its own and
        // passed over without logging; every other exception is logged.
        try
        {
            if (!IsPostBack)
            {
                // One class set serves the add, del and default branches, each loading the job
                // channel's classes limited to AdminClassList; InitEditForm loads its own.
                JcClassRSet objRSet = new JcClassRSet();

                switch (Request.QueryString["type"])
                {
                        //编辑模式
                    case "edit":
                        CheckAdminPage("职位修改");
                        InitEditForm();
                        spnCurrMenu.Text = "职位编辑";
                        pnlInfo.Visible = true;
                        break;
                        //添加模式
                    case "add":
                        CheckAdminPage("职位添加");
                        objRSet.LoadByChannelID(emChannelID.emJob, AdminClassList);
                        treeJobClass.TreeMode = Just.WebControls.Tree.JcTree.emTreeMode.Select;
                        treeJobClass.DataSource = objRSet.DataTable.DataSet;
                        spnCurrMenu.Text = "添加新职位信息";
                        pnlInfo.Visible = true;
                        break;
                        //删除模式
                    case "del":
                        try
                        {
                            CheckAdminPage("职位删除");
                            objRSet.LoadByChannelID(emChannelID.emJob, AdminClassList);
                            // The "ClassID in" clause leaves a job untouched when its class is
                            // outside AdminClassList, even if the JobID is valid; Convert.ToInt32
                            // keeps the ID numeric.
                            string sqlStr = "delete from JT_Job where ID=" + Convert.ToInt32(Request.QueryString["JobID"]) + " and ClassID in (" + AdminClassList + ")";
                            JcDbFactory.ExecuteNonQuery(sqlStr);
                            ShowResult("已成功删除编号为<span>[" + Request.QueryString["JobID"] + "]</span>的职位", emResultType.Warning);
                            LoadJobList("", "");
                            treeSearchClass.DataSource = objRSet.DataTable.DataSet;
                            spnCurrMenu.Text = "管理招聘职位";
                            pnlManage.Visible = true;
                        }
                        catch (Exception exp)
                        {
                            WriteLog("在删除职位时出现异常：<span>" + exp.Message + "</span>", emLogLevel.Error);
                        }
                        break;
                        //默认查询
                    default:
                        CheckAdminPage("职位查询");
                        objRSet.LoadByChannelID(emChannelID.emJob, AdminClassList);

                        string sClassID = "";
                        string sKeyword = "";
                        // These values arrive from the pager's LinkPath, which is how later pages
                        // keep the search filters.
                        if (Request.QueryString["classid"] != null)
                        {
                            sClassID = Request.QueryString["classid"];
                        }
                        if (Request.QueryString["keyword"] != null)
                        {
                            sKeyword = Request.QueryString["keyword"];
                        }
                        LoadJobList(sClassID, sKeyword);

                        treeSearchClass.DataSource = objRSet.DataTable.DataSet;
                        spnCurrMenu.Text = "管理招聘职位";
                        pnlManage.Visible = true;
                        break;
                }

            }

        }
        catch (System.Threading.ThreadAbortException)
        {
        }
        catch (Exception exp)
        {
            WriteLog("在载入职位管理页面时出现异常：<span>" + exp.Message + "</span>", emLogLevel.Error);
        }
    }

    /// <summary>
    /// 查询职位信息
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        LoadJobList(treeSearchClass.Value, tboxKeyword.Text);
    }

    /// <summary>
    /// 载入职位信息列表
    /// </summary>
    private void LoadJobList(string sClassID, string sKeyword)
    {
        try
        {
            // Every query starts restricted to AdminClassList, so the list never shows jobs
            // outside the admin's classes.
            string sSqlWhere = "ClassID in (" + AdminClassList + ")";
            // The page defaults to 1 when the query string has no page.
            int iPage = 1;
            if (Request.QueryString["page"] != null)
            {
                iPage = Convert.ToInt32(Request.QueryString["page"]);
            }
            if (sClassID.Length > 0)
            {
                // Matches rows whose ClassTree holds the ID between pipe characters. For example,
                // classid 5 matches "|5|" but not "|15|".
                sSqlWhere += " and ClassTree like '%|" + sClassID.Replace("'", "''") + "|%'";
                // On a postback (a new search) the page resets to 1, because the query-string page
                // belongs to the earlier result set.
                if (IsPostBack) iPage = 1;
            }
            if (sKeyword.Length > 0)
            {
                sSqlWhere += " and JobName like '%" + sKeyword.Replace("'", "''") + "%'";
                if (IsPostBack) iPage = 1;
            }
            JcJobRSet objRSet = new JcJobRSet();
            objRSet.SqlWhere = sSqlWhere;
            objRSet.SqlOrderBy = " AddTime desc,ID asc";
            objRSet.AllowPaging = true;
            objRSet.Page = iPage;
            objRSet.PageSize = 20;
            objRSet.Load();
            dlJobList.DataSource = objRSet.DataSource;
            dlJobList.DataBind();
            // The link carries both filters so that the pager's links rebuild the same query
            // through Page_Load's default branch.
            PageButton.LinkPath = "Admin_Job.aspx?classid=" + sClassID + "&keyword=" + sKeyword;
            PageButton.PageCount = objRSet.PageCount;
            // The pager is given the requested iPage rather than the record set's Page.
            PageButton.Page = iPage;
        }
        catch (Exception exp)
        {
            WriteLog("在载入职位列表时出现异常：<span>" + exp.Message + "</span>", emLogLevel.Error);
        }

    }

    /// <summary>
    /// 初始化编辑模式下的表单数据
    /// </summary>
    private void InitEditForm()
    {
        try
        {
            // A missing jobid makes .Length throw on null; the catch logs it and the form stays
            // empty.
            if (Request.QueryString["jobid"].Length > 0 && !IsPostBack)
            {
                int iJobID = Convert.ToInt32(Request.QueryString["jobid"]);
                JcJobRecord objRecord = new JcJobRecord(iJobID);
                objRecord.FillTable();
                if (!objRecord.EOF)
                {
                    // The hidden txtJobID carries the ID across the postback, and btnSave_Click
                    // uses it to choose update over insert.
                    this.txtJobID.Value = iJobID.ToString();
                    txtJobName.Text = objRecord["JobName"].ToString();
                    txtJobDescription.Text = objRecord["JobDescription"].ToString();
                    txtJobRequire.Text = objRecord["JobRequire"].ToString();
                    txtWorkPlace.Text = objRecord["WorkPlace"].ToString();
                    txtEmolument.Text = objRecord["Emolument"].ToString();
                    jdsBeginTime.Value = objRecord["BeginTime"].ToString();
                    jdsEndTime.Value = objRecord["EndTime"].ToString();
                    JcClassRSet objRSet = new JcClassRSet();
                    objRSet.LoadByChannelID(emChannelID.emJob, AdminClassList);
                    treeJobClass.Expanded = true;
                    treeJobClass.TreeMode = Just.WebControls.Tree.JcTree.emTreeMode.Select;
                    treeJobClass.DataSource = objRSet.DataTable.DataSet;
                    // Preselects the job's current class in the tree.
                    treeJobClass.Value = objRecord["ClassID"].ToString();
                }
            }
        }
        catch (Exception exp)
        {
            WriteLog("在初始化职位修改表单时出现异常：<span>" + exp.Message + "</span>", emLogLevel.Error);
        }
    }

    /// <summary>
    /// 保存职位信息
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            int iJobID = 0;
            // An empty txtJobID means a new job, kept as ID 0.
            if (txtJobID.Value.Length > 0)
            {
                iJobID = Convert.ToInt32(txtJobID.Value);
            }
            // No class counts as selected when the tree value is empty or "0".
            if (treeJobClass.Value.Length < 1 || treeJobClass.Value.Equals("0"))
            {
                base.Alert("您必须选择一个栏目");
            }
            // ID 0 yields a new row, which is saved by Insert further down.
            JcJobRecord objRecord = new JcJobRecord(iJobID);
            objRecord.FillTable();
            objRecord["JobName"] = this.txtJobName.Text;
            objRecord["JobDescription"] = this.txtJobDescription.Text;
            objRecord["JobRequire"] = this.txtJobRequire.Text;
            objRecord["WorkPlace"] = this.txtWorkPlace.Text;
            objRecord["Emolument"] = this.txtEmolument.Text;
            objRecord["BeginTime"] = this.jdsBeginTime.Value;
            objRecord["EndTime"] = this.jdsEndTime.Value;
            objRecord["ClassID"] = this.treeJobClass.Value;
            //执行保存操作
            if (iJobID != 0)
            {
                // Updating leaves AddTime as it was, because only the insert path sets it.
                objRecord.Update();
                ShowResult("修改职位<span>[" + this.txtJobName.Text + "]</span>成功", emResultType.Succeed);
            }
            else
            {
                objRecord["AddTime"] = DateTime.Now;
                objRecord.Insert();
                // After an insert the page switches to the list view with a fresh search tree; the
                // update path stays on the form.
                LoadJobList("", "");

                JcClassRSet objRSet = new JcClassRSet();
                objRSet.LoadByChannelID(emChannelID.emJob);
                treeSearchClass.DataSource = objRSet.DataTable.DataSet;
                spnCurrMenu.Text = "管理招聘职位";
                pnlManage.Visible = true;
                pnlInfo.Visible = false;
                ShowResult("添加职位<span>[" + this.txtJobName.Text + "]</span>成功", emResultType.Succeed);
            }

        }
        catch (Exception exp)
        {
            WriteLog("在保存职位信息时出现异常：<span>" + exp.Message + "</span>", emLogLevel.Error);
        }
    }

    /// <summary>
    /// 批量管理职位
    /// </summary>
    protected void btnBatchManage_Click(object sender, EventArgs e)
    {
        // Same ID handling as the exam page. "0" keeps the in() list valid, and only the parsed
        // integers are joined, so "3, x,7" becomes "3,7".
        string sIDList = "0";
        if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
        {
            List<string> lstID = new List<string>();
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
            switch (ddlBatchType.SelectedValue)
            {
                case "批量删除":
                    CheckAdminPage("职位删除");
                    // Batch deletion is also limited to jobs whose class is in AdminClassList.
                    string sqlStr = "delete from JT_Job where id in(" + sIDList + ") and ClassID in (" + AdminClassList + ")";
                    JcDbFactory.ExecuteNonQuery(sqlStr);
                    ShowResult("成功删除ID为<span>[" + sIDList + "]</span>的职位", emResultType.Warning);
                    break;
            }
            JcClassRSet objRSet = new JcClassRSet();
            // The list view is rebuilt after any batch action, whichever type was chosen.
            objRSet.LoadByChannelID(emChannelID.emJob);
            LoadJobList("", "");
            treeSearchClass.DataSource = objRSet.DataTable.DataSet;
            spnCurrMenu.Text = "管理招聘职位";
            pnlManage.Visible = true;
        }
        catch (Exception exp)
        {
            WriteLog("执行职位批量管理过程中出现错误：<span>" + exp.Message + "</span>", emLogLevel.Error);
        }
    }

}

// The channel whose classes (JT_Class.ChannelID) are the job classes. The page's links (the menu, the
// paging LinkPath) carry no channelid, so ChannelClassAdminPower reads the JT_ChannelPower row of
// channel 0; the job classes are that channel's, an ID that JT_Channel's identity never gives.
public static class emChannelID { public const int emJob = 0; }
