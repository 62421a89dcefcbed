/*
 * Shows the logged-in member's job application records as a paged list, after optionally deleting
 * one of them. Page_Load first runs the page setup and the member permission check. When the query
 * string asks for a delete, it removes that record before the list is loaded, so the list shown
 * already leaves it out. Any exception in the delete, the limit text or the list loading is
 * written to the log, and the list is then left unbound.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;

public class member_Member_Job : Just.CmsKenel.JcPage
{
    protected HtmlHead Head1;
    protected HtmlGenericControl JustResultBox;
    protected HtmlForm form1;
    protected Panel pnlManage;
    protected DataList dlMemberJobList;
    protected Just.WebControls.JcPageButton PageButton;
    protected Just.WebControls.JcSpan spnMemberJobLimitNum;

    protected void Page_Load(object sender, EventArgs e)
    {
        InitPage();
        //检查权限
        CheckMemberPage("应聘职位");
        try
        {
            //删除会员应聘记录
            if (Request.QueryString["type"] != null && Request.QueryString["type"].Equals("del"))
            {
                // The delete is scoped to the logged-in member's ID together with the requested
                // record ID, and only a count above zero is reported as success.
                if (JcMemberJobRecord.DelMemberJob(JcMemberRecord.GetLoginInfo().MemberID, Convert.ToInt32(Request.QueryString["ID"])) > 0)
                {
                    ShowResult("删除ID号为[" + HttpUtility.HtmlEncode(Request.QueryString["ID"]) + "]的应聘应录成功");
                }
                else
                {
                    ShowResult("失败!ID号为[" + HttpUtility.HtmlEncode(Request.QueryString["ID"]) + "]的应聘应录不存在,或已经通过审核,您无法进行该操作.");
                }
            }
            Ajax.Utility.RegisterTypeForAjax(typeof(JcClassRSet));
            this.spnMemberJobLimitNum.Text = JcGlobalMessage.GetMessage().MemberJobLimitNum.ToString();
            JcMemberJobRSet mj = new JcMemberJobRSet();
            mj.AllowPaging = true;
            mj.PageSize = 20;
            // Convert.ToInt32 turns a missing "page" value into 0 and throws on non-numeric text.
            // That exception lands in the catch below, so the list is not bound.
            mj.Page = Convert.ToInt32(Request.QueryString["page"]);
            mj.LoadByMemberID(JcMemberRecord.GetLoginInfo().MemberID);
            PageButton.PageCount = mj.PageCount;
            PageButton.Page = Convert.ToInt32(Request.QueryString["page"]);

            dlMemberJobList.DataSource = mj.DataSource;
            dlMemberJobList.DataBind();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：查询会员应聘记录时出现异常" + ex.Message, JcLogLevel.Error);
        }
    }
}
