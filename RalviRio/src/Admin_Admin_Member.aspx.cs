/*
 * Backs the admin member-management page: on the first load the "type" query value picks one of
 * three views. These are the edit form, the add form and, by default, a paged and filtered member
 * list. A "cmd=del" request deletes a member before the chosen view renders. The search button
 * reruns the list from the form's filter controls. The save button reads the hidden txtEditID
 * value and tries to load that member. If no row comes back (EOF) it inserts a new member,
 * otherwise it updates the loaded one. Exceptions in each handler are caught and passed to
 * WriteLog instead of reaching the user.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Ajax;

public partial class Admin_Admin_Member : Just.CmsKenel.JcPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Registers the member record type with the Ajax library so client script on this page
            // can call its Ajax-exposed methods; this runs on postbacks too.
            Utility.RegisterTypeForAjax(typeof(Just.CmsKenel.DAL.Member.JcMemberRecord));
            // Postbacks skip all of this and are handled by the click handlers, with the controls
            // keeping their bound state between requests.
            if (!IsPostBack)
            {
                try
                {
                    // The delete has its own try/catch and runs before the view switch, so a
                    // failed delete is only logged and the page still renders the list or form.
                    if (Request.QueryString["cmd"] != null && Request.QueryString["cmd"].Equals("del"))
                    {
                        // The permission check comes before the record is touched. If it ends the
                        // response, the resulting ThreadAbortException is swallowed by the empty
                        // catch at the end instead of being logged.
                        CheckAdminPage("会员管理");

                        // A missing id converts to 0, while a non-numeric id throws
                        // FormatException, which the catch below logs.
                        Just.CmsKenel.DAL.Member.JcMemberRecord member = new Just.CmsKenel.DAL.Member.JcMemberRecord(Convert.ToInt32(Request.QueryString["id"]));
                        member.Delete();
                        // The success message echoes the raw id from the query string, not the
                        // converted number.
                        ShowResult("成功删除编号为<span>[" + Request.QueryString["id"] + "]</span>的用户", 1);
                    }
                }
                catch (Exception exc)
                {
                    WriteLog("在删除用户时出现异常：<span>" + exc.Message + "</span>", 3);
                }
                // Loaded with no filter and ordered by PowerLevel ascending; the same set feeds
                // the group dropdown in whichever view is chosen.
                Just.CmsKenel.DAL.Member.JcMemberGroupRSet memberGroup = new Just.CmsKenel.DAL.Member.JcMemberGroupRSet();
                memberGroup.LoadWith("", "PowerLevel asc");

                switch (Request.QueryString["type"])
                {
                    case "edit":
                        //* 编辑现有会员信息 *************************************************
                        CheckAdminPage("会员管理");

                        // Bound before InitEditForm so the group items exist when that method
                        // selects the member's group.
                        ddlMemberGroup.DataSource = memberGroup.DataSource;
                        ddlMemberGroup.DataBind();
                        InitEditForm();
                        // The edit view shows the optional password-change fields (txtEditPass,
                        // txtEditAdminPass); the add view shows txtPassword instead, and
                        // btnMemberInfo_Click reads whichever set matches its insert or update
                        // path.
                        divEditPass.Visible = true;

                        pnlMemberInfo.Visible = true;
                        break;
                    case "add":
                        //* 增加会员 *********************************************************
                        CheckAdminPage("会员管理");

                        ddlMemberGroup.DataSource = memberGroup.DataSource;
                        ddlMemberGroup.DataBind();
                        divRegPass.Visible = true;
                        pnlMemberInfo.Visible = true;
                        break;
                    default:
                        //* 查看会员列表 *****************************************************
                        CheckAdminPage("会员查询");

                        // The "page" value goes unchecked into both the record set and the pager;
                        // a missing value converts to 0 and a non-numeric one throws, which ends
                        // up in the outer catch.
                        Just.CmsKenel.DAL.Member.JcMemberRSet memberList = new Just.CmsKenel.DAL.Member.JcMemberRSet();
                        memberList.AllowPaging = true;
                        memberList.Page = Convert.ToInt32(Request.QueryString["page"]);
                        memberList.PageSize = 10;
                        // Newest registrations come first, and id descending orders members
                        // registered at the same time.
                        memberList.SqlOrderBy = "RegTime desc, id desc";
                        // The filters are passed as raw query strings, any of which may be null
                        // when absent.
                        memberList.SearchMemberList(Request.QueryString["GroupID"],
                                                    Request.QueryString["MemberID"],
                                                    Request.QueryString["RealName"],
                                                    Request.QueryString["BeginTime"],
                                                    Request.QueryString["EndTime"],
                                                    Request.QueryString["IsLocked"]);

                        dlMemberList.DataSource = memberList.DataSource;
                        dlMemberList.DataBind();

                        PageButton.PageCount = memberList.PageCount;
                        PageButton.Page = Convert.ToInt32(Request.QueryString["page"]);
                        // Carries the current filters into every pager link so moving between
                        // pages keeps the search; "type=manage" matches no case and falls back to
                        // this list view.
                        PageButton.LinkPath = string.Format("Admin_Member.aspx?type=manage&GroupID={0}&MemberID={1}&RealName={2}&BeginTime={3}&EndTime={4}&IsLocked={5}",
                                                            Request.QueryString["GroupID"],
                                                            Request.QueryString["MemberID"],
                                                            Request.QueryString["RealName"],
                                                            Request.QueryString["BeginTime"],
                                                            Request.QueryString["EndTime"],
                                                            Request.QueryString["IsLocked"]);

                        ddlSearchMemberGroup.DataSource = memberGroup.DataSource;
                        // Unlike the edit and add dropdowns, this one names its text and value
                        // columns explicitly: group name shown, group ID as value.
                        ddlSearchMemberGroup.DataTextField = "GroupName";
                        ddlSearchMemberGroup.DataValueField = "ID";
                        ddlSearchMemberGroup.DataBind();

                        spnCurrMenu.Text = "现有会员列表";
                        pnlManage.Visible = true;
                        break;
                }
            }
        }
        catch (System.Threading.ThreadAbortException) { }
        catch (Exception exc)
        {
            WriteLog("在用户管理页初始化时出现异常：<span>" + exc.Message + "</span>", 3);
        }
    }

    /// <summary>
    /// Fills the edit form from the record named by the "ID" query value. It also stores that id in
    /// txtEditID, the hidden field btnMemberInfo_Click uses to choose between update and insert.
    /// Without an ID the field stays empty and a save inserts a new member.
    /// </summary>
    private void InitEditForm()
    {
        try
        {
            if (Request.QueryString["ID"] != null)
            {
                int memberID = Convert.ToInt32(Request.QueryString["ID"]);
                txtEditID.Value = memberID.ToString();
                Just.CmsKenel.DAL.Member.JcMemberRecord member = new Just.CmsKenel.DAL.Member.JcMemberRecord(memberID);
                member.FillTable();
                if (!member.EOF)
                {
                    ddlMemberGroup.SelectedValue = Convert.ToString(member["MemberGroup"]);
                    txtMemberID.Text = member["MemberID"].ToString();
                    // The login name cannot be changed once a member exists; the save path writes
                    // MemberID only when inserting.
                    txtMemberID.Enabled = false;

                    txtMail.Text = member["Mail"].ToString();
                    txtPassQuestion.Text = Convert.ToString(member["Question"]);
                    // The stored answer is put back into the box as is, so btnMemberInfo_Click can
                    // tell whether it was changed by comparing the two.
                    txtPassAnswer.Text =Convert.ToString(member["Answer"]);
                    txtRealName.Text = Convert.ToString(member["RealName"]);
                    // Any Sex value other than "0", including null, checks the girl option.
                    if (Convert.ToString(member["Sex"]).Equals("0"))
                    {
                        rdbBoy.Checked = true;
                    }
                    else
                    {
                        rdbGirl.Checked = true;
                    }
                    txtHomeWeb.Text = Convert.ToString(member["HomeWeb"]);
                    txtQQ.Text = Convert.ToString(member["QQ"]);
                    txtMSN.Text = Convert.ToString(member["MSN"]);
                    txtTel.Text = Convert.ToString(member["Tel"]);
                    txtMobile.Text = Convert.ToString(member["Mobile"]);
                    txtAddress.Text = Convert.ToString(member["Address"]);
                    txtHead.Text = Convert.ToString(member["Head"]);
                    txtHeadHeight.Text = Convert.ToString(member["HeadHeight"]);
                    txtHeadWidth.Text = Convert.ToString(member["HeadWidth"]);
                    txtInfo.Text = Convert.ToString(member["Info"]);
                    txtCent.Text = Convert.ToString(member["Cent"]);
                    txtMoney.Text = Convert.ToString(member["JMoney"]);
                    // Only the value 1 checks the lock box; other numbers leave it unchecked.
                    if (Convert.ToInt32(member["IsLocked"]) == 1)
                    {
                        ckbIsLocked.Checked = true;
                    }

                    // These read-only labels show login history that the save handler never writes
                    // back for an existing member.
                    spnLoginTimes.Text = Convert.ToString(member["LoginTimes"]);
                    spnLastLoginIP.Text = Convert.ToString(member["LastLoginIP"]);
                    spnLastLoginTime.Text = Convert.ToString(member["LastLoginTime"]);
                    spnRegTime.Text = Convert.ToString(member["RegTime"]);
                }
                else
                {
                    ShowResult("您编辑的用户不存在。请刷新列表后重试", 2);
                }
            }
        }
        catch (Exception e)
        {
            WriteLog("在初始化用户编辑表单时出现异常：<span>" + e.Message + "</span>", 3);
        }
    }
    /// <summary>
    /// Builds the same paged list as the default view from the search controls instead of the query
    /// string, always starting at page 1.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        try
        {
            Just.CmsKenel.DAL.Member.JcMemberRSet memberList = new Just.CmsKenel.DAL.Member.JcMemberRSet();
            memberList.AllowPaging = true;
            memberList.PageSize = 10;
            memberList.Page = 1;
            memberList.SearchMemberList(ddlSearchMemberGroup.SelectedValue,
                                        tboxSearchMemberID.Text,
                                        tboxSearchRealName.Text,
                                        jdsSearchBeginTime.Value,
                                        jdsSearchEndTime.Value,
                                        ddlSearchIsLocked.SelectedValue);

            dlMemberList.DataSource =memberList.DataSource;
            dlMemberList.DataBind();

            PageButton.PageCount =memberList.PageCount;
            PageButton.Page = 1;
        }
        catch (Exception exc)
        {
            WriteLog("在搜索用户时出现异常：<span>" + exc.Message + "</span>", 3);
        }
    }
    protected void btnMemberInfo_Click(object sender, EventArgs e)
    {
        try
        {
            // An empty hidden id leaves memberID at 0, which in the add view means FillTable finds
            // no row and EOF routes the save to the insert branch.
            int memberID = 0;
            if (txtEditID.Value.Length > 0)
            {
                memberID = Convert.ToInt32(txtEditID.Value);
            }
            Just.CmsKenel.DAL.Member.JcMemberRecord member = new Just.CmsKenel.DAL.Member.JcMemberRecord(memberID);
            member.FillTable();

            //修改信息
            member["MemberGroup"] = ddlMemberGroup.SelectedValue;
            member["Mail"] = txtMail.Text;
            member["Question"] = txtPassQuestion.Text;
            // The answer is hashed only for a new member or when the text differs from the stored
            // value. For example, if the stored value is hash H and the box still shows H, nothing
            // changes; if the admin types "blue", MD5("blue") is stored.
            if (member.EOF || !txtPassAnswer.Text.Equals(Convert.ToString(member["Answer"]))) member["Answer"] = Just.Security.JcStringEncode.MD5(txtPassAnswer.Text);
            member["RealName"] = txtRealName.Text;
            // If neither radio button is checked, Sex keeps its loaded value.
            if (rdbBoy.Checked) member["Sex"] = 0;
            if (rdbGirl.Checked) member["Sex"] = 1;
            member["HomeWeb"] = txtHomeWeb.Text;
            member["QQ"] = txtQQ.Text;
            member["MSN"] = txtMSN.Text;
            member["Tel"] = txtTel.Text;
            member["Mobile"] = txtMobile.Text;
            member["Address"] = txtAddress.Text;
            member["Head"] = txtHead.Text;
            member["HeadWidth"] = txtHeadWidth.Text;
            member["HeadHeight"] = txtHeadHeight.Text;
            member["Info"] = txtInfo.Text;
            member["Cent"] = txtCent.Text;
            member["JMoney"] = txtMoney.Text;
            member["isLocked"] = ckbIsLocked.Checked ? 1 : 0;
            // All fields set above are shared by both branches; only the insert branch sets the
            // login name, passwords and history fields.
            if (member.EOF)
            {
                //增加会员
                if (Just.CmsKenel.DAL.Member.JcMemberRecord.CheckMemberID(txtMemberID.Text))
                {
                    Just.CmsKenel.JcGlobalMessage gmsg = Just.CmsKenel.JcGlobalMessage.GetMessage();
                    member["MemberID"] = txtMemberID.Text;
                    // A new member gets the same hashed password for both MemberPass and
                    // AdminPass.
                    member["MemberPass"] = Just.Security.JcStringEncode.MD5(txtPassword.Text);
                    member["AdminPass"] = Just.Security.JcStringEncode.MD5(txtPassword.Text);
                    member["Honor"] ="";
                    member["Logintimes"] = 0;

                    member["unLockTime"] = DateTime.Now;
                    // The stored IP is that of the admin's own request, not the new member's.
                    member["LastLoginIP"] = Just.Web.JcWeb.GetIP();
                    member["LastLoginTime"] = DateTime.Now;

                   member["RegTime"] = DateTime.Now;
                    member.Insert();

                    // After the insert, the site-wide member count goes up by one and the last
                    // registered name is set to this member.
                    Just.CmsKenel.JcGlobalMessage.GetMessage().SiteMemberSum += 1;
                    Just.CmsKenel.JcGlobalMessage.GetMessage().LastRegMember =txtMemberID.Text;
                    ShowResult("成功添加<span>" + txtMemberID.Text + "</span>用户", 0);
                }
                else
                {
                    ShowResult("<span>" + txtMemberID.Text + "</span> ,已经被注册了");
                }
            }
            else
            {
                //修改会员
                if (txtEditPass.Text.Length > 0)
                {
                    member["MemberPass"] = Just.Security.JcStringEncode.MD5(txtEditPass.Text);
                }
                if (txtEditAdminPass.Text.Length > 0)
                {
                    member["AdminPass"] = Just.Security.JcStringEncode.MD5(txtEditAdminPass.Text);
                }
                member.Update();
                ShowResult("成功修改<span>" + txtMemberID.Text + "</span>用户", 0);
            }
        }
        catch (Exception exc)
        {
            WriteLog("在保存用户数据时出现异常：<span>" + exc.Message + "</span>", 3);
        }
    }
}
