/*
 * Renders a page's head block (content-type meta, title, keywords, description and script tags)
 * ahead of its template HTML, and records a breadcrumb of where the page sits. OnInit resets the
 * member's per-page timer and query count and handles a MySkin switch. InitTagList then calls
 * LoadCurrentArea, which reads query parameters such as ClassID and item IDs to build the
 * breadcrumb into the member's CurrentAreaTitle. It also fills the page title unless Title was
 * set. GetRenderHtml caches the output under a key taken from the query string.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// CMS头文件标签
    /// </summary>
    [ToolboxData("<{0}:JcCmsHeader runat=server></{0}:JcCmsHeader>")]
    public class JcCmsHeader : JcCmsControlBase
    {
        // 标签页标题
        private string sTitle="";
        /// <summary>
        /// Selects the TemplateHtml option; InitTagList appends TemplateHtml after the generated
        /// head markup.
        /// </summary>
        public JcCmsHeader()
        {
            templateOption = JcCmsControlBase.TemplateOptions.TemplateHtml;
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit (e);
            // Both values reset at every page start, so the Queries increments made by data
            // classes count only this request.
            JcMemberRecord.GetLoginInfo().BeginCurrentPageTime = DateTime.Now;
            JcMemberRecord.GetLoginInfo().Queries = 0;

            // 当url中存在MySkin参数，则将其进行更新
            if( Page.Request.QueryString["MySkin"] != null)
            {
                string sMySkin = Page.Request.QueryString["MySkin"];
                // The chosen skin is stored in a cookie before the redirect. The target drops the
                // MySkin pair, so '...List.aspx?ClassID=2&MySkin=blue' becomes
                // '...List.aspx?ClassID=2' and a reload does not repeat the switch.
                Just.Web.JcWeb.SetCookies("MySkin", sMySkin);
                Page.Response.Redirect(GetCurrentArea().Replace("?MySkin=" + sMySkin, "").Replace("&MySkin=" + sMySkin, ""));
            }
        }

        // 生成当前应用区位置,和设置透明标题
        private void LoadCurrentArea()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // This local shadows the field: it collects only the page-specific title, and the
            // field is filled from it at the end when no Title was set.
            string sTitle = "";
            string sSpliter = " - ";
            string sUrl = GetCurrentArea();
            string sRootPath = JcGlobalMessage.GetMessage().RootPath;

            // 判断是否为留言本页面
            if(sUrl.IndexOf(@"GuestBook.aspx", StringComparison.CurrentCultureIgnoreCase) > 0)
            {
                sb.AppendFormat("{0}<a href=\"{1}\">留言本</a>"
                    , sSpliter
                    , sRootPath + "GuestBook.aspx"
                    );
                sTitle = "留言本";
            }

            // 判断是否为评论选项页
            if (sUrl.IndexOf("CommentList.aspx", StringComparison.CurrentCultureIgnoreCase) > 0)
            {
                // CommentTheme is HTML-encoded before it goes into both the breadcrumb and the
                // title; with no theme, only the splitter and '查看评论' are added.
                sb.AppendFormat("{0}查看评论{1}"
                    ,sSpliter
                    ,(GetRequestString("CommentTheme","").Length>0)?sSpliter + HttpUtility.HtmlEncode(GetRequestString("CommentTheme","")):""
                    , Page.Request.Url.ToString()
                    );
                sTitle = (GetRequestString("CommentTheme", "").Length > 0) ? sSpliter + HttpUtility.HtmlEncode(GetRequestString("CommentTheme", "")) : "";
            }

            // 加入网站各类栏目
            if (GetRequestString("ClassID", "").Length > 0)
            {
                // Tree holds a chain of class IDs in the form '|id|id|', so a root class is one
                // whose Tree equals '|' + its own ID + '|'.
                JcClassRecord CurRecord = new JcClassRecord(Convert.ToInt32(GetRequestString("ClassID", "0")));
                CurRecord.FillTable();
                if (!CurRecord.EOF)
                {
                    // 响应栏目如下：当前栏目为根栏目
                    if (Convert.ToString(CurRecord["Tree"]).Equals("|" + GetRequestString("ClassID", "0") + "|"))
                    {
                        // A root class gives a single link: the current URL with the ClassID value
                        // replaced by the record's ID.
                        sb.AppendFormat("{0}<a href=\"{1}\">{2}</a>"
                        , sSpliter
                        , HttpUtility.HtmlAttributeEncode(sUrl.Replace("ClassID=" + GetRequestString("ClassID", ""), "ClassID=" + CurRecord["ID"].ToString()))
                        , CurRecord["Title"].ToString()
                        );
                        // 加入标题
                        if (sTitle.Length > 0)
                        {
                            sTitle = sTitle + sSpliter + CurRecord["Title"].ToString();
                        }
                        else
                        {
                            sTitle += CurRecord["Title"].ToString();
                        }

                    }
                    else
                    {
                        JcClassRSet ClassSet = new JcClassRSet();
                        // Loads every class whose '|ID|' token appears in the current Tree,
                        // ordered by Tree so that shorter prefixes come first. For example, Tree
                        // '|1|4|9|' loads classes 1, 4 and 9 in that order, and each becomes a
                        // breadcrumb link.
                        ClassSet.LoadWith("Instr('" + Convert.ToString(CurRecord["Tree"]) + "', '|' + rtrim(ltrim(str(ID))) + '|') > 0", "Tree asc");
                        while (ClassSet.MoveNext())
                        {

                            // Each link rewrites both ClassID and ParentID in the current URL to
                            // that class's ID, and the title grows with ' - ' between class
                            // titles.
                            sb.AppendFormat("{0}<a href=\"{1}\">{2}</a>"
                            , sSpliter
                            , HttpUtility.HtmlAttributeEncode(sUrl.Replace("ClassID=" + GetRequestString("ClassID", ""), "ClassID=" + ClassSet["ID"].ToString()).Replace("ParentID=" + GetRequestString("ParentID", ""), "ParentID=" + ClassSet["ID"].ToString()))
                            , ClassSet["Title"].ToString()
                            );
                            // 加入标题
                            if (sTitle.Length > 0)
                            {
                                sTitle = sTitle + sSpliter + ClassSet["Title"].ToString();
                            }
                            else
                            {
                                sTitle += ClassSet["Title"].ToString();
                            }
                        }

                    }
                }
            }

            // 如果存在公告的查看页
            if (GetRequestInt("AnnounceID", 0) > 0)
            {
                // On an item view page the item's own title replaces the collected title and is
                // appended to the breadcrumb. When several ID parameters are present, the later
                // checks overwrite the title set by earlier ones.
                DAL.Announce.JcAnnounceRecord CurRecord = new DAL.Announce.JcAnnounceRecord(GetRequestInt("AnnounceID", 0));
                CurRecord.FillTable();
                if (!CurRecord.EOF)
                {
                    sTitle = CurRecord["Title"].ToString();
                    sb.Append(sSpliter + sTitle);
                }
            }

            // 如果存在文章的查看页
            if (GetRequestInt("ArticleID", 0) > 0)
            {
                DAL.Article.JcArticleRecord CurRecord = new DAL.Article.JcArticleRecord(GetRequestInt("ArticleID", 0));
                CurRecord.FillTable();
                if (!CurRecord.EOF)
                {
                    sTitle = CurRecord["Title"].ToString();
                    sb.Append(sSpliter + sTitle);
                }
            }
            // 如果存在下载的查看页
            if (GetRequestInt("SoftID", 0) > 0)
            {
                DAL.Soft.JcSoftRecord CurRecord = new DAL.Soft.JcSoftRecord(GetRequestInt("SoftID", 0));
                CurRecord.FillTable();
                if (!CurRecord.EOF)
                {
                    sTitle = CurRecord["Title"].ToString();
                    sb.Append(sSpliter + sTitle);
                }
            }
            // 如果存在图片的查看页
            if (GetRequestInt("PictureID", 0) > 0)
            {
                DAL.Picture.JcPictureRecord CurRecord = new DAL.Picture.JcPictureRecord(GetRequestInt("PictureID", 0));
                CurRecord.FillTable();
                if (!CurRecord.EOF)
                {
                    sTitle = CurRecord["Title"].ToString();
                    sb.Append(sSpliter + sTitle);
                }
            }
            // The breadcrumb is stored on the member's login info rather than written into this
            // control's markup.
            JcMemberRecord.GetLoginInfo().CurrentAreaTitle = sb.ToString();
            // An explicitly set Title wins. Otherwise the title is the page part plus ' - ' and
            // the site title, or just the site title when nothing was found.
            if (this.sTitle.Length < 1)
            {
                this.sTitle = (sTitle.Length > 0) ? sTitle + " - " + JcGlobalMessage.GetMessage().SiteTitle : JcGlobalMessage.GetMessage().SiteTitle;
            }
        }
        // 初始化标签
        protected override void InitTagList()
        {
            // This must run first, because it sets this.sTitle, which fills the title tag below.
            LoadCurrentArea();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Placeholder 0 is the root path used for the script URLs, 1 is the title and 4 is the
            // encoding; the result is placed before TemplateHtml before the base processes tags.
            sb.AppendLine(String.Format(
                @" <meta http-equiv=""Content-Type"" content=""text/html; charset={4}"" />
                                <title>{1}{6}</title>
                                <meta name=""keywords"" content=""{2}"" />
                                <meta name=""description"" content=""{3}"" />
                                <script type=""text/javascript"" src=""{0}js/just.js"" defer=""defer""></script>
                                <script type=""text/javascript"" src=""{0}js/Bean.js"" defer=""defer""></script>
                                <!--程序内核:示例工作室(studio.example) 版权所有 程序内核号：{5}-->
                                ",
                JcGlobalMessage.GetMessage().RootPath,
                this.sTitle,
                JcGlobalMessage.GetMessage().Keywords,
                JcGlobalMessage.GetMessage().Description,
                JcGlobalMessage.GetMessage().DefaultEncoding,
                JcGlobalMessage.GetMessage().KenelVersion,
                Convert.ToInt32(JcVerifySN.SNStatus) > 0 ? "" : ""
                ));
            sTemplate = sb.ToString() + TemplateHtml;
            base.InitTagList();
        }

        /// <summary>
        /// 输出页面
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            // The cache key is the Base64 of the raw query string, so each distinct query gets its
            // own cached head markup.
            return GetCacheHtml(new OnRenderHtml(GetSingleHtml), new string[] { Just.Security.JcStringEncode.EncodeBase64(this.Page.Request.Url.Query) }); ;
        }

        /// <summary>
        /// 设置标签页的标签
        /// </summary>
        public string Title
        {
            // Write-only; setting this before InitTagList replaces the generated title.
            set { this.sTitle = value; }
        }
    }
}
