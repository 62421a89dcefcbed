/*
 * Rewrites request paths under the configured root to pages of the current skin before ASP.NET
 * picks a handler. Init attaches ReUrl_BeginRequest to BeginRequest. For each request that handler
 * picks the skin and maps module paths such as newsview/12 or newslist/3_2 to aspx pages or to
 * pre-built html files, depending on the PageType setting. It then routes the fixed admin, member,
 * logout and verification-image paths to shared pages, and maps other files directly under the
 * root to the skin's aspx folder. A later RewritePath call wins over an earlier one, so the order
 * of these checks matters. GetNextPathString cuts out the path segments the rewrites use, and
 * Application_OnError renders the last server error as a page.
 */
using System;
using System.Web.UI;
using System.Collections.Generic;
using System.Web;
using System.Text.RegularExpressions;
using System.Web.SessionState;
using Just.Web;

namespace Just.CmsKenel
{
    /// <summary>
    /// Holds no fields, so each request is handled only from its own context and the application
    /// settings.
    /// </summary>
    public class JcHttpModule : IHttpModule, IRequiresSessionState
    {
        #region IHttpModule 成员

        /// <summary>
        /// Nothing to release: the module only subscribes an event handler in Init and holds no
        /// resources.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Writes the server's last error inside a textarea page, HTML-encoded so markup in the
        /// message shows as text, then ends the response so nothing else is appended.
        /// </summary>
        public void Application_OnError(object sender,
            EventArgs e)
        {
            HttpApplication app =
                (HttpApplication)sender;
            HttpContext context = app.Context;

            context.Response.Write(
              "<html><body style=\"font-size:14px;\">");
            context.Response.Write("JalbeDex Error:<br />");
            context.Response.Write(
              "<textarea name=\"errormessage\" style=\"width:80%; height:200px; word-break:break-all\">");
            context.Response.Write(
            HttpUtility.HtmlEncode(context.Server.GetLastError().ToString()));
            context.Response.Write("</textarea>");
            context.Response.Write("</body></html>");
            context.Response.End();
        }


        /// <summary>
        /// Path rewriting is hooked to BeginRequest so that it runs before the request is mapped to
        /// a handler.
        /// </summary>
        public void Init(System.Web.HttpApplication context)
        {
            context.BeginRequest +=
            new EventHandler(ReUrl_BeginRequest);
        }

        private void ReUrl_BeginRequest(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            HttpContext context = app.Context;
            // The path is lowercased, and so is the root path below, so the plain StartsWith and
            // Equals checks that follow ignore the request's casing.
            string strUrl = context.Request.Path.ToLower();
            string sAppPath = JcWeb.GetAppSetting("RootPath").ToLower();
            // Requests ending in tester.aspx or install.aspx pass through untouched, and so do
            // paths outside the root path.
            if (!strUrl.EndsWith("tester.aspx",StringComparison.CurrentCultureIgnoreCase)
                && !strUrl.EndsWith("install.aspx",StringComparison.CurrentCultureIgnoreCase))
            {
                if (strUrl.StartsWith(sAppPath))
                {
                    string mySkin = JcGlobalMessage.GetMessage().SkinName;
                    HttpCookie cookieCms = context.Request.Cookies[JcWeb.GetAppSetting("CacheName")];
                    if (cookieCms != null)
                    {
                        if (cookieCms.HasKeys)
                        {
                            if (cookieCms["MySkin"] != null
                                && cookieCms["MySkin"].IndexOfAny(new char[] { '/', '\\' }) < 0
                                && !cookieCms["MySkin"].Contains(".."))
                            {
                                mySkin = cookieCms["MySkin"];
                            }
                        }
                    }
                    string sAdminPath = JcWeb.GetAppSetting("AdminPath").ToLower();
                    string sTempAspxPath = sAppPath
                        + "/www/" + mySkin + "/aspx/";
                    string sTempHtmlPath = sAppPath
                        + "/www/" + mySkin + "/html/";
                    //取得文件后缀
                    string sPulisherExtension = JcGlobalMessage.GetMessage().PageType;
                    // This is the first segment after the root: with root /cms/ and
                    // /cms/newsview/12.aspx it is newsview. The segment after it, 12, must be
                    // digits or digits_digits for the module rewrite to apply.
                    string sModuleString = GetNextPathString(strUrl, sAppPath);
                    if (Regex.IsMatch(GetNextPathString(strUrl, "/" + sModuleString + "/"), "^(\\d+_)?\\d+$", RegexOptions.IgnoreCase | RegexOptions.Compiled))
                    {
                        // The lazy Module group followed by view|list splits the segment at the
                        // first view or list that comes after at least one word character, so
                        // newsview gives Module news and PageType view.
                        Match match = Regex.Match(sModuleString, @"(?<Module>\w+?)(?<PageType>view|list)",
          RegexOptions.IgnoreCase | RegexOptions.Compiled);
                        if (match.Success)
                        {
                            if (match.Groups["PageType"].Value.Equals("view", StringComparison.CurrentCultureIgnoreCase))
                            {
                                if (sPulisherExtension.Equals("aspx"))
                                {
                                    // In aspx mode newsview/12 becomes newsInfo.aspx?newsID=12
                                    // under the skin's aspx folder; otherwise it becomes the
                                    // static page newsview/12.htm under the skin's html folder.
                                    context.RewritePath(string.Format("{0}{1}Info.aspx?{1}ID={2}",
                                        sTempAspxPath, match.Groups["Module"].Value, GetNextPathString(strUrl, "/" + sModuleString + "/")));
                                }
                                else
                                {
                                    context.RewritePath(string.Format("{0}{1}/{2}.htm",
                                        sTempHtmlPath, sModuleString, GetNextPathString(strUrl, "/" + sModuleString + "/")));
                                }
                            }
                            else
                            {
                                string sArgs = GetNextPathString(strUrl, "/" + sModuleString + "/");
                                string sClassID = "";
                                string sPageIndex = "";
                                // The arguments 3_2 give ClassID 3 and PageIndex 2, while a bare 5
                                // gives page 5 with no class.
                                Match MatchClass = Regex.Match(sArgs, @"((?<ClassID>\d+)_)?(?<PageIndex>\d+)",
          RegexOptions.IgnoreCase | RegexOptions.Compiled);
                                if (MatchClass.Success)
                                {
                                    if (MatchClass.Groups["ClassID"].Success)
                                    {
                                        sClassID = MatchClass.Groups["ClassID"].Value;
                                    }
                                    if (MatchClass.Groups["PageIndex"].Success)
                                    {
                                        sPageIndex = MatchClass.Groups["PageIndex"].Value;
                                    }
                                    //请求自带的类别和页码(分页按钮、类别链接)优先于路径中的
                                    sClassID = context.Request.QueryString["ClassID"] ?? sClassID;
                                    sPageIndex = context.Request.QueryString["page"] ?? sPageIndex;
                                    if (sPulisherExtension.Equals("aspx"))
                                    {
                                        // With ClassID 3 and page 2 this yields
                                        // newsList.aspx?&ClassID=3&Page=2 in aspx mode, or
                                        // newslist/3_2.htm in html mode. Without a class, the html
                                        // file name is just the page number.
                                        context.RewritePath(string.Format("{0}{1}List.aspx?{2}{3}",
                                            sTempAspxPath, match.Groups["Module"].Value, sClassID.Length > 0 ? "&ClassID=" + sClassID : "", "&Page=" + sPageIndex));
                                    }
                                    else
                                    {
                                        context.RewritePath(string.Format("{0}{1}/{2}{3}.htm",
                                            sTempHtmlPath, sModuleString, sClassID.Length > 0 ? sClassID + "_" : "", sPageIndex));
                                    }
                                }
                            }
                        }
                    }
                    // The fixed pages below are matched against the whole lowercased path and sent
                    // to a shared page with a type query.
                    if (strUrl.Equals(sAppPath + "admin/default.aspx"))
                    {
                        string sAppend = "";
                        if (context.Request.QueryString["ViewMode"] != null)
                        {
                            sAppend = "&ViewMode=" + context.Request.QueryString["ViewMode"];
                        }
                        // ViewMode from the original query is carried over, because this rewrite
                        // replaces the query string with the type value.
                        context.RewritePath(sAppPath + "IxdeLor/CommonPage.aspx", string.Empty,
                            "type=admindefaultpage" + sAppend);
                    }
                    if (strUrl.Equals(sAppPath + "admin/admin_top.aspx"))
                    {
                        context.RewritePath(sAppPath + "IxdeLor/CommonPage.aspx", string.Empty,
                            "type=admintoppage");
                    }
                    if (strUrl.Equals(sAppPath + "loginout.aspx"))
                    {
                        context.RewritePath(sAppPath + "IxdeLor/CommonPage.aspx", string.Empty,
                            "type=loginout");
                    }
                    if (strUrl.Equals(sAppPath + "verifyimage.aspx"))//验证码
                    {
                        context.RewritePath(sAppPath + "IxdeLor/VerifyImage.aspx");
                    }
                    if (strUrl.Equals(sAppPath + "loginout.aspx"))
                    {
                        context.RewritePath(sAppPath + "IxdeLor/CommonPage.aspx", string.Empty,
                            "type=loginout");
                    }
                    if (strUrl.Equals(sAppPath + "member/default.aspx"))
                    {
                        context.RewritePath(sAppPath + "IxdeLor/CommonPage.aspx", string.Empty,
                            "type=memberdefaultpage");
                    }
                    if (strUrl.Equals(sAppPath + "member/member_top.aspx"))
                    {
                        context.RewritePath(sAppPath + "IxdeLor/CommonPage.aspx", string.Empty,
                            "type=membertoppage");
                    }
                    if (strUrl.Equals(sAppPath + "loginout.aspx"))
                    {
                        context.RewritePath(sAppPath + "IxdeLor/CommonPage.aspx", string.Empty,
                            "type=loginout");
                    }
                    // Response.End stops the request here, so none of the later rewriting runs for
                    // this path.
                    if (strUrl.Equals(sAppPath + "justversion.aspx"))
                    {
                        context.Response.Write("<script>alert('捷派CmsNt Version" + JcGlobalMessage.GetMessage().KenelVersion + "')</script>");
                        context.Response.End();
                    }

                    // These root-level pages are excluded so that the catch-all rewrite below does
                    // not replace the targets set above for loginout and verifyimage. The Remove
                    // cannot go out of range because strUrl starts with sAppPath.
                    List<string> filterList = new List<string> { "loginout.aspx","verifyimage.aspx","test.aspx" };
                    if (!filterList.Contains(strUrl.Remove(0, sAppPath.Length)))
                    {
                        if (!strUrl.StartsWith(sAppPath + "WebResource.axd",
                            StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Only files directly under the root reach the catch-all.
                            // /cms/about.aspx has folder /cms/ and is rewritten to about.aspx in
                            // the skin's aspx folder, while /cms/newsview/12.aspx has folder
                            // /cms/newsview/ and keeps its earlier rewrite.
                            string strFilePath = strUrl.Substring(0, strUrl.LastIndexOf("/") + 1);
                            if (strFilePath.Equals(sAppPath))
                            {
                                context.RewritePath(sTempAspxPath + GetNextPathString(strUrl, sAppPath) + ".aspx");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text after the first occurrence of sPrevPath up to the next '/' or '.', or
        /// up to the end when neither follows, and an empty string when nothing follows sPrevPath.
        /// For example, /cms/about.aspx with /cms/ gives about.
        /// </summary>
        private String GetNextPathString(String sUrl, String sPrevPath)
        {
            int iFrom = sUrl.IndexOf(sPrevPath) + sPrevPath.Length;
            String sTemp = "";
            for (int i = iFrom; i < sUrl.Length; i++)
            {
                if (sUrl[i].Equals('/') || sUrl[i].Equals('.'))
                {
                    sTemp = sUrl.Substring(iFrom, i - iFrom);
                    break;
                }
                else if (i == sUrl.Length - 1)
                {
                    // The last character was reached without a separator, so the segment includes
                    // it.
                    sTemp = sUrl.Substring(iFrom, i - iFrom + 1);
                }
            }
            return sTemp;
        }

        #endregion
    }
}
