/*
 * Admin page for the comments on one record of one module, both given by the query string. Each
 * request first checks an admin permission chosen by ModuleID. A first load shows a paged list,
 * with 20 comments per page. The delete button takes the ticked IDs posted in the IDList form
 * field and cleans them with ToIDList. It deletes those comments, reports the count and reloads
 * the list. Both paths report errors through ShowResult, which shows the module name and the
 * RecordID.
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
using Just.CmsKenel.DAL.Comment;
using Just.WebControls;
namespace RalviRio.Admin
{
    public class Admin_Comment : JcPage
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected Panel pnlLinkManage;
        protected DataList dlCommentList;
        protected JcPageButton pbComment;
        protected Button btnDelete;

        protected void Page_Load(object sender, EventArgs e)
        {
            {
                // ModuleID picks the permission list: 1 is software, 2 is pictures, 3 is products,
                // and any other value, including a missing one (default 0), is articles. Each
                // string names the personal, department and all-item rights, separated by commas.
                switch (base.GetRequestInt("ModuleID", 0))
                {
                    case 1:
                        base.CheckAdminPage("个人软件管理,部门软件管理,所有软件管理", false);
                        break;
                    case 2:
                        base.CheckAdminPage("个人图片管理,部门图片管理,所有图片管理", false);
                        break;
                    case 3:
                        base.CheckAdminPage("个人产品管理,部门产品管理,所有产品管理", false);
                        break;
                    default :
                        base.CheckAdminPage("个人文章管理,部门文章管理,所有文章管理", false);
                        break;
                }
                // The list loads only on the first request. The delete handler reloads it itself
                // after a postback.
                if (!IsPostBack)
                    this.InitCommentList();
            }
        }
        #region 初始化评论列表
        private void InitCommentList()
        {
            try
            {
                JcCommentRSet set = new JcCommentRSet();
                set.AllowPaging = true;
                set.PageSize = 20;
                // Page defaults to 1 when the query value is missing or unparsable.
                set.Page = GetRequestInt("Page",1);
                set.LoadComment(GetRequestInt("ModuleID",0), GetRequestInt("RecordID",0));
                // The pager values are read after LoadComment, so they reflect the record set's
                // state after loading.
                pbComment.Page = set.Page;
                pbComment.PageCount = set.PageCount;
                dlCommentList.DataSource = set.DataSource;
                dlCommentList.DataBind();
            }
            catch (Exception ex)
            {
                // RecordID is echoed as the raw query text. It is HTML-encoded because the message
                // is built with span markup.
                base.ShowResult("载入<span>["+JcModuleHelper .GetModuleName (GetRequestInt("ModuleID",0)) +"ID："+HttpUtility.HtmlEncode(GetRequestString("RecordID","0"))+"]</span>的评论列表时出现异常："+ex.Message,JcCmsEnum.ErrorType.Error );
            }
        }
        #endregion

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                string sIDList = Request.Form["IDList"];
                // An absent or empty IDList skips the cleaning step and reaches DeleteComment
                // unchanged, as null or an empty string.
                if (!string.IsNullOrEmpty(sIDList))
                {
                    sIDList = ToIDList(sIDList);
                }
                int iCount=JcCommentRSet.DeleteComment(sIDList);
                base.ShowResult("共计删除<span>["+ JcModuleHelper .GetModuleName (GetRequestInt("ModuleID",0))+"ID：" + HttpUtility.HtmlEncode(GetRequestString("RecordID", "0")) + "]</span>的评论<span>" +iCount.ToString()+"</span>条",JcCmsEnum.ErrorType.Ok);
                // The list is reloaded so that the page shows the comments left after the delete.
                this.InitCommentList();
            }
            catch (Exception ex)
            {
                base.ShowResult("批量删除<span>[" + JcModuleHelper.GetModuleName(GetRequestInt("ModuleID", 0)) + "ID：" + HttpUtility.HtmlEncode(GetRequestString("RecordID", "0")) + "]</span>的评论时出现异常："+ex.Message,JcCmsEnum.ErrorType.Error );
            }
        }

        /// <summary>
        /// Splits on commas, trims each piece and keeps only the pieces that int.TryParse accepts,
        /// written back in canonical form. For example, " 3,x, +12" becomes "3,12". When no piece
        /// parses, it returns "0" so the result is never empty.
        /// </summary>
        private static string ToIDList(string sIDList)
        {
            string sResult = string.Join(",", sIDList.Split(',')
                .Select(s => { int id; return int.TryParse(s.Trim(), out id) ? id.ToString() : null; })
                .Where(s => s != null).ToArray());
            return sResult.Length > 0 ? sResult : "0";
        }
    }
}
