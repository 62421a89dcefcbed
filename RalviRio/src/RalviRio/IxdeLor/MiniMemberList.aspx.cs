/*
 * Shows a paged member search list, ten rows per page, newest registration first. The search
 * criteria come from the query string on a normal request, or from the search form when the search
 * button posts back. Both paths run the same JcMemberRSet search, bind dlMemberList and give
 * PageButton a link that carries the criteria and selectMode. Following a page link therefore
 * comes back through Page_Load with the same filters.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Just.CmsKenel.DAL.Member;
using Just.CmsKenel;

namespace RalviRio.IxdeLor
{
    public partial class MiniMemberList : JcPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // A ThreadAbortException, as raised by Response.Redirect or Response.End, is caught on
            // its own so it is swallowed rather than logged as a failure.
            try
            {
                CheckMemberPage("会员查询");
                if (!IsPostBack)
                {
                    JcMemberRSet mrs = new JcMemberRSet();
                    mrs.AllowPaging = true;
                    // Convert.ToInt32 returns 0 when the page parameter is missing. A non-numeric
                    // value throws a FormatException, which the general catch logs.
                    mrs.Page = Convert.ToInt32(Request.QueryString["page"]);
                    mrs.PageSize = 10;
                    mrs.SqlOrderBy = "RegTime desc, id desc";
                    // Absent query parameters reach the search as null.
                    mrs.SearchMemberList(Request.QueryString["GroupID"], Request.QueryString["MemberID"], Request.QueryString["RealName"], Request.QueryString["BeginTime"], Request.QueryString["EndTime"], Request.QueryString["IsLocked"]);
                    dlMemberList.DataSource = mrs.DataSource;
                    dlMemberList.DataBind();

                    PageButton.PageCount = mrs.PageCount;
                    PageButton.Page = Convert.ToInt32(Request.QueryString["page"]);
                    // selectMode is placeholder {6} although it is the last argument. The order of
                    // the arguments, not their position in the URL, decides which value fills each
                    // placeholder.
                    PageButton.LinkPath = string.Format("MiniMemberList.aspx?type=manage&selectMode={6}&GroupID={0}&MemberID={1}&RealName={2}&BeginTime={3}&EndTime={4}&IsLocked={5}",
                        Request.QueryString["GroupID"],
                        Request.QueryString["MemberID"],
                        Request.QueryString["RealName"],
                        Request.QueryString["BeginTime"],
                        Request.QueryString["EndTime"],
                        Request.QueryString["IsLocked"],
                        Request.QueryString["selectMode"]
                        );

                    // The group dropdown is filled only on the first request, with an empty
                    // filter, ordered by PowerLevel ascending. Its value field is ID, which
                    // btnSearch passes as the GroupID criterion.
                    JcMemberGroupRSet mgrs = new JcMemberGroupRSet();
                    mgrs.LoadWith("", "PowerLevel asc");
                    ddlSearchMemberGroup.DataSource = mgrs.DataSource;
                    ddlSearchMemberGroup.DataTextField = "GroupName";
                    ddlSearchMemberGroup.DataValueField = "ID";
                    ddlSearchMemberGroup.DataBind();
                }
            }
            catch (System.Threading.ThreadAbortException)
            {}
            catch (Exception exp)
            {
                // Only the exception message is logged, marked as a failure.
                WriteLog("在载入迷你用户列表时出现异常：<span>" + exp.Message + "</span>", TipsEnmu.faild);
            }
        }


        /// <summary>
        /// A new search always starts at page 1, because changed criteria can change the page count
        /// and make the current page number meaningless.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                JcMemberRSet mrs = new JcMemberRSet();
                mrs.AllowPaging = true;
                mrs.PageSize = 10;
                mrs.Page = 1;
                mrs.SearchMemberList(ddlSearchMemberGroup.SelectedValue, tboxSearchMemberID.Text, tboxSearchRealName.Text, jdsSearchBeginTime.Value, jdsSearchEndTime.Value, ddlSearchIsLocked.SelectedValue);
                dlMemberList.DataSource = mrs.DataSource;
                dlMemberList.DataBind();
                PageButton.PageCount = mrs.PageCount;
                PageButton.Page = 1;
                // Each criterion is URL-encoded with the request's content encoding so that text
                // containing &, = or non-ASCII characters comes back intact when Page_Load reads
                // it from the query string.
                PageButton.LinkPath = string.Format("MiniMemberList.aspx?type=manage&selectMode={6}&GroupID={0}&MemberID={1}&RealName={2}&BeginTime={3}&EndTime={4}&IsLocked={5}",
                    HttpUtility.UrlEncode(ddlSearchMemberGroup.SelectedValue, Request.ContentEncoding),
                    HttpUtility.UrlEncode(tboxSearchMemberID.Text, Request.ContentEncoding),
                    HttpUtility.UrlEncode(tboxSearchRealName.Text, Request.ContentEncoding),
                    HttpUtility.UrlEncode(jdsSearchBeginTime.Value, Request.ContentEncoding),
                    HttpUtility.UrlEncode(jdsSearchEndTime.Value, Request.ContentEncoding),
                    HttpUtility.UrlEncode(ddlSearchIsLocked.SelectedValue, Request.ContentEncoding),
                    HttpUtility.UrlEncode(Request.QueryString["selectMode"], Request.ContentEncoding)
                    );
            }
            catch (Exception exp)
            {
                WriteLog("在搜索用户时出现异常：<span>" + exp.Message + "</span>", TipsEnmu.faild);
            }
        }
    }
}
