/*
 * Code-behind for the order admin page: it lists records with BookType=1 six per page, newest
 * first, and deletes them singly by query string or in batches from a posted ID list. Page_Load
 * handles first loads and the single delete, and btnBatchManage_Click handles the batch postback.
 * Both finish by calling LoadGuestBookList, which fills the DataList and the pager.
 */
using System;


using Just.DataBase;
using Just.CmsKenel;
using Just.CmsKenel.DAL.GuestBook;

namespace RalviRio.Admin
{
	public class Admin_Order : JcPage
	{
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Just.WebControls.JcSpan spnMenu;
        protected Just.WebControls.JcDiv divList;
        protected System.Web.UI.WebControls.DataList dlGuestBookList;
        protected Just.WebControls.JcPageButton PageButton;
        protected System.Web.UI.WebControls.DropDownList ddlBatchType;
        protected System.Web.UI.WebControls.Button btnBatchManage;


        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The admin check runs before any query-string action, on postbacks too.
            this.CheckAdminPage("网站订单管理");

            if (!this.IsPostBack)
            {
                // A missing or unknown "type" value falls to the default branch, which only lists
                // orders.
                switch (Request.QueryString["type"])
                {
                    case "del":
                        {
                            try
                            {
                                // A missing GuestBookID converts to 0; a non-numeric one throws
                                // FormatException, which is logged below.
                                JcGuestBookRecord jcGuestBook = new JcGuestBookRecord(Convert.ToInt32(Request.QueryString["GuestBookID"]));
                                jcGuestBook.Delete();
                                // The list is reloaded after the delete so the removed order no
                                // longer shows.
                                this.LoadGuestBookList();
                                this.ShowResult("成功删除ID号为<span>[" + Request.QueryString["GuestBookID"] + "]</span>的订单", ResultType.Successful);
                                divList.Visible = true;
                            }
                            catch (Exception err)
                            {
                                // On failure only a log entry is written; divList is not made
                                // visible here.
                                WriteLog("删除订单过程中出现错误：<span>" + err.Message + "</span>", LogType.Error);
                            }

                            break;
                        }
                    default:
                        {
                            this.LoadGuestBookList();
                            divList.Visible = true;
                            break;
                        }
                }
            }

        }//end Page_Load


        /// <summary>
        /// Errors are logged rather than rethrown, so callers carry on and still show divList.
        /// </summary>
        private void LoadGuestBookList()
        {
            try
            {
                JcGuestBookRSet listRecord = new JcGuestBookRSet();
                listRecord.AllowPaging = true;
                listRecord.PageSize = 6;
                // A missing Page parameter converts to 0; how page 0 is treated is up to
                // JcGuestBookRSet.
                listRecord.Page = Convert.ToInt32(Request.QueryString["Page"]);
                listRecord.SqlWhere = "BookType=1";
                // The id ordering breaks ties between orders with the same addtime, which keeps
                // paging stable.
                listRecord.SqlOrderBy = " addtime desc,id desc";
                listRecord.Load();
                // The pager reads Page back from the record set after Load, so it matches the page
                // actually loaded.
                PageButton.PageCount = listRecord.PageCount;
                PageButton.Page = listRecord.Page;
                this.dlGuestBookList.DataSource = listRecord.DataSource;
                this.dlGuestBookList.DataBind();
            }
            catch (Exception err)
            {
                WriteLog("载入订单列表过程中出现错误：<span>" + err.Message + "</span>", LogType.Error);
            }
        }

        protected void btnBatchManage_Click(object sender, EventArgs e)
        {
            // The default "0" makes the statement "id in(0)" when the posted list is missing or
            // rejected.
            string strID = "0";
            // Only digits and commas pass, for example "3,7,12", which becomes "id in(3,7,12)".
            if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0 && System.Text.RegularExpressions.Regex.IsMatch(Request.Form["IDList"], @"^[\d\,]+$"))
            {
                strID = Request.Form["IDList"].Replace("'", "''");
            }

            try
            {
                // Only the batch-delete option does anything; any other selection just reloads the
                // list.
                switch (ddlBatchType.SelectedValue)
                {
                    case "批量删除":
                        {
                            JcDbFactory.ExecuteNonQuery("delete from JT_GuestBook where id in(" + strID + ")");
                            ShowResult("成功删除ID为<span>[" + strID + "]</span>的订单", ResultType.Successful);
                            break;
                        }
                }

                LoadGuestBookList();
                divList.Visible = true;
            }
            catch (Exception err)
            {
                WriteLog("执行订单批量管理过程中出现错误：<span>" + err.Message + "</span>", LogType.Error);
            }
        }




	}
}//Namespace
