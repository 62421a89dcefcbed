/*
 * Renders and handles the admin page for member groups, switching on the "type" query value to
 * show the group list, an empty add form, a filled edit form, or to delete a group. Both forms get
 * their permission checkboxes and per-channel permission blocks from InitPowerHtml, which reads
 * SystemPower.config and the group's channel-power rows. btnSaveInfo_Click writes the group record
 * and then calls SaveChannelPower. SaveChannelPower reads back form fields named by the same
 * channel IDs that InitPowerHtml emitted. After every insert, update or delete the code calls
 * JcMemberGroupRecord.ReLoadGroupTable.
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
using System.Xml.XPath;
using System.Text;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.Channel;
using Just.WebControls.Tree;
using Just.CmsKenel;
using Just.DataBase;
using Just.Utility;

public partial class Admin_Admin_MemberGroup : JcPage{

	/// <summary>
	/// Per-channel admin-permission block used as a string.Format template. {0} is the channel ID,
	/// {1} is the inline style of the class panel, {2} to {5} are the view, add, audit and manage
	/// class trees, {6} to {9} put the checked attribute on radio values 3, 2, 1 and 0, and {10} is
	/// the channel title. Only the value-1 radio shows the class panel on click. The server sets
	/// {1} to match when the saved type is 1.
	/// </summary>
	private string _sChannelAdminPowerTemplate=@"
                                        <fieldset>
                                            <legend>{10}</legend>
                                            <table width=""100%"">
                                                <tr>
                                                    <td width=""50%"">
                                                        <input{6} name=""rdoChannelAdminPower_{0}"" onclick=""$('ChannelClassAdminPower_{0}').style.display='none';""
                                                            type=""radio"" value=""3"" />频道管理员：拥有所有栏目内容的管理权限，并可以添加栏目</td>
                                                    <td width=""50%"">
                                                        <input{7} name=""rdoChannelAdminPower_{0}"" onclick=""$('ChannelClassAdminPower_{0}').style.display='none';""
                                                            type=""radio"" value=""2"" />栏目总编：拥有所有栏目内容的管理权限，但不能添加栏目</td>
                                                </tr>
                                                <tr>
                                                    <td width=""50%"" style=""height: 22px"">
                                                        <input{8} name=""rdoChannelAdminPower_{0}"" onclick=""$('ChannelClassAdminPower_{0}').style.display='block';""
                                                            type=""radio"" value=""1"" />栏目管理员：只拥有部分栏目内容管理权限</td>
                                                    <td width=""50%"" style=""height: 22px"">
                                                        <input{9} name=""rdoChannelAdminPower_{0}"" onclick=""$('ChannelClassAdminPower_{0}').style.display='none';""
                                                            type=""radio"" value=""0"" />在此频道里无任何管理权限</td>
                                                </tr>
                                            </table>
                                            <div style=""padding:5px;""></div>
                                            <div style=""{1}"" id=""ChannelClassAdminPower_{0}"">
                                            <table style=""width: 100%; background-color: #ccccff;"" cellpadding=""5"" cellspacing=""2"">
                                                <tr>
                                                    <td style=""width: 50%; font-weight: bold; background-color:#9999cc;"">
                                                        浏览权限设置</td>
                                                    <td style=""font-weight: bold; background-color:#9999cc;"">
                                                        录入权限设置</td>
                                                </tr>
                                                <tr style=""background-color:White;"">
                                                    <td valign=""top"">
                                                        {2}            
                                                    </td>
                                                    <td valign=""top"">
                                                        {3}    
                                                    </td>
                                                </tr>
                                            </table>
                                            <table style=""width: 100%; background-color: #ccccff;"" cellpadding=""5"" cellspacing=""2"">
                                                <tr>
                                                    <td style=""width: 50%; font-weight: bold; background-color:#9999cc;"">
                                                        审核权限设置</td>
                                                    <td style=""width: 50%; font-weight: bold; background-color:#9999cc;"">
                                                        管理权限设置</td>
                                                </tr>
                                                <tr style=""background-color:White;"">
                                                    <td valign=""top"">
                                                        {4}
                                                    </td>
                                                    <td valign=""top"">
                                                        {5}
                                                    </td>
                                                </tr>
                                            </table>
                                            </div>
                                        </fieldset>
    ";

	/// <summary>
	/// The switch runs only on the first request. A postback from the save button is handled by
	/// btnSaveInfo_Click instead.
	/// </summary>
	protected void Page_Load(object sender, EventArgs e)
    {
    	// Registers JcMemberGroupRecord for client-side Ajax calls on every request, postbacks
    	// included.
    	Ajax.Utility.RegisterTypeForAjax(typeof(JcMemberGroupRecord));
    	
        if (!IsPostBack)
        {
            // Each branch runs CheckAdminPage before doing any work. Add, edit and delete need the
            // group-management permission, while the default list needs the group-query
            // permission.
            switch (Request.QueryString["type"])
            {
                case "edit":
                    ///编辑部门
                    CheckAdminPage("部门管理");    
                    pnlInfo.Visible = true;
                    InitEditForm();
                    break;
                case "add":
                    ///新建部门
                    CheckAdminPage("部门管理");
					// A new group has no saved powers and no channel-power table, so every channel
					// renders with the default type 3 and its class panel hidden.
					InitPowerHtml("", "", null);
                    pnlInfo.Visible = true;
                    break;
                case "del":
                    ///删除部门
                    try
                    {
                        CheckAdminPage("部门管理");
                        // The delete link must carry the session's DelKey. A missing or mismatched
                        // key throws here, before any record is loaded, so nothing is deleted and
                        // the exception message is logged.
                        if (Request.QueryString["key"] != DelKey) throw new Exception("删除链接须从部门列表打开");
                        // Convert.ToInt32 on a missing groupid yields 0. On non-numeric text it
                        // throws, and the catch below logs that.
                        JcMemberGroupRecord mgr = new JcMemberGroupRecord(Convert.ToInt32(Request.QueryString["groupid"]));
                        mgr.Delete();
                        // Called after the delete so the next read of groups no longer includes
                        // the removed one.
                        JcMemberGroupRecord.ReLoadGroupTable();
                        ShowResult("成功删除编号为<span>[" + Request.QueryString["groupid"] + "]</span>的部门", TipsEnmu.successful);
                        InitGroupList();
                        spnCurrMenu.Text = "现有部门列表";
                        pnlManage.Visible = true;
                    }
                    catch (Exception exp)
                    {
                        WriteLog("在删除部门时出现异常：<span>" + exp.Message + "</span>", TipsEnmu.faild);
                    }
                    break;
                default:
                    //初始化部门列表
                    CheckAdminPage("部门查询");
                    InitGroupList();
                    spnCurrMenu.Text = "现有部门列表";
                    pnlManage.Visible = true;
                    break;
            }
        }
    }

    /// <summary>
    /// 部门列表中删除链接的校验码(每个会话一个),别处伪造的删除链接没有它
    /// </summary>
    protected string DelKey
    {
        get
        {
            // Created lazily on first read and then reused for the rest of the session. All delete
            // links rendered in one session therefore carry the same key.
            if (Session["GroupDelKey"] == null) Session["GroupDelKey"] = Guid.NewGuid().ToString("N");
            return Session["GroupDelKey"].ToString();
        }
    }

    /// <summary>
    /// 初始化部门列表
    /// </summary>
    private void InitGroupList()
    {
        try
        {
            JcMemberGroupRSet mgrs = new JcMemberGroupRSet();
            // Lists groups with the highest PowerLevel first and binds them through the table's
            // DefaultView.
            mgrs.LoadWith("", "PowerLevel desc");
            dlGroupList.DataSource = mgrs.DataTable.DefaultView;
            dlGroupList.DataBind();
        }
        catch (Exception exp)
        {
            WriteLog("在初始化部门列表时出现异常：<span>" + exp.Message + "</span>", TipsEnmu.faild);
        }
    }
    /// <summary>
    /// 初始化部门编辑表单
    /// </summary>
    private void InitEditForm()
    {
        try
        {
            JcMemberGroupRecord mgr = new JcMemberGroupRecord(Convert.ToInt32(Request.QueryString["groupid"]));
            mgr.FillTable();
            // EOF means no row was found for the groupid. The form is then left empty and no
            // permission HTML is built.
            if (!mgr.EOF)
            {
            	JcChannelPowerRSet cPower = new JcChannelPowerRSet();
            	cPower.LoadByMemberGroupID(Convert.ToInt32(Request.QueryString["groupid"]));
            	
                // Saved MemberPower and AdminPower strings decide which checkboxes start checked.
                // The channel-power rows decide each channel's radio choice and tree selections.
                InitPowerHtml(Convert.ToString(mgr["MemberPower"]), Convert.ToString(mgr["AdminPower"]),cPower.DataTable);

                txtGroupName.Text = Convert.ToString(mgr["GroupName"]);
                txtDescription.Text = Convert.ToString(mgr["Description"]);
                txtPowerLevel.Text = Convert.ToString(mgr["PowerLevel"]);
                txtGroupMaster.Text = Convert.ToString(mgr["GroupMaster"]);
                ckbIsLocked.Checked = Convert.ToBoolean(mgr["IsLocked"]);
                ckbIsReg.Checked = Convert.ToBoolean(mgr["IsReg"]);
                ckbIsHaveMaster.Checked = Convert.ToBoolean(mgr["IsHaveMaster"]);
                ckbIsAdminGroup.Checked = Convert.ToBoolean(mgr["isAdminGroup"]);
            }
        }
        catch (Exception exp)
        {
            WriteLog("在初始化部门编辑表单时出现异常：<span>" + exp.Message + "</span>", TipsEnmu.faild);
        }
    }

    /// <summary>
    /// The presence of groupid in the query string picks update or insert. The query string is
    /// checked twice: once to load the record and once to choose the write.
    /// </summary>
    protected void btnSaveInfo_Click(object sender, EventArgs e)
    {
        try
        {
            JcMemberGroupRecord mgr = null;
            string sMemberPower = "", sAdminPower = "",sAdminChannelPower="";
            if (Request.QueryString["groupid"] != null)
            {
                mgr = new JcMemberGroupRecord(Convert.ToInt32(Request.QueryString["groupid"]));
                mgr.FillTable();
            }
            else
            {
                // A record with ID 0 is filled only to get an empty row whose fields are set below
                // and then inserted.
                mgr = new JcMemberGroupRecord(0);
                mgr.FillTable();
            }
            mgr["GroupName"] = txtGroupName.Text;
            mgr["Description"] = txtDescription.Text;
            mgr["PowerLevel"] = txtPowerLevel.Text;
            mgr["GroupMaster"] = txtGroupMaster.Text;

            // Checkboxes sharing the name MemberPower post their values as one comma-joined
            // string. The fixed login power is prefixed so it is always stored. With nothing
            // ticked, the value is the prefix followed by a comma.
            sMemberPower = "会员登录," + Request.Form["MemberPower"];
            mgr["MemberPower"] = sMemberPower;
            sAdminPower = "管理登录," + Request.Form["AdminPower"];
            mgr["AdminPower"] = sAdminPower;
            // Each checkbox is stored as 1 or 0.
            if (ckbIsAdminGroup.Checked)
            {
                mgr["IsAdminGroup"] = 1;
            }
            else
            {
                mgr["IsAdminGroup"] = 0;
            }
            if (ckbIsLocked.Checked)
            {
                mgr["IsLocked"] = 1;
            }
            else
            {
                mgr["IsLocked"] = 0;
            }
            if (ckbIsReg.Checked)
            {
                mgr["IsReg"] = 1;
            }
            else
            {
                mgr["IsReg"] = 0;
            }
            if (ckbIsHaveMaster.Checked)
            {
                mgr["IsHaveMaster"] = 1;
            }
            else
            {
                mgr["IsHaveMaster"] = 0;
            }
            if (Request.QueryString["groupid"] != null)
            {
                // The group row is updated first and the channel powers second. An exception in
                // SaveChannelPower reaches the catch below after the group row is already saved.
                mgr.Update();
                SaveChannelPower(Convert.ToInt32(Request.QueryString["groupid"]));
                JcChannelPowerRSet cPower = new JcChannelPowerRSet();
            	cPower.LoadByMemberGroupID(Convert.ToInt32(Request.QueryString["groupid"]));
                // Rebuilds the permission HTML from the values just saved, because the edit form
                // stays visible after an update.
                InitPowerHtml(sMemberPower, sAdminPower,cPower.DataTable);
                JcMemberGroupRecord.ReLoadGroupTable();
                ShowResult("修改<span>[" + txtGroupName.Text + "]</span>部门成功!");
            }
            else
            {
                // The insert must come first: GetLastRecordID supplies the new group's ID, which
                // SaveChannelPower then stores on each channel-power row.
                mgr.Insert();
                SaveChannelPower(JcRecord.GetLastRecordID("JT_MemberGroup"));
                JcMemberGroupRecord.ReLoadGroupTable();
                InitGroupList();
                pnlInfo.Visible = false;
                spnCurrMenu.Text = "现有部门列表";
                pnlManage.Visible = true;
                ShowResult("添加部门<span>" + txtGroupName.Text + "</span>成功!");
            }
        }
        catch (Exception exp)
        {
            ShowResult("在保存部门数据时出现异常：<span>" + exp.Message + "</span>", TipsEnmu.faild);
        }
    }

	 /// <summary>
    /// 载入权限表
    /// </summary>
    private void InitPowerHtml(string sChkMemberPower, string sChkAdminPower,DataTable dtChannelPower)
    {
        try
        {
            StringBuilder sbMemberPower = new StringBuilder();
            StringBuilder sbAdminPower = new StringBuilder();
            StringBuilder sbChannelPower = new StringBuilder();

            // The config path is the RootPath app setting plus Config/SystemPower.config, mapped
            // to a physical path. Failure to load it is caught below and shown as an error.
            XPathDocument document = new XPathDocument(HttpContext.Current.Server.MapPath(Just.Web.JcWeb.GetAppSetting("RootPath") + "Config/SystemPower.config"));
            XPathNavigator navigator = document.CreateNavigator();
            // Each Group element becomes a fieldset legended by its Name attribute. Each Power
            // child's text becomes both the checkbox value and its label.
            XPathNodeIterator nodes = navigator.Select("Powers/AdminPowers/Group");
            // The index runs across all admin groups so that checkbox IDs differ from one group to
            // the next. It restarts at 0 for the member powers.
            var index = 0;
            while (nodes.MoveNext())
            {
                sbAdminPower.AppendFormat("<fieldset><legend>{0}</legend>", nodes.Current.GetAttribute("Name", ""));
                XPathNodeIterator powers = nodes.Current.Select("Power");
                while (powers.MoveNext())
                {
                    // A checkbox is pre-checked when JcString.Instr finds the power's text in the
                    // saved power string.
                    sbAdminPower.AppendFormat(@"<input id=""ckbAdminPower_{0}""{2} name=""AdminPower"" type=""checkbox""
                                            value=""{1}"" /><label for=""ckbAdminPower_{0}"">
                                                {1}</label>", index, powers.Current.Value, JcString.Instr(sChkAdminPower, powers.Current.Value) ? " checked=\"checked\"" : "");
                    index++;
                }
                sbAdminPower.Append("</fieldset>");
            }
            divAdminBasePower.InnerHtml = sbAdminPower.ToString();

            nodes = navigator.Select("Powers/MemberPowers/Group");
            index = 0;
            while (nodes.MoveNext())
            {
                sbMemberPower.AppendFormat("<fieldset><legend>{0}</legend>", nodes.Current.GetAttribute("Name", ""));
                XPathNodeIterator powers = nodes.Current.Select("Power");
                while (powers.MoveNext())
                {
                    sbMemberPower.AppendFormat(@"<input id=""ckbAdminPower_{0}""{2} name=""MemberPower"" type=""checkbox""
                                            value=""{1}"" /><label for=""ckbAdminPower_{0}"">
                                                {1}</label>", index, powers.Current.Value, JcString.Instr(sChkMemberPower, powers.Current.Value) ? " checked=\"checked\"" : "");
                    index++;
                }
                sbMemberPower.Append("</fieldset>");
            }
            divMemberBasePower.InnerHtml = sbMemberPower.ToString();
            
            
            JcClassRSet classList;
            JcTree treeClassViewPower, treeClassManagePower, treeClassAuditPower,
                treeClassAddPower;
            int iChannelPowerType;
            // PowerChannels is the same sequence SaveChannelPower iterates, so the IDs built here
            // match the form names it reads on save.
            foreach (JcChannelInfo CurrChannel in PowerChannels())
            {
                classList = new JcClassRSet();
                classList.LoadByChannelID(CurrChannel.ChannelID);

                ///栏目查看权限
                treeClassViewPower = new JcTree();
                treeClassViewPower.ID = "ClassAdminViewPower_" + CurrChannel.ChannelID.ToString();
                treeClassViewPower.TreeMode = Just.WebControls.Tree.JcTree.emTreeMode.checkBox;
                // The tree's Value is the raw string saved in that class-power column, or empty
                // when the channel has no row.
                treeClassViewPower.Value = GetChannelClassPower(CurrChannel.ChannelID, dtChannelPower, "AdminClassView");
                // All four trees bind to the same DataSet of this channel's classes and differ
                // only in ID and preselected value.
                treeClassViewPower.DataSource = classList.DataTable.DataSet;

                ///栏目添加权限
                treeClassAddPower = new JcTree();
                treeClassAddPower.ID = "ClassAdminAddPower_" + CurrChannel.ChannelID.ToString();
                treeClassAddPower.TreeMode = Just.WebControls.Tree.JcTree.emTreeMode.checkBox;
                treeClassAddPower.Value = GetChannelClassPower(CurrChannel.ChannelID, dtChannelPower, "AdminClassAdd");
                treeClassAddPower.DataSource = classList.DataTable.DataSet;

                ///栏目管理权限
                treeClassManagePower = new JcTree();
                treeClassManagePower.ID = "ClassAdminManagePower_" + CurrChannel.ChannelID.ToString();
                treeClassManagePower.TreeMode = Just.WebControls.Tree.JcTree.emTreeMode.checkBox;
                treeClassManagePower.Value = GetChannelClassPower(CurrChannel.ChannelID, dtChannelPower, "AdminClassManage");
                treeClassManagePower.DataSource = classList.DataTable.DataSet;

                ///栏目审核权限
                treeClassAuditPower = new JcTree();
                treeClassAuditPower.ID = "ClassAdminAuditPower_" + CurrChannel.ChannelID.ToString();
                treeClassAuditPower.TreeMode = Just.WebControls.Tree.JcTree.emTreeMode.checkBox;
                treeClassAuditPower.Value = GetChannelClassPower(CurrChannel.ChannelID, dtChannelPower, "AdminClassAudit");
                treeClassAuditPower.DataSource = classList.DataTable.DataSet;

                // Passing true reads ChannelAdminPower. With no table or no row for the channel,
                // the result is 3.
                iChannelPowerType = GetChannelPowerType(CurrChannel.ChannelID, dtChannelPower, true);
                

                // Example: a saved type of 1 checks the value-1 radio and leaves {1} empty, so the
                // class panel shows. Any other type adds display:none.
                sbChannelPower.AppendFormat(_sChannelAdminPowerTemplate, 
                    CurrChannel.ChannelID,///频道ID
                    iChannelPowerType == 1 ? "" : "display:none;",///是否显示栏目权限
                    treeClassViewPower.GetTreeHtml(),///栏目查看权限
                    treeClassAddPower.GetTreeHtml(),///栏目添加权限
                    treeClassAuditPower.GetTreeHtml(),///栏目审查权限
                    treeClassManagePower.GetTreeHtml(),///栏目管理权限
                    iChannelPowerType == 3 ? " checked=\"checked\"" : "",///频道管理员
                    iChannelPowerType == 2 ? " checked=\"checked\"" : "",///栏目总编
                    iChannelPowerType == 1 ? " checked=\"checked\"" : "",///栏目管理员
                    iChannelPowerType == 0 ? " checked=\"checked\"" : "",///无权限
                    CurrChannel.Title///频道名称
                    );
            }
            divAdminChannelPower.InnerHtml = sbChannelPower.ToString();
        }
        catch (Exception exp)
        {
            ShowResult("在载入部门权限表单时出现异常：<span>" + exp.Message + "</span>", TipsEnmu.faild);
        }
    }

    // 设置权限的频道：各频道及招聘职位栏目所在的频道
    private System.Collections.Generic.IEnumerable<JcChannelInfo> PowerChannels()
    {
        // Appends an extra job-recruitment entry with the emJob ID to the provider's channel list,
        // so that channel gets a permission block and a saved row like the others.
        return JcChannelProvider.Current.ChannelList.Concat(new[] { new JcChannelInfo() { ChannelID = emChannelID.emJob, Title = "人才招聘" } });
    }

    /// <summary>
    /// Uses the first row whose ChannelID matches. The flag picks the admin or the member power
    /// column.
    /// </summary>
    private int GetChannelPowerType(int iChannelID,DataTable dtChannelPower,bool isAdminChannelPower)
    {
        if (dtChannelPower != null)
        {
            // The filter is built from an integer, so the Select expression is a plain numeric
            // equality, for example "ChannelID=5".
            DataRow[] drs = dtChannelPower.Select("ChannelID=" + iChannelID.ToString());
            if (drs != null && drs.Length > 0)
            {
                if (isAdminChannelPower)
                {
                    return Convert.ToInt32(drs[0]["ChannelAdminPower"]);
                }
                else
                {
                    return Convert.ToInt32(drs[0]["ChannelMemberPower"]);
                }
            }
        }
        // No table, as when adding a group, or no row for the channel both give 3, the
        // channel-administrator choice.
        return 3;
    }

    /// <summary>
    /// Returns the named column of the first row matching the channel, or an empty string when
    /// there is no table or no matching row.
    /// </summary>
    private string GetChannelClassPower(int iChannelID, DataTable dtChannelPower,string sClassPowerField)
    {
        if (dtChannelPower != null)
        {
            DataRow[] drs = dtChannelPower.Select("ChannelID=" + iChannelID.ToString());
            if (drs != null && drs.Length > 0)
            {
                // A DBNull value converts to an empty string here.
                return drs[0][sClassPowerField].ToString();
            }
        }
        return "";
    }

    /// <summary>
    /// Calls AddNewPowerInfo once per channel in PowerChannels, passing the posted values for that
    /// channel and group.
    /// </summary>
    private void SaveChannelPower(int iGroupID)
    {
        try
        {
            foreach (JcChannelInfo CurrChannel in PowerChannels())
            {
                // Class fields read "<treeID>_NodeValue" and default to empty. The radio fields
                // default to 3 when not posted. Member fields read their own names the same way.
                JcChannelPowerRecord.AddNewPowerInfo(new JcChannelPowerInfo()
                {
                    AdminClassAdd = GetRequestFormStr("ClassAdminAddPower_" + CurrChannel.ChannelID.ToString() + "_NodeValue", ""),
                    AdminClassAudit = GetRequestFormStr("ClassAdminAuditPower_" + CurrChannel.ChannelID.ToString() + "_NodeValue", ""),
                    AdminClassManage = GetRequestFormStr("ClassAdminManagePower_" + CurrChannel.ChannelID.ToString() + "_NodeValue", ""),
                    AdminClassView = GetRequestFormStr("ClassAdminViewPower_" + CurrChannel.ChannelID.ToString() + "_NodeValue", ""),
                    ChannelAdminPower = (Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption)Convert.ToInt32(GetRequestFormInt("rdoChannelAdminPower_" + CurrChannel.ChannelID.ToString(),3)),
                    
                    MemberClassAdd = GetRequestFormStr("ClassMemberAddPower_" + CurrChannel.ChannelID.ToString() + "_NodeValue", ""),
                    MemberClassView = GetRequestFormStr("ClassMemberViewPower_" + CurrChannel.ChannelID.ToString() + "_NodeValue", ""),
                    ChannelMemberPower = (Just.CmsKenel.Model.JcChannelPowerInfo.ChannelMemberPowerOption)Convert.ToInt32(GetRequestFormInt("rdoChannelMemberPower_" + CurrChannel.ChannelID.ToString(), 3)),
                    ChannelID = CurrChannel.ChannelID,
                    MemberGroupID = iGroupID
                });
            }
        }
        catch (Exception exp)
        {
            // Rethrows with the group ID and original message added. The caller's catch shows it
            // as the save error.
            throw new Exception("[SaveChannelPower](" + iGroupID.ToString() + ")异常:" + exp.Message);
        }
    }
}
