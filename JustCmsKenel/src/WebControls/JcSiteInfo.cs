/*
 * Fills a site statistics template. Online counts are read once from the global message object and
 * added as plain values. Content and member totals for articles, software, pictures,
 * announcements, members, guestbook, comments and links go into htDeferTags as methods rather than
 * results. Output goes through GetCacheHtml with no extra key.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.DAL;
using Just.DataBase;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// JcSiteInfo
    /// </summary>
    [ToolboxData("<{0}:JcSiteInfo runat=server></{0}:JcSiteInfo>")]
    public class JcSiteInfo : JcCmsControlBase
    {
        public JcSiteInfo()
        {
            TemplateName = "SiteInfo";
        }

        public override string GetRenderHtml()
        {
            return GetCacheHtml(GetSingleHtml);
        }

        protected override void InitTagList()
        {
            sTemplate = TemplateHtml;
            base.InitTagList();
            Just.CmsKenel.JcGlobalMessage jgm = Just.CmsKenel.JcGlobalMessage.GetMessage();
            htCommonTags.Add("在线游客人数", jgm.OnlineGuestSum);
            htCommonTags.Add("在线会员人数", jgm.OnlineMemberSum);
            // The total is the sum of the guest and member counts read in this call, not a
            // separate counter.
            htCommonTags.Add("总在线人数", jgm.OnlineGuestSum + jgm.OnlineMemberSum);
            htCommonTags.Add("最高在线人数", jgm.MaxOnlineSum);
            htCommonTags.Add("最高在线时间", jgm.MaxOnlineTime);
            // These are method groups, not calls, so no counting query runs inside this method.
            // Each count comes from whatever the base class does with htDeferTags.
            htDeferTags.Add("文章总数", Just.CmsKenel.DAL.Article.JcArticleRSet.GetAllCount);
            htDeferTags.Add("上月文章数量", Just.CmsKenel.DAL.Article.JcArticleRSet.GetLastMonthCount);
            htDeferTags.Add("本月文章数量", Just.CmsKenel.DAL.Article.JcArticleRSet.GetCurrentMonthCount);
            htDeferTags.Add("昨日文章数量", Just.CmsKenel.DAL.Article.JcArticleRSet.GetLastDayCount);
            htDeferTags.Add("今日文章数量", Just.CmsKenel.DAL.Article.JcArticleRSet.GetCurrentDayCount);
            htDeferTags.Add("软件总数", Just.CmsKenel.DAL.Soft.JcSoftRSet.GetAllCount);
            htDeferTags.Add("上月软件数量", Just.CmsKenel.DAL.Soft.JcSoftRSet.GetLastMonthCount);
            htDeferTags.Add("本月软件数量", Just.CmsKenel.DAL.Soft.JcSoftRSet.GetCurrentMonthCount);
            htDeferTags.Add("昨日软件数量", Just.CmsKenel.DAL.Soft.JcSoftRSet.GetLastDayCount);
            htDeferTags.Add("今日软件数量", Just.CmsKenel.DAL.Soft.JcSoftRSet.GetCurrentDayCount);
            htDeferTags.Add("图片总数", Just.CmsKenel.DAL.Picture.JcPictureRSet.GetAllCount);
            htDeferTags.Add("上月图片数量", Just.CmsKenel.DAL.Picture.JcPictureRSet.GetLastMonthCount);
            htDeferTags.Add("本月图片数量", Just.CmsKenel.DAL.Picture.JcPictureRSet.GetCurrentMonthCount);
            htDeferTags.Add("昨日图片数量", Just.CmsKenel.DAL.Picture.JcPictureRSet.GetLastDayCount);
            htDeferTags.Add("今日图片数量", Just.CmsKenel.DAL.Picture.JcPictureRSet.GetCurrentDayCount);
            htDeferTags.Add("公告总数", Just.CmsKenel.DAL.Announce.JcAnnounceRSet.GetAllCount);
            htDeferTags.Add("上月公告数量", Just.CmsKenel.DAL.Announce.JcAnnounceRSet.GetLastMonthCount);
            htDeferTags.Add("本月公告数量", Just.CmsKenel.DAL.Announce.JcAnnounceRSet.GetCurrentMonthCount);
            htDeferTags.Add("昨日公告数量", Just.CmsKenel.DAL.Announce.JcAnnounceRSet.GetLastDayCount);
            htDeferTags.Add("今日公告数量", Just.CmsKenel.DAL.Announce.JcAnnounceRSet.GetCurrentDayCount);
            htDeferTags.Add("注册会员总数", Just.CmsKenel.DAL.Member.JcMemberRSet.GetAllCount);
            htDeferTags.Add("上月注册会员", Just.CmsKenel.DAL.Member.JcMemberRSet.GetLastMonthCount);
            htDeferTags.Add("本月注册会员", Just.CmsKenel.DAL.Member.JcMemberRSet.GetCurrentMonthCount);
            htDeferTags.Add("昨日注册会员", Just.CmsKenel.DAL.Member.JcMemberRSet.GetLastDayCount);
            htDeferTags.Add("今日注册会员", Just.CmsKenel.DAL.Member.JcMemberRSet.GetCurrentDayCount);
            htDeferTags.Add("留言总数", Just.CmsKenel.DAL.GuestBook.JcGuestBookRSet.GetGuestBookCount);
            htDeferTags.Add("评论总数", Just.CmsKenel.DAL.Comment.JcCommentRSet.GetCommentCount);
            htDeferTags.Add("友情链接总数", Just.CmsKenel.DAL.SiteLink.JcSiteLinkRSet.GetSiteLinkCount);
        }
    }
}
