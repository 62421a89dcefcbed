/*
 * Admin page that lists, filters, deletes and batch-processes job application records, always
 * limited to jobs whose ClassID is in AdminClassList. Page_Load checks the query permission, runs
 * an optional single delete from the query string on first load, fills the member group dropdown
 * and then calls LoadMemberJobList. On a first load the filters come from the query string, and on
 * a postback they come from the form controls. LoadMemberJobList builds one SQL WHERE clause and a
 * pager URL carrying the same filters, so every pager link replays the search.
 * btnBatchManage_Click acts on the posted IDList after GetSafeIDList cleans it, and its mail
 * branch fills the form that btnSendMail_Click sends over SMTP.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.PM;
using Just.DataBase;
using Ajax;

public partial class Admin_MemberJob : JcPage
{
    /// <summary>
    /// 加载页面
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.End and Response.Redirect abort the request thread with ThreadAbortException,
        // and the empty handler below keeps that from being logged as a page error by the general
        // catch.
        try
        {
            #region 权限验证
            this.CheckAdminPage("应聘记录查询");
            #endregion
            // Registering JcMemberJobRecord with the Ajax library lets client script on this page
            // call its Ajax-exposed methods.
            Utility.RegisterTypeForAjax(typeof(JcMemberJobRecord));

            // Button click handlers run after Page_Load, so on a postback the list is first
            // rebuilt from the controls here and may be reloaded again by the handler.
            if (!IsPostBack)
            {
                switch (Request.QueryString["type"])
                {
                    case "del":
                        try
                        {
                            #region 权限验证
                            // Deleting needs the management permission on top of the query
                            // permission already checked for the page.
                            this.CheckAdminPage("应聘记录管理");
                            #endregion
                            // A missing MemberJobID converts to 0, and non-numeric text throws
                            // FormatException, which the inner catch logs. Because the value is an
                            // int, only digits reach the SQL.
                            int iMemberJobID = Convert.ToInt32(Request.QueryString["MemberJobID"]);
                            // The JobID subquery restricts the delete to applications for jobs in
                            // classes this admin manages.
                            JcDbFactory.ExecuteNonQuery("delete from JT_MemberJob where ID=" + iMemberJobID + " and JobID in (select ID from JT_Job where ClassID in (" + AdminClassList + "))");
                            ShowResult("成功删除编号为<span>[" + iMemberJobID.ToString() + "]</span>的应聘记录", 1);
                        }
                        catch (Exception err)
                        {
                            WriteLog("在删除用户应聘数据时出现异常：<span>" + err.Message + "</span>", 3);
                        }
                        break;
                    default:
                        break;
                }

                //载入部门数据
                if (JcMemberRecord.CheckAdminPower("部门修改") == JcMemberLoginInfo.LoginStatus.Success)
                {
                    // Admins holding the department-edit permission may filter by any member
                    // group, listed in ascending PowerLevel.
                    JcMemberGroupRSet memberGroupRSet = new JcMemberGroupRSet();
                    memberGroupRSet.LoadWith("", "PowerLevel asc");
                    ddlMemberGroup.DataSource = memberGroupRSet.DataSource;
                    ddlMemberGroup.DataBind();
                }
                else
                {
                    // Other admins keep only the first dropdown item, rewritten to their own
                    // group's name and ID, so the group filter is pinned to their group.
                    ddlMemberGroup.Items[0].Selected = true;
                    ddlMemberGroup.Items[0].Text = JcMemberGroupRecord.GetGroupInfo(JcMemberRecord.GetLoginInfo().MemberGroup).GroupName;
                    ddlMemberGroup.Items[0].Value = JcMemberRecord.GetLoginInfo().MemberGroup.ToString();
                }

                LoadMemberJobList(false);
            }else
            {
                LoadMemberJobList(true);
            }
        }
        catch (System.Threading.ThreadAbortException)
        {
        }
        catch (Exception err)
        {
            WriteLog("在初始化应聘记录管理页面时出现异常：<span>" + err.Message + "</span>", 3);
        }
    }

    /// <summary>
    /// 载入应聘记录列表
    /// </summary>
    private void LoadMemberJobList(bool isSearchPost)
    {
        // JT_MemberJob columns (ClassID, isChecked) go straight into sWhere. Member and resume
        // filters collect in sSubWhere and later become a MemberID IN subquery over JT_Member
        // left-joined to JT_MemberResume.
        try
        {
            string sSubWhere = "";//连接部分,用来连接JT_Member 和JT_MemberResume两张表
            string sWhere="ClassID in (" + AdminClassList + ")";//总的条件
            // Each active filter appends name=value here, so a pager link comes back as a first
            // load and the query-string branch below restores the same search.
            string pageText = "Admin_MemberJob.aspx?type=manage";//,分页的条件

            #region 获取查询参数
            string JobName = "";
            string MemberID = "";
            string Sex = "";
            string BeginAge = "";
            string EndAge = "";
            string Diploma = "";
            string ProfessionalTitle = "";
            string BeginAnticipantEmolument = "";
            string EndAnticipantEmolument = "";
            // This value is replaced on both paths: from the dropdown on a postback and from the
            // MemberGroup query value (default -1) on a first load.
            int MemberGroup = Convert.ToInt32(ddlMemberGroup.SelectedValue);
            // -1 means all records, 1 means approved and 0 means not approved. Only values above
            // -1 add a condition.
            int isChecked = -1;//审核的选中
            if (isSearchPost == true)
            {
                JobName =  txtJobName.Text ;
                MemberID = txtMemberID.Text;
                Sex = ddlSex.SelectedValue;
                BeginAge = txtBeginAge.Text;
                EndAge = txtEndAge.Text;
                Diploma = txtDiploma.Text ;
                ProfessionalTitle =txtProfessionalTitle.Text;
                BeginAnticipantEmolument = txtBeginAnticipantEmolument.Text;
                EndAnticipantEmolument = txtEndAnticipantEmolument.Text;
                MemberGroup = Convert.ToInt32(ddlMemberGroup.SelectedValue);
                // The radio buttons are tested in order, so the last checked one wins. If none is
                // checked, the value stays -1.
                if (rdoAll.Checked == true)
                {
                   isChecked = -1;
                }
                if (rdoChecked.Checked == true)
                {
                   isChecked = 1;
                }
                if (rdoNotChecked.Checked == true)
                {
                    isChecked = 0;
                }
            }
            else
            {
                // Filters read from the query string are written back into the controls, so the
                // search form shows the search that produced the list.
                JobName = GetRequestString("JobName", "");
                MemberID =  GetRequestString("MemberID", "");
                Sex=  GetRequestString("Sex", "");
                BeginAge=  GetRequestString("BeginAge", "");
                EndAge=  GetRequestString("EndAge", "");
                Diploma=  GetRequestString("Diploma", "");
                ProfessionalTitle= GetRequestString("ProfessionalTitle", "");
                BeginAnticipantEmolument= GetRequestString("BeginAnticipantEmolument", "");
                EndAnticipantEmolument = GetRequestString("EndAnticipantEmolument", "");
                MemberGroup = GetRequestInt("MemberGroup", -1);
                isChecked = GetRequestInt("Checked", -1);

                txtJobName.Text = JobName;
                txtMemberID.Text = MemberID;
                ddlSex.SelectedValue = Sex;
                txtBeginAge.Text = BeginAge;
                txtEndAge.Text = EndAge;
                txtDiploma.Text = Diploma;
                txtProfessionalTitle.Text = ProfessionalTitle;
                txtBeginAnticipantEmolument.Text = BeginAnticipantEmolument;
                txtEndAnticipantEmolument.Text = EndAnticipantEmolument;
                ddlMemberGroup.SelectedValue = MemberGroup.ToString();
                if (isChecked == 1)
                {
                    rdoChecked.Checked = true;
                }
                else if (isChecked == 0)
                {
                    rdoNotChecked.Checked = true;
                }
                else
                {
                    rdoAll.Checked = true;
                }
            }
            #endregion

            #region 拼凑条件语句
            // A MemberGroup of -1 means no group filter. For example, group 3 and MemberID "ab"
            // give sSubWhere " and a.MemberGroup=3 and a.MemberID Like '%ab%'" and a pager URL
            // ending "&MemberGroup=3&MemberID=ab".
            if (MemberGroup > -1)
            {
                sSubWhere = sSubWhere + " and a.MemberGroup=" + MemberGroup.ToString();

                //拼凑分页所用的字符
                pageText = pageText + "&MemberGroup=" + MemberGroup.ToString();
            }
            if (MemberID.Length > 0)
            {
                // Doubling single quotes keeps a value such as O'Neil inside the SQL string
                // literal as O''Neil.
                sSubWhere = sSubWhere + " and a.MemberID Like '%" + MemberID.Replace("'", "''") + "%'";

                //拼凑分页所用的字符
                pageText = pageText + "&MemberID=" + MemberID;
            }
            if (Sex.Length > 0)
            {
                sSubWhere = sSubWhere + " and b.Sex='" + Sex.Replace("'", "''") + "'";

                //拼凑分页所用的字符
                pageText = pageText + "&Sex=" + Sex;
            }

            if (BeginAge.Length > 0)
            {
                // Age and salary bounds pass through Convert.ToInt32, so only a number reaches the
                // SQL. Non-numeric text throws FormatException, the outer catch logs it, and the
                // list is left unbound.
                sSubWhere = sSubWhere + " and b.Age>=" + Convert.ToInt32(BeginAge).ToString();

                //拼凑分页所用的字符
                pageText = pageText + "&BeginAge=" + BeginAge;
            }
            if (EndAge.Length > 0)
            {
                sSubWhere = sSubWhere + " and b.Age<=" + Convert.ToInt32(EndAge).ToString();

                //拼凑分页所用的字符
                pageText = pageText + "&EndAge=" + EndAge;
            }
            if (Diploma.Length > 0)
            {
                sSubWhere = sSubWhere + " and b.Diploma Like '%" + Diploma.Replace("'", "''") + "%'";

                //拼凑分页所用的字符
                pageText = pageText + "&Diploma=" + Diploma;
            }
            if (ProfessionalTitle.Length > 0)
            {
                sSubWhere = sSubWhere + " and b.ProfessionalTitle Like '%" + ProfessionalTitle.Replace("'", "''") + "%'";

                //拼凑分页所用的字符
                pageText = pageText + "&ProfessionalTitle=" + ProfessionalTitle;
            }
            if (BeginAnticipantEmolument.Length > 0)
            {
                sSubWhere = sSubWhere + " and b.AnticipantEmolument >=" + Convert.ToInt32(BeginAnticipantEmolument).ToString();

                //拼凑分页所用的字符
                pageText = pageText + "&BeginAnticipantEmolument=" + BeginAnticipantEmolument;
            }
            if (EndAnticipantEmolument.Length > 0)
            {
                sSubWhere = sSubWhere + " and b.AnticipantEmolument <=" + Convert.ToInt32(EndAnticipantEmolument).ToString();

                //拼凑分页所用的字符
                pageText = pageText + "&EndAnticipantEmolument=" + EndAnticipantEmolument;
            }

            // The approval state is a JT_MemberJob column, so it goes into sWhere rather than into
            // the member subquery.
            if (isChecked > -1)
            {
                sWhere = sWhere + " and isChecked=" + isChecked.ToString();

                //拼凑分页所用的字符
                pageText = pageText + "&Checked=" + isChecked.ToString();
            }

            if (JobName.Length > 0)
            {
                sSubWhere = sSubWhere + " and JobName Like '%" + JobName.Replace("'", "''") + "%'";

                //拼凑分页所用的字符
                pageText = pageText + "&JobName=" + JobName;
            }
            // The subquery is added only when at least one member or resume filter was set; "Where
            // 1=1" lets every piece start with " and". With only group 3, sWhere becomes "ClassID
            // in (...) and MemberID in(select a.MemberID from JT_Member a left join
            // JT_MemberResume b On a.MemberID = b.MemberID Where 1=1 and a.MemberGroup=3)".
            if (sSubWhere.Length > 0)//拼凑连接
            {
                sSubWhere = "select a.MemberID from JT_Member a left join JT_MemberResume b On a.MemberID = b.MemberID Where 1=1" + sSubWhere;
                sWhere = sWhere + " and MemberID in(" + sSubWhere + ")";
            }
            #endregion


            //载入数据
            JcMemberJobRSet memberChildRSet = new JcMemberJobRSet();
            memberChildRSet.SqlWhere = sWhere;
            memberChildRSet.SqlOrderBy = "AddTime desc ,ID desc";
            memberChildRSet.AllowPaging = true;
            memberChildRSet.PageSize = 20;
            // The page number is read from the query string on both paths, and a missing value
            // converts to 0. Newest records come first, with ID breaking ties.
            memberChildRSet.Page = Convert.ToInt32(Request.QueryString["page"]);
            memberChildRSet.Load();

            //页面超链接
            PageButton.PageCount = memberChildRSet.PageCount;
            PageButton.Page = memberChildRSet.Page;
            PageButton.LinkPath = pageText;

            //绑定数据列表
            dlMemberJobList.DataSource = memberChildRSet.DataSource;
            dlMemberJobList.DataBind();
        }
        catch (Exception err)
        {
            WriteLog("在载入应聘记录列时出现异常：<span>" + err.Message + "</span>", 3);
        }
    }

    /// <summary>
    /// 执行批量管理应聘记录操作
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnBatchManage_Click(object sender, EventArgs e)
    {
        //获取ID列表
        string sIDList = "0";
        // A missing or empty IDList leaves the list as "0", so the IN clauses below are never
        // empty.
        if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
        {
            // GetSafeIDList keeps only the integer entries, so "5, x,7" becomes "5,7".
            sIDList = GetSafeIDList(Request.Form["IDList"]);
        }

        try
        {
            // Each action checks the management permission itself. Whichever branch runs, the list
            // is reloaded afterwards from the query-string filters.
            switch (ddlBatchType.SelectedValue)
            {
                case "不录用该员工":
                    //给员工发信给员工

                    //权限验证
                    this.CheckAdminPage("应聘记录管理");

                    // The selected records are read before the delete below, because it removes
                    // the rows that supply each applicant's MemberID.
                    JcMemberJobRSet jObRSet = new JcMemberJobRSet();
                    jObRSet.LoadWith("id in (" + sIDList + ") and ClassID in (" + AdminClassList + ")","");
                    foreach (DataRow dataRow in jObRSet.DataTable.Rows)
                    {
                        // One message per selected record is sent from the logged-in admin's
                        // member account, with the same text used as title and body.
                        JcPMRecord.PostMessage(JcMemberRecord.GetLoginInfo().MemberID,Convert.ToString(dataRow["MemberID"]),"您本次的应聘未能成功，请继续努力","您本次的应聘未能成功，请继续努力");
                    }

                    //最后删除应聘该员工的记录
                    JcDbFactory.ExecuteNonQuery("delete from JT_MemberJob where id in(" + sIDList + ") and JobID in (select ID from JT_Job where ClassID in (" + AdminClassList + "))");
                    ShowResult("成功删除ID为<span>[" + sIDList + "]</span>的应聘记录,并给应聘者发送了站内短信.", 1);
                    break;
                case "通过审核":
                    //权限验证
                    this.CheckAdminPage("应聘记录管理");

                    // Approval sets isChecked to 1 under the same class restriction as the delete.
                    JcDbFactory.ExecuteNonQuery("Update JT_MemberJob Set isChecked=1 where id in(" + sIDList + ") and JobID in (select ID from JT_Job where ClassID in (" + AdminClassList + "))");
                    ShowResult("成功审核ID为<span>[" + sIDList + "]</span>的应聘记录", 1);
                    break;
                case "发送邮件":

                    //权限验证
                    this.CheckAdminPage("应聘记录管理");

                    

                    //执行操作
                    JcDbFactory dbFactory = null;
                    try
                    {
                        string sEmailList = "";
                        dbFactory = new JcDbFactory();
                        // Collects the Mail column for each selected application's member. A
                        // member with several selected applications is listed once per row.
                        DataTable memberPost = dbFactory.GetTable("select Mail from JT_MemberResume a ,JT_MemberJob b where a.MemberID = b.MemberID and b.ID in (" + sIDList + ")");
                        foreach (DataRow dataRow in memberPost.Rows)
                        {
                            // Each address gets a leading comma, and the Substring below drops the
                            // first one: rows "a@x" and "b@y" give ",a@x,b@y", then "a@x,b@y".
                            // With no rows the string is empty, Substring throws
                            // ArgumentOutOfRangeException and the catch logs it.
                            sEmailList = sEmailList + "," + Convert.ToString(dataRow[0]);
                        }
                        txtMailReceivers.Text = sEmailList.Substring(1, sEmailList.Length - 1);
                    }
                    catch (Exception err)
                    {                        
                        WriteLog("获取用户邮件地址时出现错误：<span>" + err.Message + "</span>", 3);
                    }finally
                    {
                        // The connection is released whether or not the address lookup failed.
                        if (null != dbFactory)
                        {
                            dbFactory.DisposeConn();
                            dbFactory = null;
                        }
                    }
                    // The mail panel is shown even after a failed lookup, with the receivers box
                    // unchanged.
                    pnlMailSend.Visible = true;
                    break;
                default:
                    break;
            }

            //重新载入数据
            LoadMemberJobList(false);
        }
        catch (Exception err)
        {
            WriteLog("执行应聘记录批量管理过程中出现错误：<span>" + err.Message + "</span>", 3);
        }
    }

    /// <summary>
    /// 只保留ID列表中的整数
    /// </summary>
    /// <param name="sRawIDList"></param>
    /// <returns></returns>
    private static string GetSafeIDList(string sRawIDList)
    {
        // The raw list is split on commas, and each piece is trimmed and kept only if int.TryParse
        // accepts it. Kept pieces are joined with commas, so " 12,abc,,7" gives "12,7". An
        // overflowing number such as "99999999999" is dropped, and when nothing survives "0" is
        // returned.
        StringBuilder sbIDList = new StringBuilder();
        foreach (string sID in sRawIDList.Split(','))
        {
            int iID;
            if (int.TryParse(sID.Trim(), out iID))
            {
                if (sbIDList.Length > 0)
                {
                    sbIDList.Append(",");
                }
                sbIDList.Append(iID.ToString());
            }
        }
        return sbIDList.Length > 0 ? sbIDList.ToString() : "0";
    }

    /// <summary>
    /// 发送邮件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSendMail_Click(object sender, EventArgs e)
    {
        try
        {

            // The SMTP host and login come from the global site settings returned by
            // JcGlobalMessage.GetMessage().
            NetworkCredential myNetworkCredential = new NetworkCredential(JcGlobalMessage.GetMessage().MailUserID, JcGlobalMessage.GetMessage().MailPassword);
            System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(JcGlobalMessage.GetMessage().SMTP);
            // Mono's SmtpClient refuses UseDefaultCredentials = true; the Credentials set next replace them anyway.
            smtpClient.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
            smtpClient.Credentials = myNetworkCredential;
            System.Net.Mail.MailMessage jcMail = new System.Net.Mail.MailMessage();

            // Each comma-separated entry becomes a To address. An empty or malformed entry throws
            // before Send, the catch logs it, and no mail goes out.
            string[] mailReceivers = txtMailReceivers.Text.Split(',');
            for (int iIndex = 0; iIndex < mailReceivers.Length; iIndex++)
            {
                jcMail.To.Add(mailReceivers[iIndex]);
            }
            jcMail.Body = txtMailContent.Text;
            // The sender shown is the site's contact address, not the SMTP login user.
            jcMail.From = new System.Net.Mail.MailAddress(JcGlobalMessage.GetMessage().ContactMail);
            jcMail.Subject = txtMailTitle.Text;
            smtpClient.Send(jcMail);

            ShowResult("成功给用户<span>[" + txtMailReceivers.Text + "]</span>发送了邮件。", 0);
            // After a successful send the list is reloaded from the query-string filters.
            LoadMemberJobList(false);
        }
        catch (Exception err)
        {
            WriteLog("发送邮件失败：<span>" + err.Message + "</span>", 3);
        }
    }
}
