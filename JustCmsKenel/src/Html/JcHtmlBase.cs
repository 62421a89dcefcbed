/*
 * Saves the page fetched from a URL as a static HTML file, creating the target folder first, and
 * builds the site's base URL from the current request.
 */
using System;
using Just.Web;

namespace Just.CmsKenel.Html
{
    /// <summary>
    /// 生成静态HTML的基类
    /// </summary>
    public abstract class JcHtmlBase
    {
        /// <summary>
        /// 将URL地址的页面保存成静态
        /// </summary>
        /// <param name="sUrl">URL地址</param>
        /// <param name="sFileName">保存文件名</param>
        public void SaveRequestContent(string sUrl, string sFileName)
        {
            try
            {
                string sMyPath = System.IO.Path.GetDirectoryName(sFileName);
                // The folder must exist before the page is written to the file.
                if (!System.IO.Directory.Exists(sMyPath))
                {
                    System.IO.Directory.CreateDirectory(sMyPath);
                }
                JcWebGather.SaveWebHtml(sUrl, sFileName);
            }
            catch (Exception e)
            {
                // Only the original message is kept, prefixed with the method name and both
                // arguments.
                throw new JcHtmlException(sUrl, sFileName, "JcHtmlBase->SaveRequestContent(" + sUrl + ", " + sFileName + "):" + e.Message);
            }
        }
        /// <summary>
        /// 获取当前站点URL
        /// </summary>
        /// <returns></returns>
        protected string GetSiteUrl()
        {
            return System.Web.HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + (JcGlobalMessage.GetMessage().RootPath);
        }
    }
}
