/*
 * Renders a pager: first and last links, a numbered window around the current page, previous and
 * next links, and a page x/y label. When the request carries MakeHtml, links come from the
 * channel's static-page rule with {Page} substituted; otherwise they append &page=n and the anchor
 * to LinkPath.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Just.CmsKenel.Model;
using Just.DataBase;
using Just.Web;
using Just.WebControls;
namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 内容管理系统分页按钮控件
    /// </summary>
    [ToolboxData("<{0}:JcCmsPageButton runat=server></{0}:JcCmsPageButton>")]
    public class JcCmsPageButton : JcPageButton
    {
        public string SelectedIndexStyle
        {
            set { StateBag.SetValue("SelectedIndexStyle", value); }
            // Stored in the StateBag; red text marks the current page number until another style
            // is set.
            get { return StateBag.GetString("SelectedIndexStyle", "color:red;"); }
        }
        public override string GetDefaultButton()
        {
            if (HttpContext.Current.Request["MakeHtml"] != null)
            {
                // Convert.ToInt32 turns a missing ChannelID into 0.
                int iChannelID = Convert.ToInt32(HttpContext.Current.Request.QueryString["ChannelID"]);
                JcChannelInfo pChannelInfo = JcChannelProvider.Current.GetChannelInfo(iChannelID);

                string sLinkUrl = "";
                if (HttpContext.Current.Request["ClassID"] != null)
                {
                    // The ClassID value is HTML-encoded before it replaces {ClassID}, and the
                    // catalog and rule are joined with a backslash.
                    sLinkUrl = JcGlobalMessage.GetMessage().RootPath + pChannelInfo.Catalog + "\\" + pChannelInfo.BuildRuleClassList.Replace("{ClassID}", HttpUtility.HtmlEncode(HttpContext.Current.Request["ClassID"].ToString()));
                }
                else
                {
                    sLinkUrl = JcGlobalMessage.GetMessage().RootPath + pChannelInfo.Catalog + "\\" + pChannelInfo.BuildRuleList;
                }


                string sOut = "<a href=\"{0}\" title=\"首页\">{5}</a> {3} <a href=\"{4}\" title=\"末页\">{6}</a> 页次：{1}/{2}页";
                // Placeholders map to first link, current page, page count, number list, last link
                // and the two button captions; the current page prints as 0 when there are no
                // pages, e.g. PageCount 0 gives 0/0.
                return string.Format(sOut, sLinkUrl.Replace("{Page}", "1"), PageCount < 1 ? 0 : Page, PageCount, GetHtmlPageList(sLinkUrl), sLinkUrl.Replace("{Page}", PageCount.ToString()), FirstButton, LastButton);
            }
            else
            {
                string sOut = "<a href=\"{0}&page=1{5}\" title=\"首页\">{6}</a> {3} <a href=\"{0}&page={2}{5}\" title=\"末页\">{7}</a> 页次：{1}/{2}页";
                // Argument {4} is an empty string that the format never uses; {5} is the anchor
                // appended after each page number.
                return string.Format(sOut, LinkPath, PageCount < 1 ? 0 : Page, PageCount, GetPageList(), "", anchor, FirstButton, LastButton);

            }
        }
        protected override string GetPageList()
        {
            string sOut = "";
            if (Page > 1)
            {
                sOut = sOut + "<a href=\"" + LinkPath + "&page=" + (Page - 1) + anchor + "\" title=\"上一页\">" + PrevButton + "</a> ";
            }
            // The window spans PageListNum pages on each side of Page, clipped to 1..PageCount.
            // With PageListNum 3 and 20 pages, Page 10 lists 7-13 and Page 19 lists 16-20.
            int iStart = Page - PageListNum < 1 ? 1 : Page - PageListNum;
            int iEnd = Page + PageListNum > PageCount ? PageCount : Page + PageListNum;
            // Near the start the window is pinned at 1 and widened to 2*PageListNum+1 pages, e.g.
            // Page 3 lists 1-7; with PageCount 0 the loop lists nothing.
            if (Page <= PageListNum + 1)
            {
                iStart = 1;
                iEnd = 2 * PageListNum + 1 < PageCount ? 2 * PageListNum + 1 : PageCount;
            }
            for (int i = iStart; i <= iEnd; i++)
            {

                if (i == Page)
                {
                    sOut += "<span style=\"" + SelectedIndexStyle  + "\">" + i.ToString() + "</span> ";
                }
                else
                {
                    sOut = sOut + "<a href=\"" + LinkPath + "&page=" + i + anchor + "\">" + i + "</a> ";
                }
            }
            // Next appears only before the last page, previous only after the first.
            if (Page < PageCount)
            {
                sOut = sOut + "<a href=\"" + LinkPath + "&page=" + (Page + 1) + anchor + "\" title=\"下一页\">" + NextButton + "</a>";
            }

            return sOut;
        }
        /// <summary>
        /// 生成静态页面的分页列表
        /// </summary>
        /// <param name="sLinkUrl">链接地址,需要传入链接地址，自动替换{Page}为指定页</param>
        /// <returns></returns>
        protected string GetHtmlPageList(string sLinkUrl)
        {
            string sOut = "";
            if (Page > 1)
            {
                sOut = sOut + "<a href=\"" + sLinkUrl.Replace("{Page}", Convert.ToString(Page - 1)) + "\" title=\"上一页\">" + PrevButton + "</a> ";
            }
            // Same window rules as GetPageList; only the link form differs, each number replacing
            // {Page} in sLinkUrl.
            int iStart = Page - PageListNum < 1 ? 1 : Page - PageListNum;
            int iEnd = Page + PageListNum > PageCount ? PageCount : Page + PageListNum;
            if (Page <= PageListNum + 1)
            {
                iStart = 1;
                iEnd = 2 * PageListNum + 1 < PageCount ? 2 * PageListNum + 1 : PageCount;
            }
            for (int i = iStart; i <= iEnd; i++)
            {

                if (i == Page)
                {
                    sOut += "<span style=\"" + SelectedIndexStyle + "\">" + i.ToString() + "</span> ";
                }
                else
                {
                    sOut = sOut + "<a href=\"" + sLinkUrl.Replace("{Page}", i.ToString()) + "\">" + i + "</a> ";
                }
            }
            if (Page < PageCount)
            {
                sOut = sOut + "<a href=\"" + sLinkUrl.Replace("{Page}", Convert.ToString(Page + 1)) + "\" title=\"下一页\">" + NextButton + "</a>";
            }
            return sOut;
        }
    }
}
