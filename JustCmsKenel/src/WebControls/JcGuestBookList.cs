/*
 * A paged list control for guestbook entries with BookType 0, newest first. InitRecordSet loads
 * one page, and InitTagList maps each entry to template tags, hiding flagged content from viewers
 * without the guestbook admin right. GetSingleHtml keeps or strips the reply block depending on
 * whether a reply exists. The cached output varies by page and by that admin right, since both
 * change what is shown.
 */
using System;
using System.Data;
using Just.CmsKenel.DAL.GuestBook;
using Just.Web;
using System.Web.UI;
using System.Text.RegularExpressions;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 留言列表控件
    /// </summary>
    [ToolboxData("<{0}:JcGuestBookList runat=server></{0}:JcGuestBookList>")]
    public class JcGuestBookList : JcCmsListBase
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public JcGuestBookList()
        {
            TemplateName = "GuestBookList";
        }

        protected override void InitRecordSet()
        {
            sTemplate = TemplateHtml;

            JcGuestBookRSet rsLoad = new JcGuestBookRSet();
            rsLoad.Page = CurrPage;
            // Page size is the grid size: 5 rows by 2 columns show 10 entries, and TopSum takes
            // the same value.
            rsLoad.PageSize = Rows * Cols;
            rsLoad.TopSum = Rows * Cols;
            rsLoad.AllowPaging = AllowPaging;
            rsLoad.LoadWith("BookType=0", "id desc");
            AddQuery();
            iPageCount = rsLoad.PageCount;
            sLinkPath = "?";
            _dtDataSource = rsLoad.DataTable;
        }

        protected override void InitTagList(DataRow row)
        {
            htCommonTags.Add("记录ID", row["ID"]);
            htCommonTags.Add("妮称", row["PosterName"]);
            htCommonTags.Add("留言人IP", JcWeb.GetHideIP(Convert.ToString(row["PosterIP"])));
            htCommonTags.Add("留言时间", row["AddTime"]);
            htCommonTags.Add("回复人", row["Replyer"]);
            htCommonTags.Add("回复内容", row["ReplyContent"]);
            htCommonTags.Add("回复时间", row["ReplyTime"]);
            htCommonTags.Add("QQ", row["QQ"]);
            htCommonTags.Add("邮箱", row["Mail"]);
            htCommonTags.Add("个人主页", row["HomeWeb"]);
            // The avatar path is built from the Head value; for example, Head 3 gives
            // skin/just/head/3.gif under the site root.
            htCommonTags.Add("头像", JcGlobalMessage.GetMessage().RootPath + "skin/just/head/" + Convert.ToString(row["Head"]) + ".gif");
            htCommonTags.Add("留言人性别", row["Sex"]);
            string sContent = Convert.ToString(row["Content"]);
            // An entry with IsHide set to 1 shows a placeholder unless the current viewer passes
            // the 网站留言管理 admin check.
            if (Convert.ToInt32(row["IsHide"]) == 1)
            {
                if (DAL.Member.JcMemberRecord.CheckAdminPower("网站留言管理") != DAL.Member.JcMemberLoginInfo.LoginStatus.Success)
                {
                    sContent = "<span class=\"keyword\">[留言内容仅管理员可见]</span>";
                }
            }
            htCommonTags.Add("留言内容", sContent);

        }

        /// <summary>
        /// 获取信息模板中的一条信息化的html
        /// </summary>
        /// <returns>Html代码段</returns>
        protected override string GetSingleHtml()
        {
            // 如果回复内容为空，则删除对应的标签
            string sResult = base.GetSingleHtml();
            // DBNull reply content converts to an empty string, so an unanswered entry takes the
            // else branch.
            if (htCommonTags["回复内容"].ToString().Length > 0)
            {
                // With a reply present, only the marker tags are removed and the text between them
                // stays.
                sResult = sResult.Replace("{JustDisplay:GuestBookReply}", "");
                sResult = sResult.Replace("{/JustDisplay:GuestBookReply}", "");
            }
            else
            {
                // Without a reply, each marked block is removed along with its content. The lazy
                // match stops at the nearest closing tag, so several blocks are removed one by
                // one.
                sResult = Regex.Replace(sResult, "\\{JustDisplay:GuestBookReply\\}[\\s\\S]*?\\{/JustDisplay:GuestBookReply\\}", "", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            }
            return sResult;

        }
        public override string GetRenderHtml()
        {
            // The admin flag is part of the cache key, so the copy showing hidden content to an
            // administrator is kept apart from the one other visitors get.
            return this.GetCacheHtml(GetListHtml, new string[] { Convert.ToString(CurrPage), Convert.ToString(DAL.Member.JcMemberRecord.CheckAdminPower("网站留言管理") == DAL.Member.JcMemberLoginInfo.LoginStatus.Success) });
        }
    }
}
