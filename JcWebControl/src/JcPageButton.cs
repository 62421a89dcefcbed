/*
 * Base for pager controls. It keeps the page count, current page, page-list width, link base,
 * anchor and button captions in view state, and leaves building the HTML to subclasses through
 * GetDefaultButton. At render time, when ListControlID names an IPageButton in the same naming
 * container, that list's current page, page count and link base overwrite the stored ones before
 * the HTML is written. When no link base is set, one is built from the current request URL with
 * any page parameter removed.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Just.WebControls
{
    /// <summary>
    /// 分页按钮基类。第i页的链接为 LinkPath + "&amp;page=" + i + anchor
    /// </summary>
    public abstract class JcPageButton : JcWebControlBase
    {
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return StateBag.GetInt("PageCount", 0); }
            set { StateBag.SetValue("PageCount", value); }
        }

        /// <summary>
        /// 当前页,小于1时为1
        /// </summary>
        public new int Page
        {
            // The new Page property hides Control.Page, so inside this class and its subclasses
            // Page means the page number. Values below 1, such as 0 or -3, read back as 1.
            get { return Math.Max(1, StateBag.GetInt("Page", 1)); }
            set { StateBag.SetValue("Page", value); }
        }

        /// <summary>
        /// 当前页前后各显示的页码数
        /// </summary>
        public int PageListNum
        {
            get { return StateBag.GetInt("PageListNum", 5); }
            set { StateBag.SetValue("PageListNum", value); }
        }

        /// <summary>
        /// 分页链接的公共部分(含"?"),未设置时为当前地址去掉page参数
        /// </summary>
        public string LinkPath
        {
            get { return StateBag.GetString("LinkPath", null) ?? GetCurrentLinkPath(); }
            set { StateBag.SetValue("LinkPath", value); }
        }

        /// <summary>
        /// 链接后附加的锚点,如"#list"
        /// </summary>
        public string anchor
        {
            get { return StateBag.GetString("anchor", ""); }
            set { StateBag.SetValue("anchor", value); }
        }

        public string FirstButton
        {
            get { return StateBag.GetString("FirstButton", "首页"); }
            set { StateBag.SetValue("FirstButton", value); }
        }

        public string LastButton
        {
            get { return StateBag.GetString("LastButton", "末页"); }
            set { StateBag.SetValue("LastButton", value); }
        }

        public string PrevButton
        {
            get { return StateBag.GetString("PrevButton", "上一页"); }
            set { StateBag.SetValue("PrevButton", value); }
        }

        public string NextButton
        {
            get { return StateBag.GetString("NextButton", "下一页"); }
            set { StateBag.SetValue("NextButton", value); }
        }

        /// <summary>
        /// 要分页的列表控件(IPageButton)的ID;设置后当前页、总页数和链接都取自该列表
        /// </summary>
        public string ListControlID
        {
            get { return StateBag.GetString("ListControlID", ""); }
            set { StateBag.SetValue("ListControlID", value); }
        }

        /// <summary>
        /// 取得分页按钮的HTML
        /// </summary>
        public abstract string GetDefaultButton();

        /// <summary>
        /// 取得上一页、页码列表和下一页的HTML
        /// </summary>
        protected abstract string GetPageList();

        /// <summary>
        /// 当前地址去掉page参数后的部分
        /// </summary>
        private string GetCurrentLinkPath()
        {
            if (Context == null) return "?";
            // Splitting with a limit of 2 keeps any later '?' inside the query part.
            string[] arrUrl = Context.Request.RawUrl.Split(new char[] { '?' }, 2);
            List<string> listParam = new List<string>();
            if (arrUrl.Length > 1)
            {
                foreach (string sParam in arrUrl[1].Split('&'))
                {
                    // Empty pieces from a doubled '&' are dropped, as is every parameter starting
                    // with page= in any letter case. pagesize=10 is kept because it lacks the '='
                    // right after page.
                    if (sParam.Length > 0 && !sParam.StartsWith("page=", StringComparison.OrdinalIgnoreCase))
                        listParam.Add(sParam);
                }
            }
            // For /list.aspx?id=3&page=2 this returns /list.aspx?id=3, so appending &page=5 gives
            // /list.aspx?id=3&page=5. With no query it returns /list.aspx?.
            return arrUrl[0] + "?" + string.Join("&", listParam.ToArray());
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (ListControlID.Length > 0)
            {
                // If the ID is not found, or the control is not an IPageButton, the stored values
                // are used unchanged.
                IPageButton list = (NamingContainer ?? this).FindControl(ListControlID) as IPageButton;
                if (list != null)
                {
                    Page = list.GetCurrPage();
                    PageCount = list.GetPageCount();
                    LinkPath = list.GetLinkPath();
                }
            }
            writer.Write(GetDefaultButton());
        }
    }
}
