/*
 * Admin page that lists exam questions 20 per page, filterable by question class and title
 * keyword. A first load takes ClassID and Title from the query string, and the Search button takes
 * them from the dropdown and textbox. Both paths call LoadQuestionList, which builds the WHERE
 * clause, loads the requested page and writes pager links carrying the same filter.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel.DAL.Exam;
using Just.CmsKenel.DAL.Member;

namespace RalviRio.Admin
{
    public partial class Admin_MiniQustionList : Just.CmsKenel.JcPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckAdminPage("题目查询");

            if (!IsPostBack)
            {
                int iClassID = -1;
                string sTitle = "";
                // ClassID -1 means no class filter.
                if (Request.QueryString["ClassID"] != null && Request.QueryString["ClassID"].Length > 0)
                {
                    iClassID = Convert.ToInt32(Request.QueryString["ClassID"]);
                }
                if (Request.QueryString["Title"] != null && Request.QueryString["Title"].Length > 0)
                {
                    sTitle = Request.QueryString["Title"];
                    // Decoding pairs with the HttpUtility.UrlEncode applied to the keyword when
                    // the pager link is built.
                    sTitle = HttpUtility.UrlDecode(sTitle);
                }
                LoadQuestionList(iClassID, sTitle);
            }
        }

        /// <summary>
        /// 载入试题列表
        /// </summary>
        /// <param name="iClassID"></param>
        /// <param name="sKeyword"></param>
        private void LoadQuestionList(int iClassID, string sKeyword)
        {
            try
            {
                String sSqlWhere = "1=1";
                if (iClassID > -1)
                {
                    sSqlWhere = sSqlWhere + " and QuestionClass=" + iClassID.ToString();
                }
                if (sKeyword.Length > 0)
                {
                    // Doubled single quotes keep the keyword inside the SQL literal.
                    sSqlWhere = sSqlWhere + " and Title like '%" + sKeyword.Replace("'", "''") + "%'";
                }

                JcExamQuestionRSet org = new JcExamQuestionRSet();
                org.AllowPaging = true;
                org.PageSize = 20;
                org.Page = Convert.ToInt32(Request.QueryString["Page"]);
                org.SqlWhere = sSqlWhere;
                org.SqlOrderBy = " addtime desc,id desc";
                org.Load();
                PageButton.PageCount = org.PageCount;
                PageButton.Page = org.Page;
                // The link always carries ClassID, which is -1 when there is no filter, plus the
                // encoded keyword.
                PageButton.LinkPath = "Admin_MiniQuestionList.aspx?ClassID=" + iClassID.ToString() + "&Title=" + HttpUtility.UrlEncode(sKeyword);
                dlQuestionList.DataSource = org.DataSource;
                dlQuestionList.DataBind();
            }
            catch (Exception err)
            {
                WriteLog("在载入试题列表时出现异常：<span>" + err.Message + "</span>", 3);
            }
        }

        //获取考试科目名称
        protected string GetClassName(int iClassID)
        {
            // The item index is the class ID plus one, so class 0 reads item 1. This relies on the
            // order of ddlSearchClass items, and an ID past the last item throws
            // ArgumentOutOfRangeException.
            return ddlSearchClass.Items[iClassID + 1].Text;
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // A search keeps the page number from the current query string.
            LoadQuestionList(Convert.ToInt32(ddlSearchClass.SelectedValue), tboxKeyword.Text);
        }
    }
}
