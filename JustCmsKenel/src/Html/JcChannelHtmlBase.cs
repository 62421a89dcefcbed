/*
 * Produces static HTML copies of channel pages by requesting the live page with MakeHtml=True and
 * ChannelID in the query, then saving the response to a mapped file. Each Make method reads the
 * channel info from JcChannelProvider.Current to get its Catalog folder and build rules. It builds
 * the request URL from GetSiteUrl and passes the URL and target file to SaveRequestContent. The
 * static path helpers supply the target names: view paths come from the provider, and list paths
 * come from the channel's list build rules. Every Make method maps paths through
 * HttpContext.Current, so it needs an active request.
 */
using System;
using System.Collections.Generic;

namespace Just.CmsKenel.Html
{
    /// <summary>
    /// 频道生成器 基类
    /// </summary>
    public class JcChannelHtmlBase : JcHtmlBase
    {
        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="iChannelID"></param>
        public void MakeChannelIndex(int iChannelID)
        {
            try
            {
                Model.JcChannelInfo info = JcChannelProvider.Current.GetChannelInfo(iChannelID);
                // For example, Catalog 'news' and channel 3 give
                // '<site>news/Index.aspx?MakeHtml=True&ChannelID=3'. The saved file is RootPath +
                // 'news/Index.' plus the BuildRuleIndexExtend extension.
                string sUrl = GetSiteUrl() + info.Catalog + "/Index.aspx?MakeHtml=True&ChannelID=" + iChannelID;
                string sFileName = System.Web.HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + info.Catalog + "/Index." + info.BuildRuleIndexExtend);
                SaveRequestContent(sUrl, sFileName);
            }
            catch (Exception e)
            {
                // The channel ID goes into the message so a batch run shows which channel failed;
                // only the inner message text is kept.
                throw new JcHtmlException("生成[" + iChannelID + "]频道首页异常：" + e.Message);
            }
        }
        /// <summary>
        /// 生成查看页
        /// </summary>
        /// <param name="iChannelID"></param>
        /// <param name="iViewID"></param>
        /// <param name="tAddTime"></param>
        public void MakeViewHtml(int iChannelID, int iViewID, DateTime tAddTime)
        {
            try
            {
                Model.JcChannelInfo info = JcChannelProvider.Current.GetChannelInfo(iChannelID);
                // The item ID is sent under the query key that the channel's module expects,
                // looked up from its ModuleID.
                string sUrl = GetSiteUrl() + info.Catalog + "/View.aspx?" + JcModuleHelper.GetRequestKey(info.ModuleID) + "=" + iViewID + "&MakeHtml=True&ChannelID=" + iChannelID;
                string sFileName = System.Web.HttpContext.Current.Server.MapPath(GetChannelViewPath(iChannelID, iViewID, tAddTime));
                SaveRequestContent(sUrl, sFileName);
            }
            catch (Exception e)
            {
                throw new JcHtmlException(e.Message);
            }
        }
        /// <summary>
        /// 生成 频道列表 
        /// </summary>
        /// <param name="iChannelID"></param>
        /// <param name="iPageIndex"></param>
        public void MakeList(int iChannelID, int iPageIndex)
        {
            // Unlike the index and view makers, the list makers have no try/catch, so failures
            // propagate with their original exception type.
            Model.JcChannelInfo info = JcChannelProvider.Current.GetChannelInfo(iChannelID);
            string sUrl = GetSiteUrl() + info.Catalog + "/List.aspx?Page=" + iPageIndex + "&MakeHtml=True&ChannelID=" + iChannelID;
            string sFileName = System.Web.HttpContext.Current.Server.MapPath(GetChannelListPath(iChannelID, iPageIndex));
            SaveRequestContent(sUrl, sFileName);
        }
        /// <summary>
        /// 生成 栏目列表 
        /// </summary>
        /// <param name="iChannelID"></param>
        /// <param name="iPageIndex"></param>
        public void MakeClassList(int iChannelID, int iClassID, int iPageIndex)
        {
            Model.JcChannelInfo info = JcChannelProvider.Current.GetChannelInfo(iChannelID);
            // Same as MakeList, but adds ClassID so List.aspx renders one class's page; the file
            // name comes from the class list rule.
            string sUrl = GetSiteUrl() + info.Catalog + "/List.aspx?ClassID=" + iClassID + "&Page=" + iPageIndex + "&MakeHtml=True&ChannelID=" + iChannelID;
            string sFileName = System.Web.HttpContext.Current.Server.MapPath(GetChannelListPath(iChannelID, iClassID, iPageIndex));
            SaveRequestContent(sUrl, sFileName);
        }

        #region 生成路径
        /// <summary>
        /// 获得静态内容路径
        /// </summary>
        /// <returns></returns>
        public static string GetChannelViewPath(int iChannelID, int iViewID, DateTime tAddTime)
        {
            return JcChannelProvider.Current.GetChannelStaticViewPath(iChannelID, iViewID, tAddTime);
        }
        /// <summary>
        /// 获取静态频道列表仲路径
        /// </summary>
        /// <param name="iChannelID"></param>
        /// <param name="iPageIndex"></param>
        /// <returns></returns>
        public static string GetChannelListPath(int iChannelID, int iPageIndex)
        {
            // Passing -1 as the class ID selects the plain channel list rule in the overload
            // below.
            return GetChannelListPath(iChannelID, -1, iPageIndex);
        }
        /// <summary>
        /// 获取静态频道栏目列表仲路径
        /// </summary>
        /// <param name="iChannelID"></param>
        /// <param name="iPageIndex"></param>
        /// <returns></returns>
        public static string GetChannelListPath(int iChannelID, int iClassID, int iPageIndex)
        {
            Model.JcChannelInfo info = JcChannelProvider.Current.GetChannelInfo(iChannelID);
            string sFileName = "";
            // A class ID of 0 or more picks BuildRuleClassList; -1 or lower picks BuildRuleList.
            if (iClassID > -1)
            {
                sFileName = info.BuildRuleClassList.Replace("{Page}", iPageIndex.ToString());
            }
            else
            {
                sFileName = info.BuildRuleList.Replace("{Page}", iPageIndex.ToString());
            }
            // {ClassID} is replaced in both branches, so a channel list rule containing it
            // receives -1. For example, rule 'List_{ClassID}_{Page}.html' with class 5 and page 2
            // becomes 'List_5_2.html', giving RootPath + 'news/List_5_2.html' for Catalog 'news'.
            sFileName = sFileName.Replace("{ClassID}", iClassID.ToString());
            sFileName = JcGlobalMessage.GetMessage().RootPath + info.Catalog + "/" + sFileName;
            return sFileName;
        }
        #endregion
    }
}
