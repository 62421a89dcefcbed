/*
 * Admin page for the special topics of one module, which is given by the ModuleID query value. The
 * module's name is read once in Page_Load and used in the permission name and in messages.
 * Page_Load checks the permission and then routes on the type query value: add shows the form,
 * edit fills it, del removes one topic, and anything else shows the paged list, filtered by an
 * optional Keyword. The save, batch and search handlers reuse the module fields set in Page_Load,
 * so they depend on ModuleID staying in the postback URL. Errors are mostly reported with
 * ShowResult, except in Page_Load and the batch handler, which use WriteLog.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.WebControls;
using Just.DataBase;
using System.Data.SqlClient;
namespace RalviRio.Admin
{
    public class Admin_Special : JcPage
    {
        #region 页面控件
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected Panel pnlSpecialList;
        protected DataList dlSpecialList;
        protected JcPageButton pbSpecial;
        protected Button btnBatchManage;
        protected TextBox txtSearchKeyword;
        protected Button btnSearch;
        protected Panel pnlSpecialInfo;
        protected JcTextBox txtTitle;
        protected JcTextBox txtSpaceName;
        protected JcTextBox txtLogoPath;
        protected JcTextBox txtCollectionList;
        protected JcDateSelector jdsBeginTime;
        protected JcDateSelector jdsEndTime;
        protected Just.WebControls.FCKeditor.FCKeditor txtContent;
        protected JcButton btnSaveSpecial;
        #endregion
        #region 私有字段
        /// <summary>
        /// The module name and space name stay empty, and iModuleID stays -1, when ModuleID is
        /// missing from the query string.
        /// </summary>
        protected string sModuleName="";
        protected string sModuleSpaceName="";
        protected int iModuleID=-1;
        #endregion
        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Request.QueryString["ModuleID"] != null)
                {
                    iModuleID = Convert.ToInt32(Request.QueryString["ModuleID"]);
                    sModuleName = JcModuleHelper.GetModuleName(iModuleID);
                    sModuleSpaceName = JcModuleHelper.GetModuleSpaceName(iModuleID);
                }
                else
                {
                    // After this alert the code still continues to the permission check, with an
                    // empty module name.
                    base.Alert("模块id丢失请从正常链接进入");
                }
                // The permission name is the module name followed by "专题管理" (topic management).
                // For example, an empty name checks the bare suffix.
                base.CheckAdminPage(sModuleName+"专题管理");
                if (!IsPostBack)
                {
                    string sType = Request.QueryString["type"];
                    if (sType!=null)
                    {
                        switch (sType)
                        {
                            case "add":
                                pnlSpecialInfo.Visible = true;
                                break;
                            case "edit":
                                InitEditForm();
                                pnlSpecialInfo.Visible = true;
                                break;
                            case "del":
                                // The delete is keyed by both SpecialID and module. A result of 0
                                // rows is reported as "the topic does not exist".
                                JcSpecialRecord record = new JcSpecialRecord(Convert.ToInt32(Request.QueryString["SpecialID"]), iModuleID);
                                if (record.Delete() > 0)
                                {
                                    base.ShowResult("成功删除编号为<span>[" + Request.QueryString["SpecialID"] + "]</span>的" + sModuleName + "专题", JcCmsEnum.ErrorType.Ok);
                                }
                                else
                                {
                                    base.ShowResult("删除失败,编号为<span>[" + Request.QueryString["SpecialID"] + "]</span>的" + sModuleName + "专题不存在.");
                                }
                                // After a delete, the list reloads with no keyword filter.
                                InitSpecialList("");
                                pnlSpecialList.Visible = true;
                                break;
                            default:
                                // The pager links built in InitSpecialList use type=manage, which
                                // falls into this branch, so the keyword filter carries over to
                                // later pages.
                                InitSpecialList(Request.QueryString["Keyword"] ?? "");
                                pnlSpecialList.Visible = true;
                                break;
                        }
                    }
                    else
                    {
                        InitSpecialList("");
                        pnlSpecialList.Visible = true;
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                WriteLog("在载入专题管理页面时出现异常：<span>" + ex.Message + "</span>", JcCmsEnum.ErrorType.Error);
            }
        }
        #endregion
        #region 初始化专题列表
        /// <summary>
        /// 初始化专题列表
        /// </summary>
        /// <param name="sKeyword">搜索关键字</param>
        private void InitSpecialList(string sKeyword)
        {
            try
            {
                JcSpecialRSet set = new JcSpecialRSet();
                set.PageSize = 20;
                set.AllowPaging = true;
                // A missing Page value gives Convert.ToInt32(null) = 0.
                set.Page = Convert.ToInt32(Request.QueryString["Page"]);
                if (sKeyword.Length > 0)
                {
                    set.SearchSpecial(iModuleID, sKeyword);
                    // The link path is set only while searching. Unfiltered lists keep the pager's
                    // default links.
                    pbSpecial.LinkPath = "Admin_Special.aspx?ModuleID=" + iModuleID.ToString() + "&type=manage&Keyword=" + HttpUtility.UrlEncode(sKeyword, Request.ContentEncoding);
                }
                else
                {
                    set.LoadByModuleID(iModuleID);
                }
                this.dlSpecialList.DataSource = set.DataSource;
                this.dlSpecialList.DataBind();
                // The pager values are read after the load so they reflect the record set's state
                // after the query.
                this.pbSpecial.PageCount = set.PageCount;
                this.pbSpecial.Page = set.Page;
            }
            catch (Exception ex)
            {
                base.ShowResult("载入" + sModuleName + "专题列表时出现异常：" + ex.Message, JcCmsEnum.ErrorType.Error);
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
                // Without a SpecialID, the form stays empty.
                if (Request.QueryString["SpecialID"] != null)
                {
                    JcSpecialRecord record = new JcSpecialRecord(Convert.ToInt32(Request.QueryString["SpecialID"]), iModuleID);
                    record.FillTable();
                    txtContent.Value = Convert.ToString(record["Description"]);
                    txtLogoPath.Text = Convert.ToString(record["LogoPath"]);
                    txtCollectionList.Text = Convert.ToString(record["CollectionList"]);
                    txtSpaceName.Text = Convert.ToString(record["SpaceName"]);
                    txtTitle.Text = Convert.ToString(record["Title"]);
                    // Both dates are passed to the date selectors as text produced by
                    // Convert.ToString.
                    jdsBeginTime.Value = Convert.ToString(record["BeginTime"]);
                    jdsEndTime.Value = Convert.ToString(record["EndTime"]);
                }
            }
            catch (Exception ex)
            {
                base.ShowResult("初始化" + sModuleName + "专题修改表单时出现异常：" + ex.Message, JcCmsEnum.ErrorType.Error);
            }
        }
        #endregion
        #region 保存专题数据
        protected void btnSaveSpecial_Click(object sender, EventArgs e)
        {
            try
            {
                // SpecialID 0, meaning none in the query string, selects insert. Any other value
                // selects update.
                int iSpecialID = 0;
                if (Request.QueryString["SpecialID"] != null)
                {
                    iSpecialID = Convert.ToInt32(Request.QueryString["SpecialID"]);
                }
                JcSpecialRecord record = new JcSpecialRecord(iSpecialID, iModuleID);
                record.FillTable();
                record["title"] = txtTitle.Text;
                record["SpaceName"] = txtSpaceName.Text;
                // ModuleID is always overwritten with the page's module, -1 when it was missing.
                record["ModuleID"] = iModuleID;
                record["Description"] = txtContent.Value;
                record["BeginTime"] = jdsBeginTime.Value;
                record["EndTime"] = jdsEndTime.Value;
                record["LogoPath"] = txtLogoPath.Text;
                record["CollectionList"] = txtCollectionList.Text;
                if (iSpecialID != 0)
                {
                    record.Update();
                    // After an update, the form stays visible and the list is not reloaded.
                    base.ShowResult("修改" + sModuleName + "专题<span>[" + txtTitle.Text + "]</span>成功", JcCmsEnum.ErrorType.Success);
                }
                else
                {
                    // AddTime and Adder are set only for new topics, so an edit keeps the original
                    // values.
                    record["AddTime"] = System.DateTime.Now;
                    record["Adder"] = JcMemberRecord.GetLoginInfo().MemberID;
                    record.Insert();
                    base.ShowResult("添加" + sModuleName + "专题<span>[" + txtTitle.Text + "]</span>成功", JcCmsEnum.ErrorType.Success);
                    // After an insert, the page switches from the form to a fresh, unfiltered
                    // list.
                    InitSpecialList("");
                    pnlSpecialInfo.Visible = false;
                    pnlSpecialList.Visible = true;
                }
            }
            catch (Exception ex)
            {
                base.ShowResult("保存" + sModuleName + "专题数据出现异常：" + ex.Message, JcCmsEnum.ErrorType.Error);
            }
        }
        #endregion
        #region 批量处理专题
        protected void btnBatchManage_Click(object sender, EventArgs e)
        {
            string sIDList = "0";
            if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
            {
                sIDList = ToIDList(Request.Form["IDList"]);
            }
            try
            {
                // The batch type is read from the raw posted field ddlBatchType, since this page
                // declares no server control with that name.
                string batchType = Request.Form["ddlBatchType"];
                switch (batchType)
                {
                        //批量删除
                    case "批量删除":
                        // The delete is scoped to the current module as well as to the cleaned ID
                        // list.
                        JcSpecialRSet.DeleteSpecials(sIDList, iModuleID);
                        base.ShowResult("成功删除ID为<span>[" + sIDList + "]</span>的" + sModuleName + "专题", JcCmsEnum.ErrorType.Ok);
                        break;
                }
                    // The list reloads after any batch type, including ones with no branch.
                    InitSpecialList("");
                    pnlSpecialList.Visible = true;
            }
            catch (Exception ex)
            {
                base.WriteLog("执行" + sModuleName + "专题批量管理过程中出现错误：<span>" + ex.Message + "</span>", JcCmsEnum.ErrorType.Error);
            }
        }

        /// <summary>
        /// Splits on commas, trims each piece and keeps only the valid integers, in canonical form.
        /// For example, "4, ,x,9" becomes "4,9". It returns "0" when nothing parses.
        /// </summary>
        private static string ToIDList(string sIDList)
        {
            string sResult = string.Join(",", sIDList.Split(',')
                .Select(s => { int id; return int.TryParse(s.Trim(), out id) ? id.ToString() : null; })
                .Where(s => s != null).ToArray());
            return sResult.Length > 0 ? sResult : "0";
        }
        #endregion
        #region 搜索
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // Searching reloads the list with the typed keyword. The keyword also goes into
                // the pager links so that paging keeps the filter.
                InitSpecialList(txtSearchKeyword.Text);
            }
            catch (Exception ex)
            {
                base.ShowResult("搜索" + sModuleName + "专题出现异常：" + ex.Message, JcCmsEnum.ErrorType.Error);
            }
        }
        #endregion
    }
}
