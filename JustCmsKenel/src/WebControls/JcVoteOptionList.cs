/*
 * Web control that lists the options of one vote theme with their vote counts. InitRecordSet loads
 * one page of Rows times Cols options whose ThemeID equals VoteThemeID, and InitTagList exposes
 * the ID, title and count as tags. GetRenderHtml renders through GetCacheHtml, while
 * GetVoteResultByMatch renders directly with a template captured by a regex match.
 */
namespace Just.CmsKenel.WebControls
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Just.DataBase;
    using Just.Utility;
    using Just.CmsKenel.Html;
    using Just.CmsKenel.DAL.Vote;
    using Just.CmsKenel.DAL.Member;
    using Just.CmsKenel;

    /// <summary>
    /// 类名：JcVoteOptionList
    /// 描述：投票选项列表控件
    /// 时间：2010/1/16 17:11:32
    /// 备注：代码由软件自动生成，不要轻易改变
    /// </summary>
    [ToolboxData("<{0}:JcVoteOptionList runat=server></{0}:JcVoteOptionList>")]
    public class JcVoteOptionList : JcCmsListBase
    {
        /// <summary>
        /// Until VoteThemeID is set, the query filters on ThemeID=-1.
        /// </summary>
        private int iVoteThemeID = -1;

        /// <summary>
        /// 功能说明：构造函数
        /// </summary>
        public JcVoteOptionList()
        {
            TemplateName = "VoteOptionList";
        }

        /// <summary>
        /// 功能说明：初始化数据源
        /// </summary>
        protected override void InitRecordSet()
        {
            sTemplate = TemplateHtml;
            JcVoteOptionRSet rsTmp = new JcVoteOptionRSet();
            rsTmp.Page = CurrPage;
            rsTmp.PageSize = Rows * Cols;
            rsTmp.TopSum = Rows * Cols;
            rsTmp.AllowPaging = AllowPaging;
            // No sort order is passed to the query.
            rsTmp.LoadWith("ThemeID=" + this.iVoteThemeID.ToString(), "");
            AddQuery();
            iPageCount = rsTmp.PageCount;
            sLinkPath = "?";
            _dtDataSource = rsTmp.DataTable;
        }

        /// <summary>
        /// 功能说明：初始化列表头标签列表
        /// </summary>
        /// <param name="row"></param>
        protected override void InitTagList(DataRow row)
        {
            this.htCommonTags.Add("选项ID", row["ID"]);
            this.htCommonTags.Add("选项标题", row["title"]);
            this.htCommonTags.Add("选项票数", row["VoteCount"]);
        }

        /// <summary>
        /// 功能说明：根据匹配结果获取结果
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public string GetVoteResultByMatch(System.Text.RegularExpressions.Match match)
        {
            try
            {
                if (match.Success)
                {
                    // A successful ListHtml group replaces the control's template; a failed match
                    // or group keeps the current template.
                    if (match.Groups["ListHtml"].Success)
                    {
                        this.TemplateHtml = match.Groups["ListHtml"].Value;
                    }
                }
                // GetListHtml is called directly here, not through GetCacheHtml as in
                // GetRenderHtml.
                return this.GetListHtml();
            }
            catch (Exception ex)
            {
                throw new Exception("根据捕获的投票结果模板生成HTML时出现异常:"+ex.Message);
            }
        }

        /// <summary>
        /// 功能说明：获取HTML文本
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            return this.GetCacheHtml(new OnRenderHtml(GetListHtml), this.CurrPage.ToString());
        }

        #region 公开属性

        [Category("Data"),
        Description("设置投票主题id")]
        public int VoteThemeID
        {
            set
            {
                this.iVoteThemeID = value;
            }
        }

        #endregion
    }
}
