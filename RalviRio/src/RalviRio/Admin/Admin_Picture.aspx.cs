/*
 * Runs the admin page for the picture records of one channel. It lists and searches them, shows
 * the add and edit form, deletes single pictures, applies batch status changes, and toggles
 * approval through an Ajax call. Page_Load checks channel power, applies the custom layout and
 * binds the class trees and the group list. It then dispatches on the "type" query value to the
 * list, the form or a delete. InitPictureList takes its filters either from the posted search
 * controls or from the query string and builds a pager link that carries those filters forward.
 * The save handler copies the form into a record, inserts or updates it, rewrites the extra
 * picture URLs through AddPicUrl and can rebuild static HTML. Throughout, the admin power level
 * decides whether a class-ID restriction is passed to the data layer.
 */
using System;
using System.Data;
using System.Data.SqlClient ;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls ;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions ;
using System.Text ;
using Just.DataBase ;
using Just.WebControls ;
using Just.WebControls.Tree ;
using Just.CmsKenel ;
using Just.CmsKenel.Html;
using Just.CmsKenel.DAL ;
using Just.CmsKenel.DAL.Member ;
using Just.CmsKenel.DAL.Utility ;
using Just.CmsKenel.Model ;
using Just.CmsKenel.DAL.Picture;

namespace RalviRio.Admin
{
    /// <summary>
    /// The inherited members used below all come from JcPage: ChannelID, ChannelName,
    /// ChannelClassAdminPower, ShowResult, WriteLog, GetRequestInt, GetRequestString and
    /// CanManageClass.
    /// </summary>
    public class Admin_Picture : JcPage
    {
        /// <summary>
        /// These controls are declared in the page markup, and ASP.NET assigns them by matching the
        /// control id, so renaming a field means renaming the id in the markup too.
        /// </summary>
        protected HtmlHead Head1 ;
        protected HtmlGenericControl JustResultBox ;
        protected HtmlForm form1 ;
        protected Panel pnlPictureManage ;
        protected RadioButton rdoAll ;
        protected RadioButton rdoNotChecked ;
        protected RadioButton rdoChecked ;
        protected CheckBox ckbSearchIsCommend ;
        protected CheckBox ckbSearchIsTop ;
        protected CheckBox ckbSearchIsHot ;
        protected DataList dlPictureList ;
        protected JcPageButton pbPicture ;
        protected Button btnBatchManage ;
        protected JcTree ddlSearchClass ;
        protected DropDownList ddlSearchKeywordType ;
        protected TextBox txtSearchKeyword ;
        protected Button btnSearch ;
        protected Panel pnlPictureInfo ;
        protected HtmlGenericControl divCustomViewControl ;
        protected HtmlInputHidden hidLayout ;
        protected HtmlInputHidden hidChannelID ;
        protected JcTree ddlPictureClass ;
        protected JcTextBox txtTitle ;
        protected HtmlGenericControl DTag_TitleColor ;
        protected HtmlSelect ddlTitleColor ;
        protected HtmlButton btn_DTag_TitleColor ;
        protected HtmlGenericControl DTag_TitleFontFace ;
        protected HtmlSelect ddlTitleFontFace ;
        protected HtmlButton btn_DTag_TitleFontFace ;
        protected JcTextBox txtAuthor ;
        protected JcTextBox txtComefrom ;
        protected HtmlTableRow Tag_Keyword ;
        protected JcTextBox txtKeyword ;
        protected HtmlTableRow DTag_Status ;
        protected CheckBox ckbIsChecked ;
        protected CheckBox ckbIsCommend ;
        protected CheckBox ckbIsTop ;
        protected CheckBox ckbIsHot ;
        protected HtmlButton btn_DTag_Status ;
        protected HtmlTableRow DTag_MiniPicture ;
        protected JcTextBox txtMiniPicture ;
        protected HtmlButton btn_DTag_MiniPicture ;
        protected HtmlTableRow DTag_HtmlPath ;
        protected JcTextBox txtHtmlPath ;
        protected CheckBox ckbIsExternal ;
        protected HtmlButton btn_DTag_HtmlPath ;
        protected HtmlTableRow trContent ;
        protected Just.WebControls.FCKeditor.FCKeditor txtPicContent ;
        protected HtmlTableRow DTag_NewPicUrl ;
        protected HtmlGenericControl divUrls ;
        protected HtmlButton btn_DTag_NewPicUrl ;
        protected HtmlTableRow divHtmlBuild ;
        protected CheckBox ckbIsMakeHtml ;
        protected CheckBox ckbIsMakeListHtml ;
        protected CheckBox ckbIsMakeChannelIndex ;
        protected HtmlTableRow DTag_spnAdder ;
        protected JcSpan spnAdder ;
        protected HtmlButton btn_DTag_spnAdder ;
        protected HtmlTableRow DTag_AddTime ;
        protected JcDateSelector jdsAddTime ;
        protected HtmlButton btn_DTag_AddTime ;
        protected DropDownList ddlNeedPower ;
        protected JcTextBox txtNeedMoney ;
        protected HtmlTableRow DTag_Hits ;
        protected JcTextBox txtHits ;
        protected HtmlButton btn_DTag_Hits ;
        protected JcButton btnSavePicture ;

        /// <summary>
        /// Defaults to "Common"; Page_Load overwrites it with the "style" query value whenever one
        /// is present.
        /// </summary>
        protected String sStyle = "Common" ;

        /// <summary>
        /// The steps run in a fixed order: power check, layout, Ajax registration and control
        /// binding, and only then the action chosen by "type". The edit form relies on the group
        /// dropdown already being bound when it selects NeedPower.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Called before anything is loaded or bound for the channel.
            CheckAdminChannelPower() ;
            // Puts the channel id in a hidden input so client-side script and posts can carry it.
            this.hidChannelID.Value = this.ChannelID.ToString() ;

            try
            {
                // If loading the layout throws, the error is shown at level 3 and the method
                // returns early, so the Ajax registration, class trees and list are all skipped
                // for this request.
                base.SetCustomLayout(JcLayoutOption.AddOrEditLayout, this.ChannelID);
                base.HiddenLayoutButton(JcLayoutOption.AddOrEditLayout, this.ChannelID);
            }
            catch (Exception exp)
            {
                base.ShowResult("载入频道[" + this.ChannelName + "]自定义表单配置时出现异常:" + exp.Message, 3);
                return;
            }

            // Registers this class with the Ajax library so that CheckPicture, which carries
            // AjaxMethodAttribute, can be called from the browser.
            Ajax.Utility.RegisterTypeForAjax(typeof(RalviRio.Admin.Admin_Picture));
            try
            {
                // rset2 is loaded only in the restricted branch below; in the full-power branch
                // both trees share rset1.
                JcClassRSet rset1 = new Just.CmsKenel.JcClassRSet() ;
                JcClassRSet rset2 = new Just.CmsKenel.JcClassRSet() ;

                // Super and ChannelManager see every class in the channel. Other levels get two
                // separate lists: the form tree is limited to AdminClassAdd and the search tree to
                // AdminClassManage, so the classes a user can add to may differ from the classes
                // they can search.
                if (this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.Super
                    || this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.ChannelManager)
                {
                    //高级管理员或普通频道管理员
                    rset1.LoadByChannelID(this.ChannelID) ;
                    this.ddlPictureClass.DataSource = rset1.DataTable.DataSet ;
                    this.ddlSearchClass.DataSource = rset1.DataTable.DataSet ;
                }
                else
                {
                    rset1.LoadByChannelID(this.ChannelID, this.ChannelClassAdminPower.AdminClassAdd) ;
                    rset2.LoadByChannelID(this.ChannelID, this.ChannelClassAdminPower.AdminClassManage) ;
                    this.ddlPictureClass.DataSource = rset1.DataTable.DataSet ;
                    this.ddlSearchClass.DataSource = rset2.DataTable.DataSet ;
                }

                // When the channel's IsCreateHtml equals 1, the "make HTML" box starts checked and
                // its row is shown; otherwise the row keeps whatever visibility the markup gives
                // it.
                if (Just.CmsKenel.JcChannelProvider.Current.GetChannelInfo(this.ChannelID).IsCreateHtml == 1)
                {
                    this.ckbIsMakeHtml.Checked = true ;
                    this.divHtmlBuild.Visible = true ;
                }
                // Binds member groups with ID as value and GroupName as text; InitEditForm later
                // selects the record's NeedPower by this value.
                this.ddlNeedPower.DataSource = JcGlobalMessage.GetMessage().GroupTable ;
                this.ddlNeedPower.DataTextField = "GroupName" ;
                this.ddlNeedPower.DataValueField = "ID" ;
                this.ddlNeedPower.DataBind() ;
                // ClientID is passed because the rendered element ids can differ from the server
                // ids, and the script needs the real ids of the path box and the content row.
                this.ckbIsExternal.Attributes.Add("onclick", "ShowExternalUrl(this, '" + this.txtHtmlPath.ClientID + "','" + trContent.ClientID + "');") ;

                if (Request.QueryString["style"] != null)
                    sStyle = Request.QueryString["style"] ;

                // On a postback to the manage view, the list is rebuilt from the search controls.
                // This runs before click handlers such as btnBatchManage_Click, which rebuild it
                // again afterwards from the query string.
                if (IsPostBack && "manage".Equals(Request.QueryString["type"]))
                    this.InitPictureList(true) ;

                // First load only. An unknown or missing "type" falls through to default and shows
                // the list.
                if (!IsPostBack)
                {
                    //若不是提交处理而是初始化页面
                    switch (Request.QueryString["type"])
                    {
                        // A new picture starts with the logged-in member id as both adder and
                        // author, the current time and the approved box checked. The HTML box is
                        // also checked when the global PageType is "html".
                        case "add":
                            //执行添加信息动作
                            this.spnAdder.Text = JcMemberRecord.GetLoginInfo().MemberID ;
                            this.txtAuthor.Text = this.spnAdder.Text ;
                            jdsAddTime.Value = DateTime.Now.ToString() ;
                            this.ckbIsChecked.Checked = true ;
                            if (Just.CmsKenel.JcGlobalMessage.GetMessage().PageType.Equals("html"))
                                this.ckbIsMakeHtml.Checked = true ;
                            this.pnlPictureInfo.Visible = true ;
                            break ;
                        case "edit":
                            //执行修改动作
                            this.InitEditForm() ;
                            this.pnlPictureInfo.Visible = true ;
                            break ;
                        // Does nothing here, so neither the list panel nor the form panel is made
                        // visible by this branch.
                        case "special":
                            break ;								 
                        // A missing PictureID converts to 0 through Convert.ToInt32, while a
                        // non-numeric value throws; that exception is caught by the outer handler
                        // and logged.
                        case "del":
                            //执行删除动作
                            int iResult = 0 ;
                            // Full-power admins delete by id alone. Everyone else goes through
                            // DeleteByClassID with their AdminClassManage list, so an id outside
                            // their classes deletes nothing and reports failure.
                            if (this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.Super
                                || this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.ChannelManager)
                            {
                                JcPictureRecord recordDel = new JcPictureRecord(Convert.ToInt32(Request.QueryString["PictureID"])) ;
                                iResult = recordDel.Delete() ;
                            }
                            else
                            {
                                //当不是管理员时,删除该会员管理范围内的该ID图片
                                iResult = JcPictureRecord.DeleteByClassID(
                                    Convert.ToInt32(Request.QueryString["PictureID"]),
                                    this.ChannelClassAdminPower.AdminClassManage) ;
                            }

                            // A positive count is reported at level 1. The failure call passes no
                            // level and treats a zero count as "picture does not exist".
                            if (iResult > 0)
                                base.ShowResult("成功删除ID为<span>[" + Request.QueryString["PictureID"] + "]</span>的" + this.ChannelName, 1) ;
                            else
                                base.ShowResult("删除ID为<span>[" + Request.QueryString["PictureID"] + "]</span>的" + this.ChannelName + "失败，选定的" + this.ChannelName + "不存在") ;

                            // After a delete the list is rebuilt from the query-string filters.
                            InitPictureList(false) ;
                            this.pnlPictureManage.Visible = true ;
                            break ;
                        default:
                            this.InitPictureList(false) ;
                            this.pnlPictureManage.Visible = true ;
                            break ;
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                //线程意外终止，可以忽略
            }
            catch (Exception exp)
            {
                // Other load errors are written to the log at level 3 rather than shown through
                // ShowResult.
                base.WriteLog("在载入" + base.ChannelName + "中心管理页面时出现异常：<span>" + exp.Message + "</span>", 3) ;
            }
        }

        /// <summary>
        /// Fills dlPictureList and the pager. When isSearchPost is true the filters come from the
        /// posted search controls; when false they come from the query string, and the controls are
        /// set to match.
        /// </summary>
        private void InitPictureList(bool isSearchPost)
        {
            try
            {
                // A value of -1 means "no filter" for each status flag and for the class.
                int isChecked = -1 ;
                int isTop = -1 ;
                int isCommend = -1 ;
                int isHot = -1 ;
                string keyWord = "" ;
                JcPictureRSet.SearchOptions searchType = JcPictureRSet.SearchOptions.Title ;
                int classId = - 1;
                if (isSearchPost)
                {
                    //若是搜索提交动作
                    if (this.rdoAll.Checked)
                        isChecked = -1 ;
                    if (this.rdoChecked.Checked)
                        isChecked = 1 ;
                    if (this.rdoNotChecked.Checked)
                        isChecked = 0 ;
                    // These boxes can only switch a filter on: a checked box gives 1, and an
                    // unchecked box leaves -1 (any), never 0.
                    if (this.ckbSearchIsCommend.Checked)
                        isCommend = 1 ;
                    if (this.ckbSearchIsHot.Checked)
                        isHot = 1 ;
                    if (this.ckbSearchIsTop.Checked)
                        isTop = 1 ;

                    if (this.txtSearchKeyword.Text.Length > 0)
                        keyWord = this.txtSearchKeyword.Text ;

                    searchType = JcPictureRSet.GetSearchType(this.ddlSearchKeywordType.SelectedValue) ;

                    // "-1" in the search tree means all classes. Any other value must parse as an
                    // integer, or Convert throws and the catch below reports it.
                    if (!this.ddlSearchClass.Value.Equals("-1"))
                    {
                        classId = Convert.ToInt32(this.ddlSearchClass.Value) ;
                    }
                }
                else
                {
                    // This is the path taken by pager links and first loads. The controls are
                    // refilled so the search form shows the filters behind the current page; for
                    // example, ?isChecked=0&isHot=1 checks rdoNotChecked and the hot box and
                    // leaves the other boxes clear.
                    isChecked = GetRequestInt("isChecked", -1) ;
                    isTop = GetRequestInt("isTop", -1) ;
                    isCommend = GetRequestInt("isCommend", -1) ;
                    isHot = GetRequestInt("isHot", -1) ;
                    keyWord = GetRequestString("keyword", "") ;
                    classId = GetRequestInt("ClassID", -1) ;
                    searchType = JcPictureRSet.GetSearchType(GetRequestString("SearchType", JcPictureRSet.SearchOptions.Title.ToString())) ;

                    // Only 0 and 1 pick a specific radio; -1 or any other number selects "all".
                    switch (isChecked)
                    {
                        case 0:
                            this.rdoNotChecked.Checked = true ;
                            break ;
                        case 1:
                            this.rdoChecked.Checked = true ;
                            break ;
                        default:
                            this.rdoAll.Checked = true ;
                            break ;
                    }
                    this.ckbSearchIsHot.Checked = (isHot == 1 ? true : false) ;
                    this.ckbSearchIsCommend.Checked = (isCommend == 1 ? true : false) ;
                    this.ckbSearchIsTop.Checked = (isTop == 1 ? true : false) ;
                    this.txtSearchKeyword.Text = keyWord ;
                    this.ddlSearchClass.Value = classId.ToString() ;
                    // Set from the raw query text, not from the parsed enum, and it defaults to
                    // the Title option's name.
                    this.ddlSearchKeywordType.SelectedValue = GetRequestString("SearchType", JcPictureRSet.SearchOptions.Title.ToString()) ;
                }

                // Twenty rows per page. A missing Page parameter converts to 0.
                JcPictureRSet pictureSet = new JcPictureRSet() ;
                pictureSet.AllowPaging = true ;
                pictureSet.PageSize = 20 ;
                pictureSet.Page = Convert.ToInt32(Request.QueryString["Page"]) ;

                //若是高级管理员或频道管理员
                if(this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.Super 
                    || this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.ChannelManager)
                {
                    pictureSet.SearchPicture(base.ChannelID, keyWord, searchType, "", classId, isChecked, isTop, isHot , isCommend
                        , JcPictureRSet.OrderOptions.AddTime) ;
                }
                else
                {
                    pictureSet.SearchPicture(base.ChannelID, keyWord, searchType, base.ChannelClassAdminPower.AdminClassManage, classId, isChecked, isTop, isHot
                        , isCommend, JcPictureRSet.OrderOptions.AddTime) ;
                }

                // SearchPicture has already computed the page data, so the pager just copies Page
                // and PageCount from the set.
                this.dlPictureList.DataSource = pictureSet.DataSource ;
                this.dlPictureList.DataBind() ;
                this.pbPicture.Page = pictureSet.Page ;
                this.pbPicture.PageCount = pictureSet.PageCount ;
                // Rebuilds the current filters as query values, so following a pager link takes
                // the non-search branch above and restores the same filters. For example, keyword
                // "sea" with only hot ticked gives
                // "&keyword=sea&isChecked=-1&isTop=-1&isCommend=-1&isHot=1&ClassID=-1".
                this.pbPicture.LinkPath = "Admin_Picture.aspx?type=manage&SearchType="
                    + searchType.ToString() + "&keyword=" + keyWord + "&isChecked="
				    + isChecked.ToString() + "&isTop=" + isTop.ToString()
                    + "&isCommend=" + isCommend.ToString() + "&isHot=" + isHot.ToString()
                    + "&ClassID=" + classId.ToString() + "&ChannelID="+ this.ChannelID ;						
            }
            catch(Exception exp)
            {
                // Any failure while searching or binding is shown at level 3, and the list stays
                // unbound.
                base.ShowResult("在载入" + base.ChannelName + "管理列表时出现异常：<span>" + exp.Message + "</span>", 3) ;
            }
        }

        /// <summary>
        /// Fills the edit form from the record named by PictureID. When PictureID is absent the
        /// method does nothing, and the form stays at its defaults.
        /// </summary>
        private void InitEditForm()
        {
            try
            {
                if (Request.QueryString["PictureID"] != null)
                {
                    // FillTable loads the stored row. Convert.ToString turns DBNull into an empty
                    // string, so empty columns show as blank boxes.
                    JcPictureRecord record = new JcPictureRecord(Convert.ToInt32(Request.QueryString["PictureID"])) ;
                    record.FillTable() ;						
                    this.txtPicContent.Value = Convert.ToString(record["Content"]) ;
                    this.txtHits.Text = Convert.ToString(record["Hits"]) ;
                    this.txtHtmlPath.Text = Convert.ToString(record["HtmlPath"]) ;
                    this.txtKeyword.Text = Convert.ToString(record["Keywords"]) ;
                    this.txtAuthor.Text= Convert.ToString(record["Author"]) ;
                    this.txtComefrom.Text = Convert.ToString(record["Comefrom"]) ;
                    this.txtMiniPicture.Text = Convert.ToString(record["MiniPicture"]) ;
                    this.txtNeedMoney.Text = Convert.ToString(record["NeedMoney"]) ;
                    this.txtTitle.Text = Convert.ToString(record["Title"]) ;
                    this.ddlPictureClass.Value = Convert.ToString(record["ClassID"]) ;
                    // This only works because Page_Load bound ddlNeedPower before calling this
                    // method.
                    this.ddlNeedPower.SelectedValue = Convert.ToString(record["NeedPower"]) ;
                    this.ddlTitleColor.Value = Convert.ToString(record["TitleColor"]) ;
                    this.ddlTitleFontFace.Value=Convert.ToString(record["TitleFontFace"]) ;
                    // An external link enables the path box and hides the content row, the same
                    // two elements the client onclick script is given.
                    if (Convert.ToBoolean(record["IsExternal"]))
                    {
                        this.ckbIsExternal.Checked = true ;
                        this.txtHtmlPath.Enabled = true ;
                        this.trContent.Style[HtmlTextWriterStyle.Display] = "none" ;
                    }
                    // Convert.ToBoolean throws on values it cannot convert; any such failure lands
                    // in the catch below, which also hides the save button.
                    this.ckbIsChecked.Checked = Convert.ToBoolean(record["isChecked"]) ;
                    this.ckbIsCommend.Checked = Convert.ToBoolean(record["isCommend"]) ;
                    this.ckbIsHot.Checked = Convert.ToBoolean(record["IsHot"]) ;
                    this.ckbIsTop.Checked = Convert.ToBoolean(record["IsTop"]) ;
                    this.jdsAddTime.Value = Convert.ToString(record["AddTime"]) ;
                    this.spnAdder.Text = Convert.ToString(record["Adder"]) ;
                    //获取图片URL						
                    StringBuilder innerStr = new StringBuilder() ;
                    JcExtentUrlRSet rset = new JcExtentUrlRSet() ;
                    rset.LoadWithChannel(this.ChannelID, Convert.ToInt32(Request.QueryString["PictureID"])) ;
                    // With no stored URLs, a single empty input with an "add" button is emitted so
                    // the user still has a field to fill in.
                    if (rset.EOF)
                    {
                        innerStr.AppendFormat("<div class=\"SingleModule\"><input type=\"text\" name=\"txtNewPicUrl\" class=\"dataInput\" value=\"{0}\" /> <img src=\"../skin/just/icon/img.gif\" alt=\"选择图片\" class=\"btnIcon\" onclick=\"SelectPicture(this.parentNode.getElementsByTagName('INPUT')[0])\" />&nbsp;<input type=\"button\" value=\"增加图片地址\" onclick=\"AddNewPicUrl(this.parentNode.parentNode)\" /></div>", "") ;
                    }

                    // The first row read gets the "add" button. Each later row gets a delete icon
                    // instead, so three stored URLs give one add row followed by two delete rows.
                    if (rset.MoveNext())
                    {
                        innerStr.AppendFormat("<div class=\"SingleModule\"><input type=\"text\" name=\"txtNewPicUrl\" class=\"dataInput\" value=\"{0}\" /> <img src=\"../skin/just/icon/img.gif\" alt=\"选择图片\" class=\"btnIcon\" onclick=\"SelectPicture(this.parentNode.getElementsByTagName('INPUT')[0])\" />&nbsp;<input type=\"button\" value=\"增加图片地址\" onclick=\"AddNewPicUrl(this.parentNode.parentNode)\" /></div>", rset["UrlPath"].ToString()) ;
                    }

                    while (rset.MoveNext())
                    {
                        innerStr.AppendFormat("<div class=\"SingleModule\"><input type=\"text\" name=\"txtNewPicUrl\" class=\"dataInput\" value=\"{0}\" /> <img src=\"../skin/just/icon/img.gif\" alt=\"选择图片\" class=\"btnIcon\" onclick=\"SelectPicture(this.parentNode.getElementsByTagName('INPUT')[0])\" /> <img src=\"../skin/just/icon/del.gif\" alt=\"点击删除\" class=\"btnIcon\" onclick=\"RemoveVoteOption(this)\" /></div>", rset["UrlPath"].ToString()) ;
                    }
                    // Replaces whatever the markup put inside divUrls.
                    this.divUrls.InnerHtml = innerStr.ToString() ;
                }
            }
            catch (Exception exp)
            {
                // Hiding the save button keeps a half-filled form from being submitted over the
                // stored record.
                base.ShowResult("在初始化" + base.ChannelName + "编辑表单时出现异常：<span>" + exp.Message + "</span>", 3);
                this.btnSavePicture.Visible = false;
            }
        }

        /// <summary>
        /// Saves the form. PictureID in the query string selects an update; without it the id stays
        /// 0 and the record is inserted as new.
        /// </summary>
        protected void btnSavePicture_Click(object sender, EventArgs e)
        {
            try
            {
                int iPictureID = 0 ;
                if (Request.QueryString["PictureID"] != null)
                {
                    iPictureID = Convert.ToInt32(Request.QueryString["PictureID"]) ;
                }

                JcPictureRecord record = new JcPictureRecord(iPictureID) ;

                record.FillTable() ;
                    
                // The permission check runs on the stored ClassID before the form values overwrite
                // it, so a user cannot move a picture out of a class they do not manage. New
                // pictures skip this check.
                if (iPictureID != 0 && !this.CanManageClass(record["ClassID"]))
                {
                    base.ShowResult("您没有修改该" + base.ChannelName + "的权限", 3) ;
                    return ;
                }

                // Hits and NeedMoney are assigned as raw text; converting them is left to the
                // record layer.
                record["Content"] = this.txtPicContent.Value ;
                record["Hits"] = this.txtHits.Text ;
                record["HtmlPath"] = this.txtHtmlPath.Text ;
                record["Keywords"] = this.txtKeyword.Text ;
                record["Author"] = this.txtAuthor.Text ;
                record["Comefrom"] = this.txtComefrom.Text ;
                record["MiniPicture"] = this.txtMiniPicture.Text ;
                record["NeedMoney"] = this.txtNeedMoney.Text ;
                record["Title"] = this.txtTitle.Text ;
                record["ClassID"] = this.ddlPictureClass.Value ;
                record["NeedPower"] = this.ddlNeedPower.SelectedValue ;
                record["TitleColor"] = this.ddlTitleColor.Value ;
                record["TitleFontFace"] = this.ddlTitleFontFace.Value ;
                record["AddTime"] = this.jdsAddTime.Value ;
                // Checkbox states are stored as 1 or 0.
                record["IsExternal"] = this.ckbIsExternal.Checked ? 1 : 0 ;
                record["IsChecked"] = this.ckbIsChecked.Checked ? 1 : 0 ;
                record["IsCommend"] = this.ckbIsCommend.Checked ? 1 : 0 ;
                record["IsHot"] = this.ckbIsHot.Checked ? 1 : 0 ;
                record["IsTop"] = this.ckbIsTop.Checked ? 1 : 0 ;
                record["ChannelID"] = this.ChannelID ;
                JcPictureHtml pictureHtml = new JcPictureHtml();
                // Update path: write the record, replace its URLs, then run the optional HTML
                // rebuilds. The list rebuild uses the class now chosen in the dropdown.
                if (iPictureID != 0)
                {
                    record.Update() ;
                    AddPicUrl(iPictureID);

                    if (ckbIsMakeHtml.Checked)
                    {
                        pictureHtml.MakeView(iPictureID) ;
                    }

                    if (ckbIsMakeListHtml.Checked)
                    {
                        pictureHtml.MakeList(this.ChannelID, false) ;
                        pictureHtml.MakeClassList(this.ChannelID, Convert.ToInt32(this.ddlPictureClass.Value)) ;
                    }

                    if (ckbIsMakeChannelIndex.Checked)
                    {
                        pictureHtml.MakeChannelIndex(this.ChannelID) ;
                    }

                    base.ShowResult("修改" + base.ChannelName + "<span>[" + this.txtTitle.Text + "]</span>成功", 0) ;
                }
                else
                {					 
                    // Adder is set only when inserting, so edits keep the original adder.
                    record["Adder"] = JcMemberRecord.GetLoginInfo().MemberID ;
                    record.Insert() ;
                    // The new id is read back from JT_Picture straight after Insert, and both
                    // AddPicUrl and MakeView depend on that id.
                    int pictureID = JcRecord.GetLastRecordID("JT_Picture");
                    AddPicUrl(pictureID);

                    if (ckbIsMakeHtml.Checked)
                    {
                        pictureHtml.MakeView(pictureID) ;
                    }

                    if (ckbIsMakeListHtml.Checked)
                    {
                        pictureHtml.MakeList(this.ChannelID, false) ;
                        pictureHtml.MakeClassList(this.ChannelID, Convert.ToInt32(this.ddlPictureClass.Value)) ;
                    }

                    if (ckbIsMakeChannelIndex.Checked)
                    {
                        pictureHtml.MakeChannelIndex(this.ChannelID) ;
                    }

                    base.ShowResult("添加" + base.ChannelName + "<span>[" + this.txtTitle.Text + "]</span>成功", 0) ;

                    // After an add, the page switches from the form to the refreshed list.
                    this.InitPictureList(false);
                    this.pnlPictureInfo.Visible = false;
                    this.pnlPictureManage.Visible = true;
                }
            }
            catch (JcHtmlException exp)
            {
                base.ShowResult("保存" + base.ChannelName + "数据成功,但生成HTML页面失败");
                base.WriteLog("保存" + base.ChannelName + "数据成功,但生成HTML页面失败,异常:" + exp.Message, 3);
            }
            catch (Exception exp)
            {
                base.ShowResult("在保存" + base.ChannelName + "数据时出现异常：<span>" + exp.Message + "</span>", 3);
            }
        }
        /// <summary>
        /// Replaces the extra URLs of one picture with the posted txtNewPicUrl values. If no such
        /// field was posted, the stored URLs are left as they are. If fields were posted but all
        /// are empty, every stored URL is removed and none is added.
        /// </summary>
        private void AddPicUrl(int iPictureID)
        {
            try
            {
                if (Request.Form["txtNewPicUrl"] != null)
                {
                    // Removes all old URLs for this channel and picture first, so the posted list
                    // becomes the complete new set, in posted order.
                    JcExtentUrlRecord.RemoveUrl(this.ChannelID, iPictureID) ;
                    //增加URL
                    String[] urls = Request.Form.GetValues("txtNewPicUrl") ;
                    for (int i = 0 ; i < urls.Length ; i++)
                    {
                        if (urls[i].Length > 0)
                        {
                            // Each URL is inserted as a fresh record built from id 0. ModuleID
                            // holds the channel id, the same key that LoadWithChannel reads back
                            // in InitEditForm.
                            JcExtentUrlRecord record = new JcExtentUrlRecord(0) ;
                            record.FillTable() ;
                            record["ModuleID"] = this.ChannelID;
                            record["RecordID"] = iPictureID ;
                            record["UrlTitle"] = "图片" ;
                            record["UrlPath"] = urls[i] ;
                            // A value starting with "http" is marked remote (0) and anything else
                            // local (1); for example, "a.jpg" gets 1.
                            record["IsLocalPath"] = urls[i].StartsWith("http") ? 0 : 1;
                            record.Insert() ;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Rethrows with the method name added to the front of the message; the save
                // handler's generic catch then shows it.
                throw new Exception("[Admin_Picture -> AddPicUrl]：" + exp.Message) ;
            }
        }

        /// <summary>
        /// Ajax entry point that sets the approval flag of one picture. Session state is opened
        /// read-only, which is enough for the power lookups.
        /// </summary>
        [Ajax.AjaxMethodAttribute(Ajax.HttpSessionStateRequirement.Read)]
        public void CheckPicture(int iID, int iStatus)
        {
            // When the channel power check does not return Success, the call returns without doing
            // anything and reports nothing.
            if (JcMemberRecord.CheckAdminChannelPower(base.ChannelID) != JcMemberLoginInfo.LoginStatus.Success) return ;
            try
            {
                String checkAdder = "" ;
                String classIDList = "" ;
                // Only the Administer level is limited to its AdminClassAudit classes; other
                // levels pass an empty list.
                if (this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.Administer)
                {
                    classIDList = this.ChannelClassAdminPower.AdminClassAudit ;
                }

                // Any status outside 0..1 is forced to 0, so 5 or -1 both un-approve the picture.
                if (iStatus < 0 || iStatus > 1)
                {
                    iStatus = 0 ;
                }
                // The single id is passed as a one-item id list, the same form the batch handler
                // uses.
                JcPictureRSet.SetPictureStatus(iID.ToString(), JcPictureRSet.PictureStatus.IsChecked, iStatus, checkAdder, classIDList) ;
            }
            catch (Exception exp)
            {
                base.ShowResult(JcMemberRecord.GetLoginInfo().MemberID + "审核图片时出现异常:" + exp.Message, 3) ;
            }
        }

        /// <summary>
        /// Applies the action named in ddlBatchType to the picture ids posted in IDList, then
        /// refreshes the list.
        /// </summary>
        protected void btnBatchManage_Click(object sender, EventArgs e)
        {
            string iBatchIdList = "0" ;
            // IDList is accepted only as comma-separated integers with optional spaces; for
            // example, "3, 7,12" passes while "3;7" or an empty value does not, and then "0" is
            // sent in its place.
            if (Request.Form["IDList"] != null && Regex.IsMatch(Request.Form["IDList"], @"^\s*\d+\s*(,\s*\d+\s*)*$"))
            {
                iBatchIdList = Request.Form["IDList"] ;
            }
			
            try
            {
                int iResult = 0 ;
                string checkAdder="" ;
                string classIDList="" ;
                // Administer-level users are limited to AdminClassManage for most actions; other
                // levels pass an empty list.
                if (this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.Administer)
                {
                    classIDList = this.ChannelClassAdminPower.AdminClassManage ;
                }
                // The switch compares against the option text as posted. An action text not listed
                // here leaves iResult at 0 and produces the failure message.
                switch (Request.Form["ddlBatchType"])
                {
                    // The approve and unapprove actions swap the Administer restriction to
                    // AdminClassAudit, matching CheckPicture.
                    case "审核所选":
                        if (this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.Administer)
                        {
                            classIDList = this.ChannelClassAdminPower.AdminClassAudit ;
                        }
                        iResult = JcPictureRSet.SetPictureStatus(iBatchIdList, JcPictureRSet.PictureStatus.IsChecked, 1, checkAdder, classIDList) ;
                        break ;
                    case "取消审核":
                        if (this.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.Administer)
                        {
                            classIDList = this.ChannelClassAdminPower.AdminClassAudit ;
                        }
                        iResult = JcPictureRSet.SetPictureStatus(iBatchIdList, JcPictureRSet.PictureStatus.IsChecked, 0, checkAdder, classIDList) ;
                        break ;
                    case "置顶所选":
                        iResult = JcPictureRSet.SetPictureStatus(iBatchIdList, JcPictureRSet.PictureStatus.IsTop, 1, checkAdder, classIDList) ;
                        break ;
                    case "取消置顶":
                        iResult = JcPictureRSet.SetPictureStatus(iBatchIdList, JcPictureRSet.PictureStatus.IsTop, 0, checkAdder, classIDList) ;
                        break ;
                    case "设为热门":
                        iResult = JcPictureRSet.SetPictureStatus(iBatchIdList, JcPictureRSet.PictureStatus.IsHot, 1, checkAdder, classIDList) ;
                        break ;
                    case "取消热门":
                        iResult = JcPictureRSet.SetPictureStatus(iBatchIdList, JcPictureRSet.PictureStatus.IsHot, 0, checkAdder, classIDList) ;
                        break ;
                    case "推荐所选":
                        iResult = JcPictureRSet.SetPictureStatus(iBatchIdList, JcPictureRSet.PictureStatus.IsCommend, 1, checkAdder, classIDList) ;
                        break ;
                    case "取消推荐":
                        iResult = JcPictureRSet.SetPictureStatus(iBatchIdList, JcPictureRSet.PictureStatus.IsCommend, 0, checkAdder, classIDList) ;
                        break ;
                    // Deletion goes through DeleteArtilce with the same id list and class
                    // restriction as the status changes.
                    case "批量删除":
                        iResult = JcPictureRSet.DeleteArtilce(iBatchIdList, checkAdder, classIDList) ;
                        break ;										 
                }
				
                // iResult is the count the data layer returns. The posted action text is
                // HTML-encoded before being echoed in either message.
                if (iResult > 0)
                {
                    base.ShowResult("成功" + HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "ID为<span>[" + iBatchIdList + "]</span>的" + base.ChannelName + "，共计<span>[" + iResult.ToString() + "]</span>条", 1) ;
                }
                else
                {
                    base.ShowResult(HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "ID为<span>[" + iBatchIdList + "]</span>的" + base.ChannelName + "失败，选定的" + base.ChannelName + "不存在") ;
                }

                // The list is rebuilt from the query-string filters after the Page_Load rebuild,
                // so it reflects the batch change.
                InitPictureList(false) ;
            }
            catch (Exception exp)
            {
                base.ShowResult("执行" + base.ChannelName + "批量[" + HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "]管理过程中出现错误：<span>" + exp.Message +"</span>", 3);
            }
        }
    }
}
