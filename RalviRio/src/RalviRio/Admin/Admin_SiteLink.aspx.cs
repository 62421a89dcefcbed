/*
 * Manages the site-link list from one admin page. On first load the "type" query value chooses one
 * of four views: a blank form, an edit form filled from LinkID, a delete followed by the list, or
 * the paged list alone. Saving is handled on postback by btnSave_Click, which loads the record by
 * the same LinkID and copies the form fields onto it. It inserts the record when no row exists,
 * otherwise it updates it. GetTypeName is exposed as protected for the list markup to turn a link
 * type number into its label, and JcSiteLinkRecord is registered for Ajax calls.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Just.CmsKenel;
using Just.DataBase;
using Just.CmsKenel.DAL.SiteLink;
using Just.CmsKenel.DAL.Member;
using Just.WebControls;

namespace RalviRio.Admin
{
	/// <summary>
    /// Admin_SiteLink 的摘要说明。
	/// </summary>
    public class Admin_SiteLink : JcPage
	{
        /// <summary>
        /// 管理页的页头。
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        /// <summary>
        /// 显示操作结果的文本框。
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
        /// <summary>
        /// 管理页的表单。
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// 友情链接管理面板。
        /// </summary>        
        protected System.Web.UI.WebControls.Panel pnlLinkManage;
        /// <summary>
        /// 友情链接列表。
        /// </summary>
        protected System.Web.UI.WebControls.DataList dlLinkList;
        /// <summary>
        /// 用于分页的控件。
        /// </summary>
        protected Just.WebControls.JcPageButton pbLink;
        /// <summary>
        /// 友情链接编辑面板。
        /// </summary>        
        protected System.Web.UI.WebControls.Panel pnlLinkInfo;
        /// <summary>
        /// 用于输入网站名称的文本框。
        /// </summary>
        protected Just.WebControls.JcTextBox txtSiteName;
        /// <summary>
        /// 用于输入网站地址的文本框。
        /// </summary>
        protected Just.WebControls.JcTextBox txtSiteUrl;
        /// <summary>
        /// 用于输入简介的文本框。
        /// </summary>
        protected Just.WebControls.JcTextBox txtDescription;
        /// <summary>
        /// 用于选择链接类型的下拉列表。
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlLinkType;
        /// <summary>
        /// 用于输入LOGO路径的文本框。
        /// </summary>
        protected Just.WebControls.JcTextBox txtLogoPath;
        /// <summary>
        /// 用于输入序号的文本框。
        /// </summary>
        protected Just.WebControls.JcTextBox txtSortNum;
        /// <summary>
        /// 用于选择是否通过审核的复选框。
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox ckbIsChecked;
        /// <summary>
        /// 用于确认操作的保存按钮。
        /// </summary>
        protected Just.WebControls.JcButton btnSave;
		
        /// <summary>
        /// 载入所有管理页时都执行的部分。
        /// </summary>
        /// <param name="sender">控件引用。</param>
        /// <param name="e">触发本方法的事件。</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
            Ajax.Utility.RegisterTypeForAjax(typeof(JcSiteLinkRecord));
            // The page title passed here is the one shown for this admin section.
            CheckAdminPage("友情链接管理");

            // Dispatch happens only on the first request. On a Save postback the panels keep their
            // state and btnSave_Click decides what to show.
            if (!(IsPostBack))
            {
                switch (Request.QueryString["type"])
                {
                    // The add form has no LinkID in the query string, so the later save reads
                    // LinkID as the default 0.
                    case "add":
                        pnlLinkInfo.Visible = true;
                        break;
                    case "edit":
                        // A missing or non-numeric LinkID becomes 0, which then goes to the record
                        // lookup.
                        InitEditForm(GetRequestInt("LinkID", 0));
                        pnlLinkInfo.Visible = true;
                        break;
                    case "del":
                        // The list is reloaded after the delete so the result message and the
                        // updated list appear together.
                        DelSiteLink(GetRequestInt("LinkID", 0));
                        InitLinkList();
                        pnlLinkManage.Visible = true;
                        break;
                    // Any missing or unrecognised type value falls back to the list view.
                    default:
                        InitLinkList();
                        pnlLinkManage.Visible = true;
                        break;
                }
            }
		}

        /// <summary>
        /// 载入所有的友情链接。
        /// </summary>
        private void InitLinkList()
        {
            try {
                JcSiteLinkRSet SiteLink = new JcSiteLinkRSet();
                SiteLink.AllowPaging = true;
                // The page number comes from the query string and defaults to 1, with 20 links per
                // page.
                SiteLink.Page = GetRequestInt("Page", 1);
                SiteLink.PageSize = 20;
                // Rows are ordered by SortNum descending, so a link with SortNum 10 is listed
                // before one with 5, and equal SortNum values go by larger id first.
                SiteLink.LoadWith("", "SortNum desc, id desc");

                dlLinkList.DataSource = SiteLink.DataSource;
                dlLinkList.DataBind();
                // The pager is given the page and page count only after LoadWith has run, since
                // that call is what fills them.
                pbLink.Page = SiteLink.Page;
                pbLink.PageCount = SiteLink.PageCount;
            } catch (Exception e) {
                ShowResult("载入友情链接列表时出现异常：" + e.Message, RmType.MsgErr);
            }
        }

        /// <summary>
        /// 执行删除指定的ID的友情链接。
        /// </summary>
        /// <param name="iLinkID">要删除的友情链接ID。</param>
        private void DelSiteLink(int iLinkID)
        {
            try {
                JcSiteLinkRecord SiteLink = new JcSiteLinkRecord(iLinkID);
                // A positive affected count means success. Zero means no row had this ID and is
                // reported as not existing, using ShowResult without a message type.
                if (SiteLink.Delete() > 0) {
                    ShowResult("删除ID为<span>[" + iLinkID.ToString() + "]</span>的友情链接成功", RmType.MsgRight);
                } else {
                    ShowResult("ID为<span>[" + iLinkID.ToString() + "]</span>的友情链接不存在。");
                }

            } catch (Exception e) {
                ShowResult("删除友情链接时出现异常：" + e.Message, RmType.MsgErr);
            }
        }

        
        /// <summary>
        /// 初始化编辑友情链接的表单。
        /// </summary>
        /// <param name="iLinkID">要编辑的友情链接ID。</param>
        private void InitEditForm(int iLinkID)
        {
            try {
                JcSiteLinkRecord SiteLink = new JcSiteLinkRecord(iLinkID);
                // FillTable loads the row, and EOF afterwards means no link has this ID.
                SiteLink.FillTable();
                if (!(SiteLink.EOF)){
                    txtSiteName.Text = Convert.ToString(SiteLink["SiteName"]);
                    txtSiteUrl.Text = Convert.ToString(SiteLink["SiteUrl"]);
                    txtDescription.Text = Convert.ToString(SiteLink["Description"]);
                    // Setting SelectedValue to a value not among the list items throws. The catch
                    // below then reports it, and the fields after this line stay empty.
                    ddlLinkType.SelectedValue = Convert.ToString(SiteLink["LinkType"]);
                    txtLogoPath.Text = Convert.ToString(SiteLink["LogoPath"]);
                    txtSortNum.Text = Convert.ToString(SiteLink["SortNum"]);
                    ckbIsChecked.Checked = Convert.ToBoolean(SiteLink["IsChecked"]);
                } else {
                    ShowResult("找不到ID为<span>[" + iLinkID.ToString() + "]</span>的友情链接。");
                }

            } catch (Exception e) {
                ShowResult("载入友情链接编辑表单时出现异常：" + e.Message, RmType.MsgErr);
            }
        }


        /// <summary>
        /// 响应保存按钮的Click事件。
        /// </summary>
        /// <param name="sender">事件来源。</param>
        /// <param name="e">事件参数。</param>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            try {
                // The same LinkID query value as the edit form decides which record is saved. All
                // fields are copied before the EOF check, so the insert and update paths both
                // carry the form values.
                JcSiteLinkRecord SiteLink = new JcSiteLinkRecord(GetRequestInt("LinkID", 0));
                SiteLink.FillTable();
                SiteLink["SiteName"] = txtSiteName.Text;
                SiteLink["SiteUrl"] = txtSiteUrl.Text;
                SiteLink["Description"] = txtDescription.Text;
                SiteLink["LogoPath"] = txtLogoPath.Text;
                // SortNum is stored as the raw text from the box, with no numeric conversion here.
                SiteLink["SortNum"] = txtSortNum.Text;
                SiteLink["LinkType"] = ddlLinkType.SelectedValue;
                SiteLink["IsChecked"] = ckbIsChecked.Checked ? 1 : 0;

                // No existing row means a new link. The adder is set to the logged-in member's ID
                // and the add time to the current time before inserting.
                if (SiteLink.EOF) {
                    SiteLink["Adder"] = JcMemberRecord.GetLoginInfo().MemberID;
                    SiteLink["AddTime"] = DateTime.Now;
                    SiteLink.Insert();
                    // After an insert, the page switches from the form back to a freshly loaded
                    // list.
                    InitLinkList();
                    pnlLinkInfo.Visible = false;
                    pnlLinkManage.Visible = true;
                    ShowResult("添加友情链接站<span>[" + txtSiteName.Text + "]</span>成功", RmType.MsgInfo);
                } else {
                    // After an update, the edit form stays visible and the list is not reloaded.
                    SiteLink.Update();
                    ShowResult("修改友情链接站<span>[" + txtSiteName.Text + "]</span>成功", RmType.MsgInfo);
                }

            } catch (Exception exp) {
                ShowResult("保存友情链接时出现异常：" + exp.Message, RmType.MsgErr);
            }
        }

        /// <summary>
        /// 返回指定类型ID对应的类型名称。
        /// </summary>
        /// <param name="iTypeID">要查找的类型ID。</param>
        /// <returns>一个包含类型名称的字符串。</returns>
        protected string GetTypeName(int iTypeID)
        {
            // Any ID other than 0, 1 or 2 keeps this default label; for example, 3 returns the
            // unknown-type text.
            string TypeName = "未知类型";
            switch (iTypeID)
            {
                case 0:
                    TypeName = "文字链接";
                    break;
                case 1:
                    TypeName = "图片链接";
                    break;
                case 2:
                    TypeName = "合作伙伴";
                    break;
            }

            return TypeName;
        }
	}
}
