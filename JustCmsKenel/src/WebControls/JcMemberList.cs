/*
 * A paged list control of all members, newest registration first with ID as a tie-break. Each row
 * becomes tags such as account, group, real name, login count, money and points for the MemberList
 * template, and the output is cached per page.
 */
using System;
using System.Web.UI;
using System.Data;
using Just.CmsKenel.DAL.Member;
using Just.Web;
using Just.CmsKenel.TagsParser;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 会员列表控件
    /// </summary>
    [ToolboxData("<{0}:JcMemberList runat=server></{0}:JcMemberList>")]
    public class JcMemberList : JcCmsListBase
    {
        /// <summary>
        /// 构造方法 
        /// </summary>
        public JcMemberList()
        {
            TemplateName = "MemberList";
        }

        protected override void InitRecordSet()
        {
            sTemplate = TemplateHtml;

            JcMemberRSet rsLoad = new JcMemberRSet();
            rsLoad.Page = CurrPage;
            // The page holds Rows times Cols members; for example, 4 by 3 gives 12.
            rsLoad.PageSize = Rows * Cols;
            rsLoad.TopSum = Rows * Cols;
            rsLoad.AllowPaging = AllowPaging;
            // An empty filter excludes no member.
            rsLoad.LoadWith("", "Regtime desc, ID desc");
            AddQuery();
            iPageCount = rsLoad.PageCount;
            sLinkPath = "?" ;
            _dtDataSource = rsLoad.DataTable;

        }

        /// <summary>
        /// 把会员的标签信息，添加到集合中去
        /// </summary>
        /// <param name="row"></param>
        protected override void InitTagList(DataRow row)
        {
            htCommonTags.Add("会员ID", row["ID"]);
            htCommonTags.Add("会员帐号", row["MemberID"]);
            htCommonTags.Add("所属部门", row["GroupName"]);
            htCommonTags.Add("真实姓名", row["RealName"]);
            htCommonTags.Add("注册时间", row["RegTime"]);
            htCommonTags.Add("注册IP", row["RegIP"]);
            htCommonTags.Add("登录次数", row["Logintimes"]);
            htCommonTags.Add("金钱", row["JMoney"]);
            htCommonTags.Add("积分", row["Cent"]);

        }
        public override string GetRenderHtml()
        {
            // Apart from the page number, no per-visitor value enters the cache key.
            return this.GetCacheHtml(GetListHtml, new string[] {Convert.ToString( CurrPage)});
        }
    }
}
