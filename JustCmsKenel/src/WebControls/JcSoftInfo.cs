/*
 * Shows the detail page of one software record. GetRenderHtml may first add one to the record's
 * hit count, then renders through a cache keyed by SoftID. InitTagList loads the record and fills
 * the common tags, including the comment and download-URL list tags. It registers the class name
 * and the previous and next links as deferred tags, which query JT_Soft by ID only when they are
 * invoked. When the record is missing, the template is replaced with a not-found message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL;
using Just.CmsKenel.DAL.Soft;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.TagsParser;
using Just.DataBase;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// JcSoftInfo
    /// </summary>
    [ToolboxData("<{0}:JcSoftInfo runat=server></{0}:JcSoftInfo>")]
    public class JcSoftInfo : JcCmsControlBase
    {
        int iSoftID = 0;
        /// <summary>
        /// One star is the default unit; GetRankHtml repeats it once per rank point.
        /// </summary>
        string _sRankHtml = "★";
        bool isShowComment = true;
        /// <summary>
        /// Holds -1 until InitTagList copies the record's ClassID, which the previous and next
        /// queries then use when EnableSameClass is on.
        /// </summary>
        int iClassID=-1;
        bool _EnableSameClass = false;
        string _sSoftViewPath = JcGlobalMessage.GetMessage().RootPath + "SoftView/{0}.aspx";
        public JcSoftInfo()
        {
            TemplateName = "SoftInfo";
        }

        protected override void InitTagList()
        {
            sTemplate = TemplateHtml;
            JcSoftRecord jrSoft = new JcSoftRecord(SoftID);
            jrSoft.FillTable();
            AddQuery();
            // When no row is found, none of the tags below are added, and base.InitTagList is not
            // called.
            if (!jrSoft.EOF)
            {
                base.InitTagList();
                //加入软件标签
                htCommonTags.Add("软件ID", jrSoft["ID"]);
                htCommonTags.Add("标题色", jrSoft["TitleColor"]);
                // The title is wrapped in a span that applies the stored font face and color.
                htCommonTags.Add("软件标题", "<span style=\"font-family:"+Convert.ToString(jrSoft["TitleFontFace"])+";color:" + Convert.ToString(jrSoft["TitleColor"]) + ";\">" + Convert.ToString(jrSoft["Title"]) + "</span>");
                htCommonTags.Add("类别ID", jrSoft["ClassID"]);
                JcClassRecord jcr = new JcClassRecord(Convert.ToInt32(jrSoft["ClassID"]));
                htDeferTags.Add("类别名称", jcr.GetClassName);
                htCommonTags.Add("关键字", jrSoft["Keywords"]);
                htCommonTags.Add("软件作者", jrSoft["Author"]);
                htCommonTags.Add("软件来源", jrSoft["ComeFrom"]);
                htCommonTags.Add("软件类型", jrSoft["SoftType"]);
                htCommonTags.Add("授权方式", jrSoft["CopyrightType"]);
                htCommonTags.Add("软件大小", jrSoft["SoftSize"]);
                htCommonTags.Add("软件语言", jrSoft["SoftLanguage"]);
                htCommonTags.Add("演示地址", jrSoft["DemoUrl"]);
                htCommonTags.Add("运行平台", jrSoft["OperatingSystem"]);
                htCommonTags.Add("解压密码", jrSoft["DecompressPassword"]);
                // A NeedPower above 0 is looked up as a member group id, and the text names that
                // group as the minimum. 0 or less shows the free-download text.
                htCommonTags.Add("下载权限", Convert.ToInt32(jrSoft["NeedPower"])>0?JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(jrSoft["NeedPower"])).GroupName+" 及以上才能下载":"免费下载");
                htCommonTags.Add("需要金钱", jrSoft["NeedMoney"]);
                htCommonTags.Add("浏览次数", jrSoft["Hits"]);
                htCommonTags.Add("下载次数", jrSoft["DownTimes"]);
                // An empty MiniPicture falls back to the global NonePicture setting.
                htCommonTags.Add("缩略图", Convert.ToString(jrSoft["MiniPicture"]).Length>0 ? Convert.ToString(jrSoft["MiniPicture"]) : JcGlobalMessage.GetMessage().NonePicture);
                htCommonTags.Add("软件简介", jrSoft["Description"]);
                htCommonTags.Add("软件星级", GetRankHtml(Convert.ToInt32(jrSoft["SoftRank"])));
                htCommonTags.Add("是否审核", Convert.ToInt32(jrSoft["isChecked"]) == 1 ? "<span class=\"icoChecked\">已审核</span>" : "<span class=\"icoNoChecked\">未审核</span>");
                htCommonTags.Add("是否置顶", Convert.ToInt32(jrSoft["isTop"]) == 1 ? "<span class=\"icoTop\">置顶</span>" : "");
                htCommonTags.Add("是否推荐", Convert.ToInt32(jrSoft["isCommend"]) == 1 ? "<span class=\"icoCommend\">推荐</span>" : "");
                htCommonTags.Add("是否热门", Convert.ToInt32(jrSoft["isHot"]) == 1 ? "<span class=\"icoHot\">热门</span>" : "");
                htCommonTags.Add("添加时间", jrSoft["Addtime"]);
                htCommonTags.Add("责任编辑", jrSoft["Adder"]);
                // The styled title is URL-encoded with the request's content encoding, or UTF-8
                // when the control has no HttpContext. The value 1 is used as the module id here,
                // in the comment list and in the dynamic view paths.
                htCommonTags.Add("发表评论链接", string.Format("Comment/Post.aspx?ModuleID=1&RecordID={0}&CommentTheme={1}", SoftID, HttpUtility.UrlEncode("<span style=\"font-family:" + Convert.ToString(jrSoft["TitleFontFace"]) + ";color:" + Convert.ToString(jrSoft["TitleColor"]) + ";\">" + Convert.ToString(jrSoft["Title"]) + "</span>", this.Context != null ? this.Context.Request.ContentEncoding : Encoding.UTF8)));
                htCommonTags.Add("更多评论链接", string.Format("Comment/List.aspx?ModuleID=1&RecordID={0}&CommentTheme={1}",SoftID,HttpUtility.UrlEncode("<span style=\"font-family:" + Convert.ToString(jrSoft["TitleFontFace"]) + ";color:" + Convert.ToString(jrSoft["TitleColor"]) + ";\">" + Convert.ToString(jrSoft["Title"]) + "</span>", this.Context != null ? this.Context.Request.ContentEncoding : Encoding.UTF8)));
                //获取软件评论列表
                if (isShowComment)
                {
                    JcCommentList jcl = new JcCommentList();
                    jcl.ModuleID = 1;
                    jcl.RecordID = SoftID;
                    // Comment list tags are replaced in the template text itself, which happens
                    // only when IsShowComment was not set to false.
                    sTemplate = FormatListTag(sTemplate, "简洁评论", jcl.GetCommentByMatch);
                }
                JcExtentUrlList jul = new JcExtentUrlList();
                jul.ChannelID = Convert.ToInt32(jrSoft["ChannelID"]);
                jul.RecordID = SoftID;
                // Download URLs are looked up by the record's ChannelID and this SoftID.
                sTemplate = FormatListTag(sTemplate, "下载地址", jul.GetExtentUrlByMatch);
                htCommonTags.Add("软件内容", jrSoft["content"]);
                // This must be set before the deferred previous and next links run, because with
                // EnableSameClass their filter reads iClassID.
                iClassID = Convert.ToInt32(jrSoft["ClassID"]);
                htDeferTags.Add("上一个软件", GetPrevSoftLink);
                htDeferTags.Add("下一个软件", GetNextSoftLink);
                SetPageTitle(Convert.ToString(jrSoft["Title"]));
            }
            else
            {
                sTemplate = "<div class=\"NoneInfo\">您访问的软件已不存在,请从正常链接点击进入</div>";
            }
        }

        private string GetNextSoftLink()
        {
            using (JcDbFactory jf = new JcDbFactory())
            {
                string sqlWhere = "";
                if (_EnableSameClass)
                {
                    sqlWhere=" and ClassID="+iClassID.ToString();
                }
                // Top 1 with ID> and ascending order picks the nearest higher ID. For SoftID 10
                // with IDs 7, 9 and 12 present, the result is 12. The optional ClassID filter
                // restricts this to the same class.
                DataTable dt = jf.GetTable("Select Top 1 ID,Title,isExternal,HtmlPath,ChannelID,Addtime From JT_Soft Where ID>" + SoftID.ToString() +sqlWhere+" Order by ID asc");
                AddQuery();
                if (dt != null && dt.Rows.Count > 0)
                {
                    string sUrl = "";
                    // External records link straight to their stored HtmlPath. Other records get a
                    // static or dynamic view path, depending on IsMakeHtml.
                    if (Convert.ToInt32(dt.Rows[0]["isExternal"]) == 1)
                    {
                        sUrl = Convert.ToString(dt.Rows[0]["HtmlPath"]);
                    }
                    else
                    {
                        if (IsMakeHtml)
                        {
                            // Static path, like the dynamic branch, uses the row's own ChannelID.
                            sUrl = Just.CmsKenel.Html.JcChannelHtmlBase.GetChannelViewPath(Convert.ToInt32(dt.Rows[0]["ChannelID"]), Convert.ToInt32(dt.Rows[0]["ID"]), Convert.ToDateTime(dt.Rows[0]["Addtime"]));
                        }
                        else
                        {
                            sUrl = JcChannelProvider.Current.GetChannelDynamicViewPath(1, Convert.ToInt32(dt.Rows[0]["ChannelID"]), Convert.ToInt32(dt.Rows[0]["ID"]));
                        }
                    }
                    // Column 1 of the selected row is Title.
                    return string.Format("<a href=\"{0}\">{1}</a>", sUrl, dt.Rows[0][1]);
                }
                else
                {
                    return "没有下一个软件";
                }
            }
        }
        private string GetPrevSoftLink()
        {
            using (JcDbFactory jf = new JcDbFactory())
            {
                string sqlWhere = "";
                if (_EnableSameClass)
                {
                    sqlWhere = " and ClassID=" + iClassID.ToString();
                }
                // Mirror of the next-link query with ID< and descending order. In the same example
                // it picks 9.
                DataTable dt = jf.GetTable("Select Top 1 ID,Title,isExternal,HtmlPath,ChannelID,Addtime From JT_Soft Where ID<" + SoftID.ToString()+sqlWhere + " Order by ID desc");
                AddQuery();
                if (dt != null && dt.Rows.Count > 0)
                {
                    string sUrl = "";
                    if (Convert.ToInt32(dt.Rows[0]["isExternal"]) == 1)
                    {
                        sUrl = Convert.ToString(dt.Rows[0]["HtmlPath"]);
                    }
                    else
                    {
                        if (IsMakeHtml)
                        {
                            sUrl = JcChannelProvider.Current.GetChannelStaticViewPath(Convert.ToInt32(dt.Rows[0]["ChannelID"]), Convert.ToInt32(dt.Rows[0]["ID"]), Convert.ToDateTime(dt.Rows[0]["Addtime"]));
                        }
                        else
                        {
                            sUrl = JcChannelProvider.Current.GetChannelDynamicViewPath(1, Convert.ToInt32(dt.Rows[0]["ChannelID"]), Convert.ToInt32(dt.Rows[0]["ID"]));
                        }
                    }
                    return string.Format("<a href=\"{0}\">{1}</a>", sUrl, dt.Rows[0][1]);
                }
                else
                {
                    return "没有上一个软件";
                }
            }
        }

        /// <summary>
        /// 设置或获取软件ID
        /// </summary>
        [CategoryAttribute("Appearance"), Description("设置或获取软件ID")]
        public int SoftID
        {
            // A request value named SoftID overrides the value set on the control.
            get { return GetRequestInt("SoftID", iSoftID); }
            set { iSoftID = value; }
        }
        /// <summary>
        /// 获取或设置软件星级的循环HTML
        /// </summary>
        [CategoryAttribute("Appearance"), Description("获取或设置软件星级的循环HTML")]
        public string RankHtml
        {
            // Escaped angle brackets are turned back into markup, so an attribute value such as
            // &lt;img ...&gt; renders as an image tag.
            get { return _sRankHtml.Replace("&lt;", "<").Replace("&gt;", ">"); }
            set { _sRankHtml = value; }
        }
        /// <summary>
        /// 设置是否显示评论
        /// </summary>
        [CategoryAttribute("Appearance"), Description("设置是否显示评论")]
        public bool IsShowComment
        {
            set { isShowComment = value; }
        }

        /// <summary>
        /// 设置是否启用同一类别下的"上一个软件","下一个软件"
        /// </summary>
        [CategoryAttribute("Appearance"), Description("设置是否启用同一类别下的\"上一个软件\",\"下一个软件\"")]
        public bool EnableSameClass
        {
            set { _EnableSameClass = value; }
        }

        /// <summary>
        /// 设置软件浏览页路径,软件ID用{0}表示
        /// </summary>
        [CategoryAttribute("Appearance"), Description("设置软件浏览页路径,软件ID用{0}表示")]
        public string SoftViewPath
        {
            set { _sSoftViewPath = value; }
        }
    

        /// <summary>
        /// Appends RankHtml iMax times. A SoftRank of 3 gives ★★★, and 0 or a negative rank gives
        /// an empty string.
        /// </summary>
        private string GetRankHtml(int iMax)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < iMax; i++)
            {
                sb.Append(RankHtml);
            }
            return sb.ToString();
        }

        public override string GetRenderHtml()
        {
            // The hit count is raised before the cache lookup, so it changes even when cached HTML
            // is returned. It is raised only when CheckRefreshSpan returns true.
            if (JcMemberRecord.GetLoginInfo().CheckRefreshSpan())
            {
                JcDbFactory.ExecuteNonQuery("Update JT_Soft Set Hits=Hits+1 Where ID=" + SoftID);
                AddQuery();
            }
            // The SoftID is the only extra cache key, so each record has one cached rendering.
            return GetCacheHtml(GetSingleHtml, new string[] { SoftID.ToString() });
        }
    }
}
