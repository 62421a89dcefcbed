/*
 * Renders one picture record into the "PictureInfo" template. InitTagList loads the record for
 * PictureID, fills htCommonTags with ready values and htDeferTags with delegates (class name,
 * previous and next links) that run only when the template is rendered, and expands the comment
 * and picture-address list tags directly in sTemplate. The neighbour links query JT_Picture by ID
 * and may be limited to iClassID, which InitTagList must set before those delegates run.
 * GetRenderHtml may add a hit in the database and then returns HTML cached per PictureID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;




using Just.DataBase;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.Html;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.DAL.Picture;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// Markup Visual Studio inserts when the control is dragged from the toolbox.
    /// </summary>
    [ToolboxData("<{0}:JcPictureInfo runat=server></{0}:JcPictureInfo>")]
    public class JcPictureInfo:JcCmsControlBase
    {
        public JcPictureInfo()
        {
            // Selects the template whose text InitTagList reads through TemplateHtml.
            TemplateName = "PictureInfo";
        }
        /// <summary>
        /// Fallback ID, used by PictureID as the default for the request value.
        /// </summary>
        int iPictureID = 0;
        bool isShowComment = true;
        /// <summary>
        /// Stays -1 until InitTagList reads the record's ClassID; the same-class filter of the
        /// neighbour links uses it.
        /// </summary>
        int iClassID = -1;
        bool _EnableSameClass = false;
        string _sPictureViewPath = JcGlobalMessage.GetMessage().RootPath + "PictureView/{0}.aspx";
        protected override void  InitTagList()
        {
            sTemplate = TemplateHtml;
            // Looks up the record for the current PictureID; EOF below tells whether it exists.
            JcPictureRecord sr = new JcPictureRecord(PictureID);
            sr.FillTable();
            // Counts the lookup query in the page statistics.
            AddQuery();
            if (!sr.EOF)
            {
                // Hits are raised only when the login info's refresh-span check passes, so quick
                // reloads do not count.
                if (JcMemberRecord.GetLoginInfo().CheckRefreshSpan())
                {
                    //增加点击次数
                    sr["Hits"] = Convert.ToInt32(sr["Hits"]) + 1;
                    // Saves the new Hits, so the view-count tag below already shows the raised
                    // number.
                    sr.Update();
                    //增加统计查询数 两次
                    AddQuery();
                }
                //以下为生成模板内容
                base.InitTagList();
                // Record tags are added after base.InitTagList has run, and only for an existing
                // picture.
                htCommonTags.Add("图片ID", sr["ID"]);
                htCommonTags.Add("标题色", sr["TitleColor"]);
                // The title is wrapped in a span using the record's font face and colour, inserted
                // as they are stored.
                htCommonTags.Add("图片标题", "<span style=\"font-family:" + Convert.ToString(sr["TitleFontFace"])
                    + ";color:" + Convert.ToString(sr["TitleColor"]) + ";\">" + Convert.ToString(sr["Title"]) + "</span>");
                htCommonTags.Add("类别ID", sr["ClassID"]);
                JcClassRecord cr = new JcClassRecord(Convert.ToInt32(sr["ClassID"]));
                // Deferred: GetClassName runs only when the template is rendered.
                htDeferTags.Add("类别名称",new JcTagsModel.GetTagValue(cr.GetClassName));
                // NeedPower above 0 names the member group with that ID plus a "download from this
                // group up" text; 0 or less gives the free-download text.
                htCommonTags.Add("浏览权限", Convert.ToInt32(sr["NeedPower"]) > 0 ? JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(sr["NeedPower"])).GroupName + " 及以上才能下载" : "免费下载");
                htCommonTags.Add("需要金钱", sr["NeedMoney"]);
                htCommonTags.Add("关键字", sr["Keywords"]);
                htCommonTags.Add("图片作者", sr["Author"]);
                htCommonTags.Add("图片来源", sr["ComeFrom"]);
                htCommonTags.Add("浏览次数", sr["Hits"]);
                htCommonTags.Add("下载次数", sr["DownTimes"]);
                // An empty MiniPicture falls back to the site's NonePicture image.
                htCommonTags.Add("缩略图", Convert.ToString(sr["MiniPicture"]).Length>0?Convert.ToString(sr["MiniPicture"]):JcGlobalMessage.GetMessage().NonePicture);
                // Each flag yields its span only when it equals 1; otherwise the check tag shows
                // the unchecked span and the other flags an empty string.
                htCommonTags.Add("是否审核", Convert.ToInt32(sr["isChecked"]) == 1 ? "<span class=\"icoChecked\">已审核</span>" : "<span class=\"icoNoChecked\">未审核</span>");
                htCommonTags.Add("是否置顶", Convert.ToInt32(sr["isTop"]) == 1 ? "<span class=\"icoTop\">置顶</span>" : "");
                htCommonTags.Add("是否推荐", Convert.ToInt32(sr["isCommend"]) == 1 ? "<span class=\"icoCommend\">推荐</span>" : "");
                htCommonTags.Add("是否热门", Convert.ToInt32(sr["isHot"]) == 1 ? "<span class=\"icoHot\">热门</span>" : "");
                htCommonTags.Add("添加时间", sr["Addtime"]);
                htCommonTags.Add("责任编辑", sr["Adder"]);
                htCommonTags.Add("转向链接", sr["HtmlPath"]);
                // ModuleID 2 marks pictures for the comment pages; the title span is URL-encoded
                // with the request's encoding, or UTF-8 when there is no HttpContext.
                htCommonTags.Add("发表评论链接", string.Format("Comment/Post.aspx?ModuleID=2&RecordID={0}&CommentTheme={1}",
                    PictureID, HttpUtility.UrlEncode("<span style=\"font-family:" + Convert.ToString(sr["TitleFontFace"])
                    + ";color:" + Convert.ToString(sr["TitleColor"]) + ";\">" + Convert.ToString(sr["Title"]) + "</span>", this.Context != null ? this.Context.Request.ContentEncoding : System.Text.Encoding.UTF8)));
                htCommonTags.Add("更多评论链接", string.Format("Comment/List.aspx?ModuleID=2&RecordID={0}&CommentTheme={1}",
                    PictureID, HttpUtility.UrlEncode("<span style=\"font-family:" + Convert.ToString(sr["TitleFontFace"])
                    + ";color:" + Convert.ToString(sr["TitleColor"]) + ";\">" + Convert.ToString(sr["Title"]) + "</span>", this.Context != null ? this.Context.Request.ContentEncoding : System.Text.Encoding.UTF8)));
                    //处理相关评论
                    if (isShowComment)
                    {
                        // When comments are hidden the comment list tag is left in the template
                        // untouched.
                        JcCommentList cl = new JcCommentList();
                        cl.ModuleID = 2;
                        cl.RecordID = PictureID;
                        sTemplate = FormatListTag(sTemplate, "简洁评论", new ReplaceListTag(cl.GetCommentByMatch));
                    }
                    //替换图片地址
                    JcExtentUrlList extentUrl = new JcExtentUrlList();
                    // Picture addresses are looked up by this record's channel and ID.
                    extentUrl.ChannelID = Convert.ToInt32(sr["ChannelID"]);
                    extentUrl.RecordID = PictureID;
                    sTemplate = FormatListTag(sTemplate, "图片地址", new ReplaceListTag(extentUrl.GetExtentUrlByMatch));
                htCommonTags.Add("图片内容", sr["content"]);
                // Set before the neighbour delegates are registered, because they read iClassID
                // only when they run.
                iClassID = Convert.ToInt32(sr["ClassID"]);
                htDeferTags.Add("上一组图片", new JcTagsModel.GetTagValue(GetPrevPictureLink));
                htDeferTags.Add("下一组图片", new JcTagsModel.GetTagValue(GetNextPictureLink));

                //设置页面标题
                SetPageTitle(Convert.ToString(sr["Title"]));
            }
            else
            {
                // The whole template is replaced by a not-found message and no tags are added.
                sTemplate = "<div class=\"NoneInfo\">您访问的图片已不存在,请从正常链接点击进入</div>";
            }
        }
        /// <summary>
        /// Returns a link to the picture with the next higher ID. E.g. PictureID 10 with IDs 8, 12
        /// and 15 in the table: ascending order, Top 1 gives 12.
        /// </summary>
        string GetNextPictureLink()
        {

            using (JcDbFactory db = new JcDbFactory())
            {
                string sSQL = "";
                // With EnableSameClass the neighbour must share the current picture's ClassID.
                if (_EnableSameClass)
                {
                    sSQL = " and ClassID=" + iClassID;
                }
                DataTable dtData = db.GetTable("Select Top 1 ID,Title,isExternal,HtmlPath,ChannelID,Addtime From JT_Picture Where ID>" + PictureID.ToString() + sSQL + " Order by ID asc");
                // Each neighbour lookup counts as one query.
                AddQuery();
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    string sViewPath = "";
                    // External pictures link straight to their stored HtmlPath.
                    if (Convert.ToInt32(dtData.Rows[0]["isExternal"]) == 1)
                    {
                        sViewPath = Convert.ToString(dtData.Rows[0]["HtmlPath"]);
                    }
                    else
                    {
                        // IsMakeHtml chooses a generated static page path built from channel, ID
                        // and add time; otherwise a dynamic path for module 2.
                        if (IsMakeHtml)
                        {
                            sViewPath = JcChannelHtmlBase.GetChannelViewPath(Convert.ToInt32(dtData.Rows[0]["ChannelID"]), Convert.ToInt32(dtData.Rows[0]["ID"]), Convert.ToDateTime(dtData.Rows[0]["Addtime"]));
                        }
                        else
                        {
                            sViewPath = JcChannelProvider.Current.GetChannelDynamicViewPath(2, Convert.ToInt32(dtData.Rows[0]["ChannelID"]), Convert.ToInt32(dtData.Rows[0]["ID"]));
                        }
                    }
                    // Column 1 is Title, per the select list.
                    return string.Format("<a href=\"{0}\">{1}</a>", sViewPath, dtData.Rows[0][1]);
                }
                else
                {
                    return "没有下一组图片";
                }
            }

        }
        /// <summary>
        /// Mirror of GetNextPictureLink: the highest ID below PictureID, so PictureID 10 with IDs
        /// 8, 12 and 15 gives 8.
        /// </summary>
        string GetPrevPictureLink()
        {

            using (JcDbFactory db = new JcDbFactory())
            {
                string sSQL = "";
                if (_EnableSameClass)
                {
                    sSQL = " and ClassID=" + iClassID;
                }
                DataTable dtData = db.GetTable("Select Top 1 ID,Title,isExternal,HtmlPath,ChannelID,Addtime From JT_Picture Where ID<" + PictureID.ToString() + sSQL + " Order by ID desc");
                AddQuery();
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    
                    string sViewPath = "";
                    if (Convert.ToInt32(dtData.Rows[0]["isExternal"]) == 1)
                    {
                        sViewPath = Convert.ToString(dtData.Rows[0]["HtmlPath"]);
                    }
                    else
                    {
                        if (IsMakeHtml)
                        {
                            sViewPath = JcChannelProvider.Current.GetChannelStaticViewPath(Convert.ToInt32(dtData.Rows[0]["ChannelID"]), Convert.ToInt32(dtData.Rows[0]["ID"]), Convert.ToDateTime(dtData.Rows[0]["Addtime"]));
                        }
                        else
                        {
                            sViewPath = JcChannelProvider.Current.GetChannelDynamicViewPath(2, Convert.ToInt32(dtData.Rows[0]["ChannelID"]), Convert.ToInt32(dtData.Rows[0]["ID"]));
                        }
                    }
                    return string.Format("<a href=\"{0}\">{1}</a>", sViewPath, dtData.Rows[0][1]);
                }
                else
                {
                    return "没有上一组图片";
                }
            }
        }
        /// <summary>
        /// 图片编号
        /// </summary>
        [Category("Appearance"), Description("设置或获取图片ID")]
        public int PictureID
        {
            // Reads "PictureID" from the request through GetRequestInt, passing the assigned value
            // as the default.
            get { return GetRequestInt("PictureID", iPictureID); }
            set { iPictureID = value; }
        }
        /// <summary>
        /// 是否显示评论
        /// </summary>
        [Category("Appearance"), Description("设置是否显示评论")]
        public bool IsShowComment
        {
            // Write-only; defaults to true.
            set { isShowComment = value; }
        }
        [Category("Appearance"), Description("设置是否启用同一类别下的\"上一组图片\",\"下一组图片\"")]
        public bool EnableSameClass
        {
            // Write-only; defaults to false, so neighbours are searched across all classes.
            set { _EnableSameClass = value; }
        }
        [Category("Appearance"), Description("设置图片浏览页路径,图片ID用{0}表示")]
        public string PictureViewPath
        {
            set { _sPictureViewPath = value; }
        }
        /// <summary>
        /// Adds the hit with a direct SQL update instead of loading the record, then builds or
        /// fetches the page HTML.
        /// </summary>
        public override string GetRenderHtml()
        {

            if (JcMemberRecord.GetLoginInfo().CheckRefreshSpan())
            {
                //增加点击次数
                JcDbFactory.ExecuteNonQuery("Update JT_Picture Set Hits=Hits+1 Where ID=" + PictureID);
                //增加统计查询数
                AddQuery();
            }
            // The cache key is the picture ID, so each picture's HTML is cached separately;
            // GetSingleHtml produces it when needed.
            return GetCacheHtml(new OnRenderHtml(GetSingleHtml), PictureID.ToString());
        }
    }
}
