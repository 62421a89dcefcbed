/*
 * Shows a logged-in member either their exam results or the papers still open to them, in pages of
 * 20. After InitPage and the permission check, a type of "examine" loads results by member ID into
 * dlResultList. Any other request lists papers for the member's group or with MemberGroup -1 that
 * have no result row for this member yet. Exceptions are written to the log and leave both panels
 * at their default visibility.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Exam;
using Just.CmsKenel.WebControls;
using Just.CmsKenel.DAL.Member;
using Just.DataBase;
using Just.WebControls;

namespace RalviRio.member
{
    public class Member_Exam : JcPage
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected Just.WebControls.JcSpan spnMenu;
        protected Panel pnlPaperManage;
        protected DataList dlPaperList;
        protected Just.WebControls.JcPageButton pbPaper;
        protected Panel pnlResultManage;
        protected DataList dlResultList;
        protected Just.WebControls.JcPageButton pbResult;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitPage();
            CheckMemberPage("参加考试");
            try
            {
                if (Request.QueryString["type"] != null && Request.QueryString["type"].Equals("examine"))
                {
                    JcExamResultInfoRSet jrs = new JcExamResultInfoRSet();
                    jrs.AllowPaging = true;
                    jrs.PageSize = 20;
                    // A missing Page value converts to 0 through Convert.ToInt32(null);
                    // QueryString lookups ignore case, so "Page" and "page" read the same value.
                    jrs.Page = Convert.ToInt32(Request.QueryString["Page"]);//为了.net1.1的兼容性
                    jrs.LoadByMemberID(JcMemberRecord.GetLoginInfo().MemberID, -1);

                    // The result pager takes the raw query value, while the paper branch below
                    // takes the record set's Page after loading.
                    pbResult.PageCount = jrs.PageCount;
                    pbResult.Page = Convert.ToInt32(Request.QueryString["page"]);//为了.net1.1的兼容性
                    dlResultList.DataSource = jrs.DataSource;
                    dlResultList.DataBind();

                    pnlResultManage.Visible = true;
                }
                else
                {           
                    JcExamPaperRSet jrs = new JcExamPaperRSet();
                    jrs.AllowPaging = true;
                    // Papers with MemberGroup -1 are listed for every member. Single quotes in the
                    // member ID are doubled so it stays one SQL string literal, e.g. a'b becomes
                    // a''b.
                    jrs.SqlWhere = "(MemberGroup = -1 or MemberGroup=" + JcMemberRecord.GetLoginInfo().MemberGroup.ToString() + ") and id not in (select paperid from JT_ExamResult where memberid='" + JcMemberRecord.GetLoginInfo().MemberID.Replace("'", "''") + "')";
                    jrs.PageSize = 20;
                    jrs.Page = Convert.ToInt32(Request.QueryString["Page"]);//为了.net1.1的兼容性
                    jrs.Load();

                    pbPaper.PageCount = jrs.PageCount;
                    pbPaper.Page = jrs.Page;
                    dlPaperList.DataSource = jrs.DataSource;
                    dlPaperList.DataBind();

                    pnlPaperManage.Visible = true;
                }

            }
            catch (Exception ex)
            {
                // The error is logged rather than rethrown, so the page still renders, without
                // list data.
                WriteLog("会员中心：查询会员考试结果时出现异常" + ex.Message, JcLog.OpLogType.Error);
            }
        }
    }
}
