/*
 * Renders an article detail page from a template by loading one article record and filling a tag
 * table that the base control substitutes into the template. InitTagList reads the record, adds
 * immediate tags, and adds deferred tags for the class name and the previous and next article
 * links. It also replaces the article body with a notice when the visitor lacks the required
 * member level or has not paid. The class ID stored there is later read by the two neighbour-link
 * methods. GetRenderHtml increments the hit count when the login info allows it, then returns
 * cached HTML keyed by the article ID.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Drawing.Design;
using System.Data;

using Just.DataBase;
using Just.Web;

using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.Article;
using Just.CmsKenel.DAL.Comment;
using Just.CmsKenel.DAL.Pay;
using Just.CmsKenel.Html;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.Model;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 文章详细页控件类
    /// </summary>
    /// <remarks>
    /// <p>可以插入到文章详细页面，显示文章的详细，支持使用自定义模板</p>
    /// <p>如果页面含有ArticleID参数则取得ArticleID属性</p>
    /// </remarks>
    [ToolboxData("<{0}:JcArticleInfo runat=server></{0}:JcArticleInfo>")]
    public class JcArticleInfo : JcCmsControlBase
    {
        /// <summary>
        /// 初始化文章详细页控件类实例
        /// </summary>
        public JcArticleInfo()
        {
            TemplateName = "ArticleInfo";
        }

        /// <summary>
        /// 设置模板标记和值
        /// </summary>
        protected override void InitTagList()
        {
            // Works on a local copy of the template; the comment list replacement below edits this
            // copy, and the not-found branch discards it.
            sTemplate = TemplateHtml;

            // ArticleID is read through the property, so a request value can override the
            // configured one; AddQuery counts this database read.
            JcArticleRecord article = new JcArticleRecord(ArticleID);
            article.FillTable();
            AddQuery();

            if (!article.EOF)
            {
                // Base tags are only added once the record is known to exist, so a missing article
                // yields no tag table at all.
                base.InitTagList();

                htCommonTags.Add("文章ID", article["ID"]);
                htCommonTags.Add("标题色", article["TitleColor"]);
                // Wraps the short title in a span whose font-family and color come from the
                // record's TitleFontFace and TitleColor columns.
                htCommonTags.Add("短标题", "<span style=\"font-family:" + Convert.ToString(article["TitleFontFace"])
                    + ";color:" + Convert.ToString(article["TitleColor"]) + ";\">" + Convert.ToString(article["ShortTitle"]) + "</span>");
                htCommonTags.Add("完整标题", "<span style=\"font-family:" + Convert.ToString(article["TitleFontFace"])
                    + ";color:" + Convert.ToString(article["TitleColor"]) + ";\">" + Convert.ToString(article["Title"]) + "</span>");
                htCommonTags.Add("副标题", article["SecondTitle"]);
                htCommonTags.Add("类别ID", article["ClassID"]);
                JcClassRecord class_ = new JcClassRecord(Convert.ToInt32(article["ClassID"]));
                // The class name is registered as a delegate rather than a value, so the class
                // lookup happens only when the tag is resolved.
                htDeferTags.Add("类别名称", new JcTagsModel.GetTagValue(class_.GetClassName));
                // NeedPower 0 or less shows the free text; a positive value is looked up as a
                // member group and shown by its group name.
                htCommonTags.Add("浏览权限", (Convert.ToInt32(article["NeedPower"]) > 0 ?
                    JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(article["NeedPower"])).GroupName + " 及以上才能下载" : "免费下载"));
                htCommonTags.Add("需要金钱", article["NeedMoney"]);
                htCommonTags.Add("关键字", article["Keywords"]);
                htCommonTags.Add("文章作者", article["Author"]);
                htCommonTags.Add("文章来源", article["ComeFrom"]);
                htCommonTags.Add("浏览次数", article["Hits"]);
                // An empty MiniPicture falls back to the global NonePicture setting instead of
                // producing an empty image path.
                htCommonTags.Add("缩略图", Convert.ToString(article["MiniPicture"]).Length > 0 ? Convert.ToString(article["MiniPicture"]) : JcGlobalMessage.GetMessage().NonePicture);
                htCommonTags.Add("文章简介", article["Description"]);
                htCommonTags.Add("短标题小类", article["ShortType"]);
                // Repeats RankHtml once per rank point, e.g. ArticleRank 3 with the default gives
                // "★★★"; 0 or a negative rank gives an empty string.
                htCommonTags.Add("文章星级", GetRankHtml(Convert.ToInt32(article["ArticleRank"])));
                // Each flag counts as set only when it equals exactly 1. Unset flags give an empty
                // string, except the check state, which shows an explicit unchecked span.
                htCommonTags.Add("是否审核", Convert.ToInt32(article["isChecked"]) == 1 ? "<span class=\"icoChecked\">已审核</span>" : "<span class=\"icoNoChecked\">未审核</span>");
                htCommonTags.Add("是否置顶", Convert.ToInt32(article["isTop"]) == 1 ? "<span class=\"icoTop\">置顶</span>" : "");
                htCommonTags.Add("是否推荐", Convert.ToInt32(article["isCommend"]) == 1 ? "<span class=\"icoCommend\">推荐</span>" : "");
                htCommonTags.Add("是否热门", Convert.ToInt32(article["isHot"]) == 1 ? "<span class=\"icoHot\">热门</span>" : "");
                htCommonTags.Add("添加时间", article["Addtime"]);
                htCommonTags.Add("责任编辑", article["Adder"]);

                // ModuleID 0 marks the record as an article. The styled short title is URL-encoded
                // with the request encoding, or with UTF-8 when the control has no HttpContext,
                // such as outside a request.
                htCommonTags.Add("发表评论链接", string.Format("Comment/Post.aspx?ModuleID=0&RecordID={0}&CommentTheme={1}"
                    , ArticleID, HttpUtility.UrlEncode("<span style=\"font-family:" + Convert.ToString(article["TitleFontFace"])
                    + ";color:" + Convert.ToString(article["TitleColor"]) + ";\">" + Convert.ToString(article["ShortTitle"]) + "</span>", this.Context != null ? this.Context.Request.ContentEncoding : Encoding.UTF8)));

                htCommonTags.Add("更多评论链接", string.Format("Comment/List.aspx?ModuleID=0&RecordID={0}&CommentTheme={1}"
                    , ArticleID, HttpUtility.UrlEncode("<span style=\"font-family:" + Convert.ToString(article["TitleFontFace"])
                    + ";color:" + Convert.ToString(article["TitleColor"]) + ";\">" + Convert.ToString(article["ShortTitle"]) + "</span>", this.Context != null ? this.Context.Request.ContentEncoding : Encoding.UTF8)));



                // Runs only when IsShowComment has not been set to false. The comment list tag is
                // replaced directly in sTemplate rather than through the tag table.
                if (isShowComment)
                {
                    //获取评论-----------------------------------------
                    //参数[类型0文章,1产品,2视频,3文件,4图片,n模型]
                    JcCommentList commentList = new JcCommentList();
                    commentList.ModuleID = 0;
                    commentList.RecordID = ArticleID;
                    sTemplate = FormatListTag(sTemplate, "简洁评论", new ReplaceListTag(commentList.GetCommentByMatch));//返回字符串
                }

                //文章内容
                string content = Convert.ToString(article ["content"]);

                //浏览权限
                if (Convert.ToInt32(article["NeedPower"]) > 0)
                {
                    // Compares group levels, not group IDs. A visitor whose level is below the
                    // required group's level gets a notice instead of the body.
                    if (JcMemberRecord.GetLoginInfo().MemberGroupInfo.Level < JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(article["NeedPower"])).Level)
                    {
                        content = "<div id=\"divNoPower\">该文章需要<span>[" + JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(article["NeedPower"])).GroupName
                             +"]</span>部门或更高权限的部门才能浏览。</div>";
                    }
                }

                //付款权限
                if (Convert.ToInt32(article["NeedMoney"]) > 0)
                {
                    // A MemberGroup below 1 is treated as not logged in. Whatever this branch
                    // assigns replaces any NeedPower notice set above, because both checks write
                    // to the same content variable.
                    if (JcMemberRecord.GetLoginInfo().MemberGroup < 1)
                    {
                        content = "<div id=\"divNoPower\">该文章需要您支付 <span>" + Convert.ToString(article["NeedMoney"]) +
                            "</span> 个金钱才能观看，您还未<a href=\"" +
                            JcWeb.GetAppSetting("RootPath") + "Member/Member_Login.aspx?BackUrl=" + JcWeb.GetCurrentArea()
                             + "\"><span>[登录]</span></a> ，无法进行购买操作。</div>";
                    }
                    else
                    {
                        // Needs an initial value only because it is an out argument. When the pay
                        // history check finds a purchase, it carries the purchase time that the
                        // paid branch prepends to the body.
                        DateTime payTime = DateTime.Now;
                        //检查是否已经付费
                        if (JcPayRecord.CheckMemberPayHistory(JcMemberRecord.GetLoginInfo().MemberID
                            , Convert.ToInt32(article["ID"]), 0, out payTime) < 1)
                        {
                            // Builds an encrypted product descriptor from the title, module 0, the
                            // article ID, the price and -1. It is URL-encoded so it can travel as
                            // the ProductParam query value of the pay center link.
                            string productParam = HttpUtility.UrlEncode(
                                JcPayRecord.GetProductEncryptStr("浏览文章："
                                + Convert.ToString(article["ShortTitle"]), 0,
                                Convert.ToInt32(article["ID"]),
                                Convert.ToInt32(article["NeedMoney"]),
                                -1));

                            //未付费
                            content = "<div id=\"divNoPower\">该文章需要您支付 <span>" + Convert.ToString(article["NeedMoney"]) + "</span> 金钱才能观看，是否立即<a href=\""
                                + JcWeb.GetAppSetting("RootPath") + "Member/Member_PayCenter.aspx?type=addCartProduct&ProductParam=" + productParam
                                + "&BackUrl=" + JcWeb.GetCurrentArea()
                                + "\"><span> [购买] </span></a>?</div>";
                        }
                        else
                        {
                            //已经付费
                            content = "<div id=\"divPayHistory\">该文章已经于 <span>[" + payTime.ToString() + "]</span> 被您购买，花费 <span>"
                                + Convert.ToString(article["NeedMoney"]) + "</span> "
                                + JcGlobalMessage.GetMessage().MoneyName + "</div>"
                                + content;
                        }
                    }
                }

                // Whatever the permission checks left in content is what the template shows: the
                // body, a notice, or the purchase note followed by the body.
                htCommonTags.Add("文章内容", content);

                // Must be set before the deferred neighbour-link tags are resolved, because those
                // queries read iClassID when EnableSameClass is on.
                iClassID = Convert.ToInt32(article["ClassID"]);

                // Deferred so the extra queries run only when the tags are resolved.
                htDeferTags.Add("上一篇文章", new JcTagsModel.GetTagValue(this.GetPrevArticleLink));
                htDeferTags.Add("下一篇文章", new JcTagsModel.GetTagValue(GetNextArticleLink));

                //设置页面标题
                SetPageTitle(Convert.ToString(article["Title"]));
            }
            else
            {
                // Replaces the whole template, so no article tags appear for a missing or deleted
                // ID.
                sTemplate = "<div class=\"NoneInfo\">您访问的文章已不存在,请从正常链接点击进入</div>";
            }
        }

        /// <summary>
        /// Finds the article with the smallest ID greater than the current one, optionally in the
        /// same class. External articles link to their stored HtmlPath. Others get a static path
        /// when IsMakeHtml is set, or a dynamic path otherwise. Column index 1 is Title, used as
        /// the link text.
        /// </summary>
        private string GetNextArticleLink()
        {
            using (JcDbFactory db = new JcDbFactory())
            {
                //下一篇
                string classIDPara = "";
                if (_EnableSameClass)
                {
                    classIDPara = " and ClassID=" + iClassID.ToString();
                }
                DataTable dt = db.GetTable("Select Top 1 ID,Title,isExternal,HtmlPath,Addtime,ChannelID From JT_Article Where ID>" +
                                ArticleID.ToString() + classIDPara + " Order by ID asc");
                //累计查询次数
                AddQuery();
                // A null table or zero rows means the current article is the last one, so a plain
                // text message is returned instead of a link.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string sPath = "";
                    if (Convert.ToInt32(dt.Rows[0]["isExternal"]) == 1)
                    {
                        sPath = Convert.ToString(dt.Rows[0]["HtmlPath"]);
                    }
                    else
                    {
                        if (IsMakeHtml)
                        {
                            // The static path is built from channel, article ID and add time.
                            sPath = JcChannelHtmlBase.GetChannelViewPath(Convert.ToInt32(dt.Rows[0]["ChannelID"]), Convert.ToInt32(dt.Rows[0]["ID"]),Convert.ToDateTime(dt.Rows[0]["Addtime"]));
                        }
                        else
                        {
                            sPath = JcChannelProvider.Current.GetChannelDynamicViewPath(0, Convert.ToInt32(dt.Rows[0]["ChannelID"]), Convert.ToInt32(dt.Rows[0]["ID"]));
                        }
                    }

                    return string.Format("<a href=\"{0}\">{1}</a>", sPath, dt.Rows[0][1]);
                } else  //无下一篇
                {
                    return "没有下一篇文章";
                }
            }
        }

        /// <summary>
        /// Mirror of GetNextArticleLink: takes the largest ID below the current one, ordered
        /// descending, and builds the link path the same way from isExternal, IsMakeHtml and
        /// ChannelID.
        /// </summary>
        private string GetPrevArticleLink()
        {

            using (JcDbFactory db = new JcDbFactory())
            {
                string classIDPara = "";
                if (_EnableSameClass)
                {
                    classIDPara = " and ClassID=" + iClassID.ToString();
                }
                //上一篇
                DataTable dt = db.GetTable("Select Top 1 ID,Title,isExternal,HtmlPath,Addtime,ChannelID From JT_Article Where ID<" +
                                ArticleID.ToString() + classIDPara + " Order by ID desc");
                //累计查询次数
                AddQuery();
                if (dt != null && dt.Rows.Count > 0)
                {
                    string sPath = "";
                    if (Convert.ToInt32(dt.Rows[0]["isExternal"]) == 1)
                    {
                        sPath = Convert.ToString(dt.Rows[0]["HtmlPath"]);
                    }
                    else
                    {
                        if (IsMakeHtml)
                        {
                            // The static path is built from channel, article ID and add time.
                            sPath = JcChannelProvider.Current.GetChannelStaticViewPath(Convert.ToInt32(dt.Rows[0]["ChannelID"]), Convert.ToInt32(dt.Rows[0]["ID"]), Convert.ToDateTime(dt.Rows[0]["Addtime"]));
                        }
                        else
                        {
                            sPath = JcChannelProvider.Current.GetChannelDynamicViewPath(0, Convert.ToInt32(dt.Rows[0]["ChannelID"]), Convert.ToInt32(dt.Rows[0]["ID"]));
                        }
                    }

                    return string.Format("<a href=\"{0}\">{1}</a>", sPath, dt.Rows[0][1]);
                }
                else  //无上一篇
                {
                    return "没有上一篇文章";
                }
            }
        }


        /// <summary>
        /// Configured article ID, passed as the fallback to GetRequestInt when the property is
        /// read.
        /// </summary>
        private int iArticleID = 0;

        /// <summary>
        /// 设置或获取文章ID
        /// </summary>
        [Category("Appearance")]
        [Description("设置或获取文章ID")]
        public int ArticleID
        {
            get
            {
                // Every read goes through GetRequestInt, so each use of ArticleID in this control
                // re-reads the request parameter.
                return GetRequestInt("ArticleID", iArticleID);
            }
            set
            {
                iArticleID = value;
            }
        }

        /// <summary>
        /// One star per rank point by default.
        /// </summary>
        private string _sRankHtml = "★";

        /// <summary>
        /// 获取或者设置文章星级的循环HTML
        /// </summary>
        [Category("Appearance")]
        [Description("获取或设置文章星级的循环HTML")]
        public string RankHtml
        {
            get
            {
                // Turns escaped angle brackets back into real ones, so markup written as
                // &lt;img&gt; in a page attribute renders as a tag.
                return _sRankHtml.Replace("&lt;", "<").Replace("&gt;", ">");
            }
            set
            {
                _sRankHtml = value;

            }
        }

        private string _sArticleViewPath = JcGlobalMessage.GetMessage().RootPath + "ArticleView/{0}.aspx";

        /// <summary>
        /// 设置是否显示评论
        /// </summary>
        [Category("Appearance")]
        [Description("设置是否显示评论")]
        public bool IsShowComment
        {
            set
            {
                isShowComment = value;
            }
        }

        /// <summary>
        /// Comments are shown unless the write-only IsShowComment property sets this to false.
        /// </summary>
        private bool isShowComment = true;

        /// <summary>
        /// Concatenates RankHtml iMax times. The loop body never runs for zero or negative values,
        /// so they return an empty string.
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


        /// <summary>
        /// 设置文章浏览页路径,文章ID用{0}表示
        /// </summary>
        [Category("Appearance")]
        [Description("设置文章浏览页路径,文章ID用{0}表示")]
        public string ArticleViewPath
        {
            set
            {
                this._sArticleViewPath = value;
            }
        }

        /// <summary>
        /// -1 until InitTagList reads the article's class.
        /// </summary>
        private int iClassID = -1;
        /// <summary>
        /// When false, previous and next links span all classes; when true, they are limited to the
        /// current article's class.
        /// </summary>
        private bool _EnableSameClass = false;

        /// <summary>
        /// 设置是否启用同一类别下的"上一文章","下一文章".
        /// </summary>
        [Category("Appearance")]
        [Description("设置是否启用同一类别下的\"上一文章\",\"下一文章\".")]
        public bool EnableSameClass
        {
            set
            {
                _EnableSameClass = value;
            }
        }

        /// <summary>
        /// 显示文章详细
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            // The hit counter is bumped only when the login info's refresh-span check passes. This
            // runs before the cache lookup, so cached renders are still counted.
            if (JcMemberRecord.GetLoginInfo().CheckRefreshSpan())
            {
                //更新点击数
                JcDbFactory.ExecuteNonQuery("Update JT_Article Set Hits=Hits+1 Where ID=" + ArticleID);
                //累计查询次数
                AddQuery();
            }
            // The cache key is the article ID alone, and GetSingleHtml is the callback that builds
            // the HTML.
            return GetCacheHtml(new OnRenderHtml(this.GetSingleHtml), new string[] { ArticleID.ToString() });
        }
    }
}
