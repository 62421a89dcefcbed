/*
 * This page is the admin screen for one channel's software records. Page_Load checks channel admin
 * power, applies the channel's custom layout and registers the page for Ajax calls. It then fills
 * the class and read-permission drop-downs and uses the "type" query value to show the edit panel
 * or the paged management list, deleting one record first when type is "del". The caller's
 * ChannelAdminPower sets the scope: FullAdmin and Manager work on every class of the channel,
 * while other levels are limited to the class lists AdminClassAdd, AdminClassManage or
 * AdminClassAudit. btnSaveSoft_Click writes the form into a JcSoftRecord, replaces the download
 * URLs through AddDownUrl and can build static HTML. btnBatchManage_Click and the Ajax method
 * CheckSoft change status flags, and InitSoftList rebuilds the list on every path that shows it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Soft;
using Just.CmsKenel.DAL.Utility;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.Model;
using Just.CmsKenel.Html;
using Just.DataBase;



namespace RalviRio.Admin
{
    /// <summary>
    /// 中心管理 -> 软件管理
    /// 
    /// 用于管理软件数据
    /// </summary>
    public partial class Admin_Soft : JcPage
    {
        /// <summary>
        /// Display style name; starts as "Common" and is replaced in Page_Load whenever the query
        /// string carries a style value.
        /// </summary>
        protected string sStyle = "Common";

        /// <summary>
        /// Order matters here: the power check runs first, then the custom layout. If the layout
        /// fails, the method returns before Ajax registration and before any list or drop-down is
        /// bound.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // 检查频道管理权限
            CheckAdminChannelPower();

            // 隐藏频道ID标识
            hidChannelID.Value = ChannelID.ToString();

            // 载入自定义表单配置
            try
            {
                // Both calls use the AdminChannel layout option for the current ChannelID; either
                // one throwing ends Page_Load with an error message.
                SetCustomLayout(JcLayoutOption.AdminChannel, ChannelID);
                HiddenLayoutButton(JcLayoutOption.AdminChannel, ChannelID);
            }
            catch (Exception ext)
            {
                // The exception message is shown with the channel name so the failing channel can
                // be identified from the message alone.
                ShowResult("载入频道[" + ChannelName + "]自定义表单配置时出现异常:" + ext.Message, JalbeDex.Base.JMessageBoardType.Error);
                return;
            }

            // 隐藏ajax回传数据显示
            HideResult();

            // 注册页面为 ajax页面。此命令一定要放置在所有绑定数据的尖端。
            Ajax.Utility.RegisterTypeForAjax(typeof(Admin_Soft));

            // 载入页面控件
            try
            {
                // Two sets are needed because restricted admins may add into one group of classes
                // (AdminClassAdd) but search another (AdminClassManage); FullAdmin and Manager use
                // only classSet for both lists.
                JcClassRSet classSet = new JcClassRSet();
                JcClassRSet classSet2 = new JcClassRSet();

                // 载入管理的软件分类列表
                switch (ChannelClassAdminPower.ChannelAdminPower)
                {
                    case JcChannelPowerInfo.ChannelAdminPowerOption.FullAdmin:
                    case JcChannelPowerInfo.ChannelAdminPowerOption.Manager:
                        // 网站管理员或频道字段管理员 载入 频道全部分类
                        classSet.LoadByChannelID(ChannelID);
                        // Full-rights admins get the same full class list in both the edit form
                        // and the search filter.
                        this.ddlSoftClass.DataSource = classSet.DataTable.DataSet;
                        this.ddlSearchClass.DataSource = classSet.DataTable.DataSet;
                        break;
                    default:
                        // 其他情况，根据管理权限载入软件分类
                        classSet.LoadByChannelID(ChannelID, ChannelClassAdminPower.AdminClassAdd);
                        classSet2.LoadByChannelID(ChannelID, ChannelClassAdminPower.AdminClassManage);
                        this.ddlSoftClass.DataSource = classSet.DataTable.DataSet;
                        this.ddlSearchClass.DataSource = classSet2.DataTable.DataSet;
                        break;
                }

                // 当是html页面时，载入页面控件设置
                if (JcChannelProvider.Current.GetChannelInfo(ChannelID).IsCreateHtml == 1)
                {
                    // When the channel's IsCreateHtml equals 1, the make-HTML box starts checked
                    // and the HTML build options are shown; any other value leaves both at their
                    // markup defaults.
                    this.ckbIsMakeHtml.Checked = true;
                    this.divHtmlBuild.Visible = true;
                }

                // 绑定需要阅读权限
                this.ddlNeedPower.DataSource = JcGlobalMessage.GetMessage().GroupTable;
                this.ddlNeedPower.DataTextField = "GroupName";
                this.ddlNeedPower.DataValueField = "ID";
                this.ddlNeedPower.DataBind();

                // 设置外部HTML地址显示
                this.ckbIsExternal.Attributes.Add("onclick", "ShowExternalUrl(this, '" + this.txtHtmlPath.ClientID + "','" + this.trContent.ClientID + "');");


                // Any non-null style value replaces the default, with no check against known
                // styles.
                if (Request.QueryString["style"] != null)
                {
                    // 试图切换显示风格
                    sStyle = Request.QueryString["style"];
                }

                // 执行管理页面回传事件  软件搜索
                if (Page.IsPostBack && "manage".Equals(Request.QueryString["type"]))
                {
                    // Any postback whose URL carries type=manage rebuilds the list from the posted
                    // search controls instead of the query string. This runs before the button
                    // click handlers fire.
                    this.InitSoftList(true);
                }

                // 框架无回传事件
                if (!Page.IsPostBack)
                {
                    // 根据不同的页面情况初始化页面
                    switch (Request.QueryString["type"])
                    {
                        // New record: the form is pre-filled with the current member, the current
                        // time and checked status, and no SoftID is involved.
                        case "add":     // 添加软件

                            // 将当前会员登录ID，写入作者参数
                            this.spnAdder.Text = JcMemberRecord.GetLoginInfo().MemberID;
                            // The author field defaults to the logged-in member ID, which the user
                            // may overwrite before saving.
                            this.txtAuthor.Text = this.spnAdder.Text;

                            // 将当前时间写入添加时间参数
                            this.jdsAddTime.Value = System.DateTime.Now.ToString();

                            // 默认设置
                            this.ckbIsChecked.Checked = true;

                            // 全HTML风格
                            if (JcGlobalMessage.GetMessage().PageType.Equals("html")) this.ckbIsMakeHtml.Checked = true;

                            // 显示编辑面板
                            this.pnlSoftInfo.Visible = true;
                            break;

                        // Edit loads the record named by the SoftID query value; if that value is
                        // absent, InitEditForm leaves the form empty but the panel is still shown.
                        case "edit":    // 编辑软件

                            // 初始化编辑表单
                            this.InitEditForm();

                            // 显示编辑面板
                            this.pnlSoftInfo.Visible = true;
                            break;

                        // "special" makes no panel visible, so the page renders with neither the
                        // edit nor the list panel.
                        case "special":
                            break;

                        // Single delete driven by the SoftID query value. intDel holds the
                        // affected count: above 0 means success, and 0 produces the "already
                        // deleted" message.
                        case "del":     // 页面删除，当选择查看列表有此情況

                            // 声明结果
                            int intDel = 0;

                            // 同时拥有审核和管理权限
                            if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.FullAdmin || ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.Manager)
                            {
                                // 实例化分类
                                JcSoftRecord rsDel = new JcSoftRecord(Convert.ToInt32(Request.QueryString["SoftID"]));
                                // Full-rights admins delete the record directly. Other levels go
                                // through DeleteByClassID with their AdminClassManage list. A
                                // missing SoftID converts to 0, and a non-numeric one throws and
                                // is written to the error log by the outer catch.
                                intDel = rsDel.Delete();
                            }
                            else
                            {
                                // 删除
                                intDel = JcSoftRecord.DeleteByClassID(Convert.ToInt32(Request.QueryString["SoftID"]), ChannelClassAdminPower.AdminClassManage);
                            }

                            // 显示操作结果提示
                            if (intDel > 0)
                            {
                                // 发送成功提示
                                ShowResult("成功删除ID为<span>[" + Request.QueryString["SoftID"] + "]</span>的" + ChannelName, JalbeDex.Base.JMessageBoardType.Yes);
                            }
                            else
                            {
                                // 发送失败提示
                                ShowResult("删除ID为<span>[" + Request.QueryString["SoftID"] + "]</span>的" + ChannelName + "失败，选定的" + ChannelName + "已经被删除");
                            }

                            // 重新载入软件数据列表
                            this.InitSoftList(false);

                            // 显示数据管理面板
                            this.pnlSoftManage.Visible = true;
                            // After a delete the list is rebuilt from the remaining query values,
                            // so any filters in the delete URL still apply.
                            break;

                        // Missing or unknown type values fall through to the management list.
                        default:

                            // 重新载入软件数据列表
                            this.InitSoftList(false);

                            // 显示数据管理面板
                            this.pnlSoftManage.Visible = true;
                            break;
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ext)
            {
                // 写入系统错误日志
                WriteLog("在载入" + ChannelName + "中心管理页面时出现异常：<span>" + ext.Message + "</span>", JalbeDex.Base.JMessageBoardType.Error);
            }
        }

        /// <summary>
        /// 查找软件列表
        /// </summary>
        /// <param name="isSearchPost">是否为搜索回传提交</param>
        private void InitSoftList(bool isSearchPost)
        {
            // -1 means "no filter" for every status flag and for the class ID; keyword "" and
            // Title type are the search defaults.
            try
            {
                // 声明软件搜索参数
                int iStatus = -1, iIsTop = -1, iIsCommend = -1, iIsHot = -1, intClassID = -1;
                string sKeyWord = "";
                JcSoftRSet.SearchOptions byType = JcSoftRSet.SearchOptions.Title;

                // 搜索回传
                if (isSearchPost)
                {
                    // The three radios map to status -1 (all), 1 (checked) and 0 (not checked); if
                    // none is checked, status stays -1.
                    if (this.rdoAll.Checked) iStatus = -1;
                    if (this.rdoChecked.Checked) iStatus = 1;
                    if (this.rdoNotChecked.Checked) iStatus = 0;

                    // An unchecked flag box leaves the flag at -1 rather than 0, so the search
                    // form can require a flag to be set but never to be unset.
                    if (this.ckbSearchIsCommend.Checked) iIsCommend = 1;
                    if (this.ckbSearchIsHot.Checked) iIsHot = 1;
                    if (this.ckbSearchIsTop.Checked) iIsTop = 1;

                    // An empty keyword box leaves the keyword as "", which is passed on to
                    // SearchSoft.
                    if (this.txtSearchKeyword.Text.Length > 0) sKeyWord = this.txtSearchKeyword.Text;
                    // GetSearchType turns the posted type name into a SearchOptions value, which
                    // is later written into pager links via ToString.
                    byType = JcSoftRSet.GetSearchType(this.ddlSearchKeywordType.SelectedValue);

                    // "-1" is the "all classes" entry; any other value is parsed as an integer,
                    // and a non-numeric value throws into the catch below.
                    if (!this.ddlSearchClass.Value.Equals("-1"))
                    {
                        intClassID = Convert.ToInt32(ddlSearchClass.Value);
                    }
                }
                else
                {
                    // 不是搜索回传
                    iStatus = GetRequestInt("isChecked", -1);
                    iIsTop = GetRequestInt("isTop", -1);
                    iIsCommend = GetRequestInt("isCommend", -1);
                    iIsHot = GetRequestInt("isHot", -1);
                    sKeyWord = GetRequestString("keyword", "");
                    intClassID = GetRequestInt("ClassID", -1);
                    // The non-search path reads the values that LinkPath writes. A pager or delete
                    // link therefore reproduces the same filter, and the rest of this branch
                    // copies those values back into the search controls.
                    byType = JcSoftRSet.GetSearchType(GetRequestString("SearchType", "Title"));

                    // Status 0 or 1 selects the matching radio; -1 or any other number selects
                    // "all".
                    switch (iStatus)
                    {
                        case 0:
                            rdoNotChecked.Checked = true;
                            break;
                        case 1:
                            rdoChecked.Checked = true;
                            break;
                        default:
                            rdoAll.Checked = true;
                            break;
                    }
                    // Only the value 1 ticks a box; -1 and any other number leave it clear.
                    this.ckbSearchIsHot.Checked = (iIsHot == 1) ? true : false;
                    this.ckbSearchIsCommend.Checked = (iIsCommend == 1) ? true : false;
                    this.ckbSearchIsTop.Checked = (iIsTop == 1) ? true : false;
                    this.txtSearchKeyword.Text = sKeyWord;
                    // With no class filter this sets "-1", the "all classes" entry.
                    this.ddlSearchClass.Value = intClassID.ToString();
                    // This uses the raw SearchType text (default "Title") rather than byType, so
                    // an unrecognised name is written back as it was sent.
                    this.ddlSearchKeywordType.SelectedValue = GetRequestString("SearchType", "Title");
                }

                // 搜索软件数据
                JcSoftRSet rs = new JcSoftRSet();
                // The list is paged at 20 rows per page.
                rs.AllowPaging = true;
                rs.PageSize = 20;
                // A missing Page value converts to 0, and a non-numeric one throws and is reported
                // through ShowResult.
                rs.Page = Convert.ToInt32(Request.QueryString["Page"]);

                // 将根据管理权限搜索分类数据
                // 同时拥有审核和管理权限
                if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.FullAdmin || ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.Manager)
                {
                    // 本频道全部分类
                    rs.SearchSoft(ChannelID, sKeyWord, byType, "", intClassID, iStatus, iIsTop, iIsHot, iIsCommend, Just.CmsKenel.DAL.Soft.JcSoftRSet.OrderOptions.Default);
                }
                else
                {
                    // 根据管理项搜索
                    rs.SearchSoft(ChannelID, sKeyWord, byType, ChannelClassAdminPower.AdminClassManage, intClassID, iStatus, iIsTop, iIsHot, iIsCommend, Just.CmsKenel.DAL.Soft.JcSoftRSet.OrderOptions.Default);
                }

                // 绑定数据源
                this.dlSoftList.DataSource = rs.DataSource;
                // The grid binds to whatever page the record set returned after SearchSoft.
                this.dlSoftList.DataBind();

                // 设置分页控件参数
                this.pbSoft.Page = rs.Page;
                // The pager takes the page number and count from the record set after the search,
                // not from the request.
                this.pbSoft.PageCount = rs.PageCount;
                // The link carries every filter so the next page can rebuild it without a
                // postback. For example, the default list gives
                // SearchType=Title&keyword=&isChecked=-1&isTop=-1&isCommend=-1&isHot=-1&ClassID=-1
                // followed by ChannelID.
                this.pbSoft.LinkPath = "Admin_Soft.aspx?type=manage&SearchType=" + byType.ToString() + "&keyword=" + sKeyWord + "&isChecked=" + iStatus.ToString() + "&isTop=" + iIsTop.ToString() + "&isCommend=" + iIsCommend.ToString() + "&isHot=" + iIsHot.ToString() + "&ClassID=" + intClassID.ToString() + "&ChannelID=" + ChannelID.ToString();
            }
            catch (Exception ext)
            {
                // 发送异常提示
                ShowResult("在载入" + ChannelName + "管理列表时出现异常：<span>" + ext.Message + "</span>", JalbeDex.Base.JMessageBoardType.Error);
            }
        }

        /// <summary>
        /// 初始化编辑表单
        /// </summary>
        private void InitEditForm()
        {
            // Any exception while loading hides the save button, so a partly filled form cannot be
            // saved over the record.
            try
            {
                // 软件ID
                if (Request.QueryString["SoftID"] != null)
                {
                    // FillTable loads the record's fields; the indexer reads below depend on it.
                    JcSoftRecord rs = new JcSoftRecord(System.Convert.ToInt32(Request.QueryString["SoftID"]));
                    rs.FillTable();

                    // 初始化数据
                    this.txtSoftContent.Value = Convert.ToString(rs["Content"]);
                    this.txtDescription.Text = Convert.ToString(rs["Description"]);
                    this.txtHits.Text = Convert.ToString(rs["Hits"]);
                    this.txtHtmlPath.Text = Convert.ToString(rs["HtmlPath"]);
                    this.txtKeyword.Text = Convert.ToString(rs["Keywords"]);
                    this.txtAuthor.Text = Convert.ToString(rs["Author"]);
                    this.txtComefrom.Text = Convert.ToString(rs["Comefrom"]);
                    this.txtMiniPicture.Text = Convert.ToString(rs["MiniPicture"]);
                    this.txtNeedMoney.Text = Convert.ToString(rs["NeedMoney"]);
                    this.txtTitle.Text = Convert.ToString(rs["Title"]);

                    // The class list was given its data source in Page_Load, and the record's
                    // ClassID is selected among those values.
                    this.ddlSoftClass.Value = Convert.ToString(rs["ClassID"]);
                    // ddlNeedPower has already been bound, so a NeedPower value that matches no
                    // group ID makes SelectedValue throw, which lands in the catch and hides the
                    // save button.
                    this.ddlNeedPower.SelectedValue = Convert.ToString(rs["NeedPower"]);
                    this.ddlRank.SelectedValue = Convert.ToString(rs["SoftRank"]);
                    this.ddlTitleColor.Value = Convert.ToString(rs["TitleColor"]);
                    this.ddlTitleFontFace.Value = Convert.ToString(rs["TitleFontFace"]);
                    this.txtOperatingSystem.Text = Convert.ToString(rs["OperatingSystem"]);
                    this.txtSoftSize.Text = Convert.ToString(rs["SoftSize"]);
                    this.txtDemoUrl.Text = Convert.ToString(rs["DemoUrl"]);

                    // For external records the path box is enabled and the content row hidden, the
                    // same layout ShowExternalUrl gives on the client; other records keep the
                    // markup defaults.
                    if (Convert.ToBoolean(rs["IsExternal"]))
                    {
                        ckbIsExternal.Checked = true;
                        txtHtmlPath.Enabled = true;
                        trContent.Style.Add(HtmlTextWriterStyle.Display, "none");
                    }

                    // Flags are read with Convert.ToBoolean, so stored 0/1 values map to
                    // unchecked/checked.
                    this.ckbIsChecked.Checked = Convert.ToBoolean(rs["isChecked"]);
                    this.ckbIsCommend.Checked = Convert.ToBoolean(rs["isCommend"]);
                    this.ckbIsHot.Checked = Convert.ToBoolean(rs["IsHot"]);
                    this.ckbIsTop.Checked = Convert.ToBoolean(rs["IsTop"]);

                    this.jdsAddTime.Value = Convert.ToString(rs["AddTime"]);
                    // The original adder is shown but never written back on update; only insert
                    // sets Adder.
                    this.spnAdder.Text = Convert.ToString(rs["Adder"]);
                    this.ddlCopyrightType.SelectedValue = Convert.ToString(rs["CopyrightType"]);
                    this.ddlSoftLanguage.SelectedValue = Convert.ToString(rs["SoftLanguage"]);
                    this.ddlSoftType.SelectedValue = Convert.ToString(rs["SoftType"]);
                    this.txtDecompressPassword.Text = Convert.ToString(rs["DecompressPassword"]);
                    // Download-count text comes from the record and is saved back as entered.
                    this.txtDownTimes.Text = Convert.ToString(rs["DownTimes"]);

                    // 查找软件连接
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // Download links are stored per channel and record, so both ChannelID and
                    // SoftID select them.
                    JcExtentUrlRSet rsUrl = new JcExtentUrlRSet();
                    rsUrl.LoadWithChannel(ChannelID, System.Convert.ToInt32(Request.QueryString["SoftID"]));
                    // With no stored links, one blank row is emitted, with the default
                    // local-download title and an empty URL.
                    if (rsUrl.EOF)
                    {
                        // 加载一个空的地址框
                        sb.AppendFormat("<div class=\"SingleModule\"><input type=\"text\" name=\"txtNewDownTitle\" value=\"{0}\" class=\"dataInput\" style=\"width:80px;\" /> <input type=\"text\" name=\"txtNewDownUrl\" class=\"dataInput\" value=\"{1}\" /> <img src=\"../skin/just/icon/folder.gif\" alt=\"选择软件\" class=\"btnIcon\" onclick=\"SelectFile(this.parentNode.getElementsByTagName('INPUT')[1])\" />&nbsp;<input id=\"btnNewOption\" type=\"button\" value=\"增加选项框\" onclick=\"AddNewDownUrl(this.parentNode.parentNode)\" /></div>", "本地下载", "");
                    }
                    // The first stored link gets the same layout as the blank row, including the
                    // add-option button. Title and path are HTML-encoded because they go into
                    // attribute values.
                    if (rsUrl.MoveNext())
                    {
                        // 添加第一个强制节点
                        sb.AppendFormat("<div class=\"SingleModule\"><input type=\"text\" name=\"txtNewDownTitle\" value=\"{0}\" class=\"dataInput\" style=\"width:80px;\" /> <input type=\"text\" name=\"txtNewDownUrl\" class=\"dataInput\" value=\"{1}\" /> <img src=\"../skin/just/icon/folder.gif\" alt=\"选择软件\" class=\"btnIcon\" onclick=\"SelectFile(this.parentNode.getElementsByTagName('INPUT')[1])\" />&nbsp;<input id=\"btnNewOption\" type=\"button\" value=\"增加选项框\" onclick=\"AddNewDownUrl(this.parentNode.parentNode)\" /></div>", HttpUtility.HtmlEncode(rsUrl["UrlTitle"].ToString()), HttpUtility.HtmlEncode(rsUrl["UrlPath"].ToString()));
                    }
                    // Every later link gets a delete icon instead of the add button, so the first
                    // row always stays in the form.
                    while (rsUrl.MoveNext())
                    {
                        sb.AppendFormat("<div class=\"SingleModule\"><input type=\"text\" name=\"txtNewDownTitle\" value=\"{0}\" class=\"dataInput\" style=\"width:80px\" /> <input type=\"text\" name=\"txtNewDownUrl\" class=\"dataInput\" value=\"{1}\" /> <img src=\"../skin/just/icon/folder.gif\" alt=\"选择软件\" class=\"btnIcon\" onclick=\"SelectFile(this.parentNode.getElementsByTagName('INPUT')[1])\" /> <img src=\"../skin/just/icon/del.gif\" alt=\"点击删除一个选项\" class=\"btnIcon\" onclick=\"RemoveVoteOption(this)\" /></div>", HttpUtility.HtmlEncode(rsUrl["UrlTitle"].ToString()), HttpUtility.HtmlEncode(rsUrl["UrlPath"].ToString()));
                    }
                    // Each row posts one txtNewDownTitle and one txtNewDownUrl input, in order;
                    // AddDownUrl pairs them by that position.
                    this.divUrls.InnerHtml = sb.ToString();
                }
            }
            catch (Exception ex)
            {
                ShowResult("在初始化" + ChannelName + "编辑表单时出现异常：<span>" + ex.Message + "</span>", JalbeDex.Base.JMessageBoardType.Error);
                btnSaveSoft.Visible = false;
            }
        }

        /// <summary>
        /// 保存软件数据
        /// </summary>
        protected void btnSaveSoft_Click(object sender, EventArgs e)
        {
            // SoftID 0 (absent from the query) means insert; any other value means update of that
            // record.
            try
            {
                // 软件ID
                int iSoftID = 0;
                if (Request.QueryString["SoftID"] != null)
                {
                    iSoftID = Convert.ToInt32(Request.QueryString["SoftID"]);
                }

                // 实例化
                JcSoftRecord rs = new JcSoftRecord(iSoftID);
                // 载入数据
                rs.FillTable();
                // Only updates are checked, against the ClassID stored before the form values
                // overwrite it. New records skip this check.
                if (iSoftID != 0 && !CanManageClass(rs["ClassID"]))
                {
                    ShowResult("您没有修改该" + ChannelName + "的权限", JalbeDex.Base.JMessageBoardType.Error);
                    return;
                }

                // 写入数据
                rs["Content"] = txtSoftContent.Value;
                // Text fields are written as entered strings; typed fields such as Hits and
                // NeedMoney take the raw text.
                rs["Description"] = this.txtDescription.Text;
                rs["Hits"] = this.txtHits.Text;
                rs["HtmlPath"] = this.txtHtmlPath.Text;
                rs["Keywords"] = this.txtKeyword.Text;
                rs["Author"] = this.txtAuthor.Text;
                rs["Comefrom"] = this.txtComefrom.Text;
                rs["MiniPicture"] = this.txtMiniPicture.Text;
                rs["NeedMoney"] = this.txtNeedMoney.Text;
                rs["Title"] = this.txtTitle.Text;
                // The class comes from the class drop-down, whose choices depend on the caller's
                // power level.
                rs["ClassID"] = this.ddlSoftClass.Value;

                rs["NeedPower"] = this.ddlNeedPower.SelectedValue;
                rs["SoftRank"] = this.ddlRank.SelectedValue;
                rs["TitleColor"] = this.ddlTitleColor.Value;
                rs["TitleFontFace"] = this.ddlTitleFontFace.Value;
                // Add time is taken from the form, so on edit it keeps whatever value the form
                // posts back.
                rs["AddTime"] = this.jdsAddTime.Value;

                rs["OperatingSystem"] = this.txtOperatingSystem.Text;
                rs["SoftSize"] = this.txtSoftSize.Text;
                rs["DemoUrl"] = this.txtDemoUrl.Text;
                // Check boxes are stored as 1 or 0.
                rs["IsExternal"] = (ckbIsExternal.Checked) ? 1 : 0;
                rs["IsChecked"] = (ckbIsChecked.Checked) ? 1 : 0;
                rs["IsCommend"] = (ckbIsCommend.Checked) ? 1 : 0;
                rs["IsHot"] = (ckbIsHot.Checked) ? 1 : 0;
                rs["IsTop"] = (ckbIsTop.Checked) ? 1 : 0;

                rs["CopyrightType"] = this.ddlCopyrightType.SelectedValue;
                rs["SoftLanguage"] = this.ddlSoftLanguage.SelectedValue;
                rs["SoftType"] = this.ddlSoftType.SelectedValue;
                rs["DecompressPassword"] = this.txtDecompressPassword.Text;
                rs["DownTimes"] = this.txtDownTimes.Text;
                // ChannelID always comes from the page, never from the form.
                rs["ChannelID"] = ChannelID;

                // 声明HTML转换实例
                JcSoftHtml hSoft = new JcSoftHtml();

                // 修改实例
                if (iSoftID != 0)
                {
                    // 先提交修改数据和下载路径,再按保存后的内容生成HTML
                    rs.Update();
                    // AddDownUrl rethrows its errors as a plain Exception. If it fails, the record
                    // is already updated and the generic catch reports a save failure.
                    AddDownUrl(iSoftID);
                    // 生成软件信息HTML静态文件
                    if (ckbIsMakeHtml.Checked) { hSoft.MakeView(iSoftID); }

                    // 生成软件列表HTML静态文件
                    if (ckbIsMakeListHtml.Checked) { hSoft.MakeList(ChannelID, false); hSoft.MakeClassList(ChannelID, Convert.ToInt32(ddlSoftClass.Value)); }

                    // 生成频道首页HTML静态文件
                    if (ckbIsMakeChannelIndex.Checked) { hSoft.MakeChannelIndex(ChannelID); }


                    // 发送更新成功提示
                    ShowResult("修改" + ChannelName + "<span>[" + txtTitle.Text + "]</span>成功", JalbeDex.Base.JMessageBoardType.Hit);
                }
                else
                {
                    // 增加实例
                    // 提交信息
                    rs["Adder"] = JcMemberRecord.GetLoginInfo().MemberID;
                    // Insert is followed by GetLastRecordID on JT_Soft, and that ID is used for
                    // the download links and HTML pages.
                    rs.Insert();

                    // 获得软件ID号，用于路径重定向等
                    int softid = JcRecord.GetLastRecordID("JT_Soft");


                    // 添加下载路径
                    AddDownUrl(softid);

                    // 生成软件信息HTML静态文件
                    if (ckbIsMakeHtml.Checked) { hSoft.MakeView(softid); }

                    // 生成软件列表HTML静态文件
                    if (ckbIsMakeListHtml.Checked) { hSoft.MakeList(ChannelID, false); hSoft.MakeClassList(ChannelID, Convert.ToInt32(ddlSoftClass.Value)); }

                    // 生成频道首页HTML静态文件
                    if (ckbIsMakeChannelIndex.Checked) { hSoft.MakeChannelIndex(ChannelID); }

                    // 发送更新成功提示
                    ShowResult("添加" + ChannelName + "<span>[" + txtTitle.Text + "]</span>成功", JalbeDex.Base.JMessageBoardType.Hit);

                    // 重新绑定并切换页面显示
                    InitSoftList(false);
                    // After an insert the page switches to the refreshed list; after an update the
                    // edit panel stays open.
                    this.pnlSoftInfo.Visible = false;
                    this.pnlSoftManage.Visible = true;
                }
            }
            catch (JcHtmlException ex2)
            {
                // 发送HTML异常提示
                ShowResult("保存" + ChannelName + "数据成功,但生成HTML页面失败,异常:" + ex2.Message, JalbeDex.Base.JMessageBoardType.Error);
            }
            catch (Exception ext)
            {
                // 发送异常提示
                ShowResult("在保存" + ChannelName + "数据时出现异常：<span>" + ext.Message + "</span>", JalbeDex.Base.JMessageBoardType.Error);
            }
        }

        /// <summary>
        /// 添加下载地址
        /// </summary>
        /// <param name="iSoftID">软件ID</param>
        private void AddDownUrl(int iSoftID)
        {
            // Runs only when at least one txtNewDownUrl field was posted. In that case every
            // stored link for this record is removed and the posted rows are inserted; if none was
            // posted, the existing links stay.
            try
            {
                // 下载地址数据存在
                if (Request.Form["txtNewDownUrl"] != null)
                {
                    // 首先清空已有的下载地址信息
                    JcExtentUrlRecord.RemoveUrl(ChannelID, iSoftID);

                    // Titles and URLs are paired by index, which relies on every row carrying
                    // exactly one of each in the same order.
                    string[] sUrls = Request.Form.GetValues("txtNewDownUrl");
                    string[] sTitles = Request.Form.GetValues("txtNewDownTitle");

                    for (int i = 0; i < sUrls.Length; i++)
                    {
                        if (sUrls[i].Length > 0)
                        {
                            // Record ID 0 plus FillTable gives an empty row to fill and insert,
                            // the same pattern btnSaveSoft_Click uses for new software.
                            JcExtentUrlRecord rs = new JcExtentUrlRecord(0);
                            // 载入属性信息
                            rs.FillTable();
                            rs["ModuleID"] = ChannelID;
                            rs["RecordID"] = iSoftID;
                            rs["UrlTitle"] = (sTitles[i].Length > 0) ? sTitles[i] : "本地下载";
                            rs["UrlPath"] = sUrls[i];
                            rs["IsLocalPath"] = (sUrls[i].StartsWith("http")) ? 0 : 1;
                            // 提交添加
                            rs.Insert();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message survives the wrap, prefixed with the method name, and the
                // caller's catch shows it.
                throw new System.Exception("[Admin_Soft -> AddDownUrl]：" + ex.Message);
            }
        }

        #region ajax交互方法定义

        /// <summary>
        /// 审核软件
        /// </summary>
        /// <param name="iID">软件ID</param>
        /// <param name="iStatus">设定的审核状态</param>
        [Ajax.AjaxMethod(Ajax.HttpSessionStateRequirement.Read)]
        public void CheckSoft(int iID, int iStatus)
        {
            // The Ajax call checks channel power itself and returns silently unless the status is
            // Success.
            if (JcMemberRecord.CheckAdminChannelPower(ChannelID) != JcMemberLoginInfo.LoginStatus.Success) return;
            try
            {
                // 声明设定值
                string sUserName = "";
                // The user name stays empty. The class list stays empty for full rights; only
                // SingleAdmin is limited to AdminClassAudit, and any status outside 0..1, such as
                // 2 or -1, is then turned into 0.
                string sClass = "";

                // QA管理
                if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.SingleAdmin)
                {
                    sClass = ChannelClassAdminPower.AdminClassAudit;
                }

                // 检查状态值范围是否合法
                if (iStatus < 0 || iStatus > 1)
                {
                    // 状态值异常，设定为取消审核
                    iStatus = 0;
                }

                // 执行软件审核
                JcSoftRSet.SetSoftStatus(iID.ToString(), JcSoftRSet.SoftStatus.isChecked, iStatus, sUserName, sClass);
            }
            catch (Exception ext)
            {
                // 发送错误提示
                ShowResult(JcMemberRecord.GetLoginInfo().MemberID + "审核" + ChannelName + "时出现异常:" + ext.Message, JalbeDex.Base.JMessageBoardType.Error);
            }
        }

        #endregion

        /// <summary>
        /// 执行批量管理
        /// </summary>
        protected void btnBatchManage_Click(object sender, EventArgs e)
        {
            // 取出软件ID列表
            string sIDList = "0";
            // Only integer tokens are kept. For example, "3, 7,x,12" becomes "3,7,12"; an absent
            // or all-invalid list leaves "0".
            if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
            {
                // 只保留数字ID
                StringBuilder sbIDs = new StringBuilder();
                foreach (string sID in Request.Form["IDList"].Split(','))
                {
                    int iID;
                    // Each token is trimmed before parsing, so spaces after commas are accepted.
                    if (int.TryParse(sID.Trim(), out iID))
                    {
                        // A comma is added only between kept IDs, so skipped tokens leave no empty
                        // entries.
                        if (sbIDs.Length > 0) sbIDs.Append(',');
                        sbIDs.Append(iID);
                    }
                }
                if (sbIDs.Length > 0) sIDList = sbIDs.ToString();
            }

            // ID parsing sits outside this try, while every database action and message below is
            // inside it.
            try
            {
                // 声明结果
                int intResult = 0;

                // 声明设定值
                string sUserName = "";
                string sClass = "";

                // QA管理
                if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.SingleAdmin)
                {
                    // SingleAdmin is limited to its managed classes by default; the two audit
                    // actions below switch this to AdminClassAudit.
                    sClass = ChannelClassAdminPower.AdminClassManage;
                }

                // 按照操作类型执行对应操作
                switch (Request.Form["ddlBatchType"])
                {
                    // Cases match the posted ddlBatchType text exactly. Any other text leaves
                    // intResult at 0 and shows the failure message.
                    case "审核所选":    // 审核
                        // QA管理
                        if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.SingleAdmin)
                        {
                            sClass = ChannelClassAdminPower.AdminClassAudit;
                        }
                        // SetSoftStatus returns the number of records changed, and that count
                        // appears in the success message.
                        intResult = JcSoftRSet.SetSoftStatus(sIDList, JcSoftRSet.SoftStatus.isChecked, 1, sUserName, sClass);
                        break;

                    case "取消审核":    // 取消审核
                        // QA管理
                        if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.SingleAdmin)
                        {
                            sClass = ChannelClassAdminPower.AdminClassAudit;
                        }
                        intResult = JcSoftRSet.SetSoftStatus(sIDList, JcSoftRSet.SoftStatus.isChecked, 0, sUserName, sClass);
                        break;

                    case "置顶所选":    // 置顶
                        intResult = JcSoftRSet.SetSoftStatus(sIDList, JcSoftRSet.SoftStatus.isTop, 1, sUserName, sClass);
                        break;

                    case "取消置顶":    // 取消置顶
                        intResult = JcSoftRSet.SetSoftStatus(sIDList, JcSoftRSet.SoftStatus.isTop, 0, sUserName, sClass);
                        break;

                    case "设为热门":    // 设为热门
                        intResult = JcSoftRSet.SetSoftStatus(sIDList, JcSoftRSet.SoftStatus.isHot, 1, sUserName, sClass);
                        break;

                    case "取消热门":    // 取消热门
                        intResult = JcSoftRSet.SetSoftStatus(sIDList, JcSoftRSet.SoftStatus.isHot, 0, sUserName, sClass);
                        break;

                    case "推荐所选":    // 推荐所选
                        intResult = JcSoftRSet.SetSoftStatus(sIDList, JcSoftRSet.SoftStatus.isCommend, 1, sUserName, sClass);
                        break;

                    case "取消推荐":    // 取消推荐
                        intResult = JcSoftRSet.SetSoftStatus(sIDList, JcSoftRSet.SoftStatus.isCommend, 0, sUserName, sClass);
                        break;

                    // Batch delete uses the same ID list and class restriction as the status
                    // actions.
                    case "批量删除":

                        // 批量删除
                        intResult = JcSoftRSet.DeleteArtilce(sIDList, sUserName, sClass);
                        break;
                }

                // 显示操作结果提示
                if (intResult > 0)
                {
                    // 发送成功提示
                    ShowResult("成功" + HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "ID为<span>[" + sIDList + "]</span>的" + ChannelName + "，共计<span>[" + intResult.ToString() + "]</span>条", JalbeDex.Base.JMessageBoardType.Yes);
                }
                else
                {
                    // The posted action text is HTML-encoded before it is placed into the message.
                    ShowResult(HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "ID为<span>[" + sIDList + "]</span>的" + ChannelName + "失败，选定的" + ChannelName + "已经被删除");
                }

                // 重新载入软件数据列表
                this.InitSoftList(false);
            }
            catch (Exception ext)
            {
                // 发送异常提示
                ShowResult("执行" + ChannelName + "批量[" + HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "]管理过程中出现错误：<span>" + ext.Message + "</span>", JalbeDex.Base.JMessageBoardType.Error);
            }
        }
    }
}
