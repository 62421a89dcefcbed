/*
 * Renders a comment form for one record of a module and stores the comment when that form is
 * posted back. The form posts to the current URL, so on the next request GetRenderHtml finds the
 * hidden RecordID field, saves the comment through JcCommentRecord.PostNewComment and prepends a
 * script that alerts and reloads. InitTagList fills the template tags with the poster, content and
 * button markup, and the comment list link comes from GetModuleCommentViewPath, built from the
 * record's title. ModuleID and RecordID prefer request values over those set on the control.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Drawing.Design;
using System.Data;

using Just.DataBase;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.Comment;
using Just.CmsKenel.TagsParser;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 评论发表控件类
    /// </summary>
    /// <remarks>
    /// 显示评论发表框
    /// </remarks>
    [ToolboxData("<{0}:JcCommentPost runat=server></{0}:JcCommentPost>")]
    public class JcCommentPost : JcCmsControlBase
    {
        /// <summary>
        /// 初始化评论发表控件类实例
        /// </summary>
        public JcCommentPost()
        {
            TemplateName = "CommentPost";
        }

        /// <summary>
        /// 获取呈现HTML代码
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            string alertMassage="";
            // The hidden RecordID field is written by this control's own form, so its presence
            // marks a postback of that form; ModuleID and RecordID are then read again from the
            // request.
            if(Page.Request.Form["RecordID"] != null)
            {
                JcCommentRecord.PostNewComment(ModuleID,RecordID,Page.Request.Form["txtContent"],
                    Page.Request.Form["txtPosterName"],false);
                alertMassage = "<script type=\"text/javascript\">alert('评论发表成功!');window.location.href=window.location.href;</script>";
            }
            // The form markup comes through GetCacheHtml with GetCommentPostHtml as the builder,
            // and the alert script is prepended outside that call.
            return alertMassage+ GetCacheHtml(new OnRenderHtml(this.GetCommentPostHtml));
        }

        private string sSingleInputCssClass="";
        /// <summary>
        /// 设置单行文本框样式名
        /// </summary>
        [Category("Appearance"),
        Description("设置单行文本框样式名")]
        public string SingleInputCssClass
        {
            set
            {
                sSingleInputCssClass = value;
            }
        }

        private string sMultiInputCssClass = "";
        /// <summary>
        /// 设置多行文本框样式名
        /// </summary>
        [Category("Appearance"),
        Description("设置多行文本框样式名")]
        public string MultiInputCssClass
        {
            set
            {
                sMultiInputCssClass = value;
            }
        }

        private string sSubmitImage = "";
        /// <summary>
        /// 设置提交按钮成为图片按钮,图片地址,如果不设置就是普通按扭
        /// </summary>
        [Category("Appearance"),
        Description("设置提交按钮成为图片按钮,图片地址,如果不设置就是普通按扭")]
        public string SubmitImage
        {
            set
            {
                sSubmitImage = value;
            }
        }

        private string sSuccessMessage = "发表评论成功";
        /// <summary>
        /// 获取或设置成功发表留言后的消息提示
        /// </summary>
        [Category("Appearance"),
        Description("获取或设置成功发表留言后的消息提示")]
        public string SuccessMessage
        {
            get
            {
                return sSuccessMessage;
            }
            set
            {
                sSuccessMessage = value;
            }
        }

        private string sSuccessRedirect = "";
        /// <summary>
        /// 获取或设置成功发表留言后转向地址,默认为不转向
        /// </summary>
        [Category("Appearance"),
        Description("获取或设置成功发表留言后转向地址,默认为不转向")]
        public string SuccessRedirect
        {
            get
            {
                return sSuccessRedirect;
            }
            set
            {
                sSuccessRedirect = value;
            }
        }

        private int iModuleID = 0;
        /// <summary>
        /// 获取或设置模块ID
        /// </summary>
        [Category("Appearance"),
        Description("获取或设置模块ID")]
        public int ModuleID
        {
            get
            {
                // A ModuleID in the request is preferred; iModuleID is passed as the fallback
                // value.
                return GetRequestInt("ModuleID", iModuleID);
            }
            set
            {
                iModuleID = value;
            }
        }

        private int iRecordID = -1;
        /// <summary>
        /// 获取或设置模块对应记录ID
        /// </summary>
        [Category("Appearance"),
        Description("获取或设置模块对应记录ID")]
        public int RecordID
        {
            get
            {
                // Looks first for a request key made of the module's space name plus "ID" (for a
                // space name Article, ArticleID), then for RecordID, then uses iRecordID, which
                // starts at -1.
                return GetRequestInt(JcModuleHelper.GetModuleSpaceName(ModuleID) + "ID", GetRequestInt("RecordID",iRecordID));
            }
            set
            {
                iRecordID = value;
            }
        }

        private string sThemeTitle = "";
        /// <summary>
        /// 获取或设置评论对象的标题
        /// </summary>
        [Category("Appearance"),
        Description("获取或设置评论对象的标题")]
        public string ThemeTitle
        {
            get
            {
                // Read from the ThemeTitle request value with an empty default; InitTagList
                // HTML-encodes it where it is placed.
                return GetRequestString("ThemeTitle", "");
            }
            set
            {
                sThemeTitle = value;
            }
        }

        /// <summary>
        /// 设置模板标记和值
        /// </summary>
        protected override void InitTagList()
        {
            sTemplate = TemplateHtml;
            base.InitTagList();
            string sSingCssClassPara = "";
            string sMultiCssClassPara = "";
            if (sSingleInputCssClass.Length > 0)
            {
                // A non-empty class name becomes an attribute with a trailing space, e.g. box
                // gives class="box" , so it sits directly before the next attribute.
                sSingCssClassPara = "class=\"" + sSingleInputCssClass + "\" ";
            }
            if (sMultiInputCssClass.Length > 0)
            {
                sMultiCssClassPara = "class=\"" + sMultiInputCssClass + "\" ";
            }
            htCommonTags.Add("评论主题", HttpUtility.HtmlEncode(ThemeTitle));
            // For a logged-in member the name box is disabled and prefilled with the MemberID;
            // browsers leave disabled fields out of a submitted form, so txtPosterName is then
            // absent from the post. The hidden Post field carries the control's ID.
            htCommonTags.Add("评论人", "<input type=\"hidden\" name=\"Post\" value=\"" + ID
                + "\" />" + "<input " + sSingCssClassPara
                + (JcMemberRecord.IsLogin() ? " disabled=\"disabled\" value=\"" + JcMemberRecord.GetLoginInfo().MemberID + "\" " : "")
                + "type=\"text\" name=\"txtPosterName\" id=\"txtPosterName\"" + "{JustForm:Width}/>");
            // The hidden ModuleID and RecordID fields carry the current values into the post;
            // RecordID is the field GetRenderHtml tests for.
            htCommonTags.Add("评论内容", "<input type=\"hidden\" name=\"ModuleID\" value=\""
                + ModuleID + "\" />"+"<input type=\"hidden\" name=\"RecordID\" value=\""
                + RecordID + "\" />" + "<textarea "
                + sMultiCssClassPara + "name=\"txtContent\" id=\"txtContent\" rows=\"8\"" + "{JustForm:Width}></textarea>");
            if (sSubmitImage.Length > 0)
            {
                // The {JustTag:网站路径} placeholder in the image address becomes the site root path,
                // e.g. {JustTag:网站路径}img/post.gif turns into RootPath followed by img/post.gif.
                // Both button forms return CheckCommentPost(), so a false result stops the submit.
                htCommonTags.Add("评论按钮",
                    "<input type=\"image\" name=\"imageField\" src=\"" + sSubmitImage.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath) +
                    "\" onclick=\"return CheckCommentPost();\" />");
            }
            else
            {
                htCommonTags.Add("评论按钮",
                    "<input type=\"submit\" value=\"发表评论\" onclick=\"return CheckCommentPost();\" />");
            }
            // Registered as a delegate in htDeferTags, so the database lookup in
            // GetModuleCommentViewPath runs through that delegate rather than while the tag list
            // is built.
            htDeferTags.Add("查看评论链接", new JcTagsModel.GetTagValue(GetModuleCommentViewPath));
        }

        private string GetModuleCommentViewPath()
        {
            string sTheme = "";
            //使用对应评论记录的记录名作为评论主题
            JcDbFactory db = null;
            try
            {
                try
                {
                    db = new JcDbFactory();
                    // The table is JT_ plus the module's space name and the row is chosen by
                    // RecordID; the first column of the first row becomes the theme.
                    DataTable dt = db.GetTable("Select Title From JT_" + JcModuleHelper.GetModuleSpaceName(ModuleID) + " Where ID=" + RecordID.ToString());
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        sTheme = Convert.ToString(dt.Rows[0][0]);
                    }
                } catch(Exception ex)
                {
                    // On a failed query the theme becomes a marker plus the exception message, so
                    // a link is still returned and the connection is still released.
                    sTheme = "[JcCommentPost -> GetModuleCommentViewPath:]" + ex.Message;
                }
            }
            finally
            {
                if (db != null)
                {
                    db.DisposeConn();
                    db = null;
                }
            }

            // With RootPath /, ModuleID 2, RecordID 15 and title News the link is
            // /CommentList.aspx?ModuleID=2&RecordID=15&CommentTheme=News.
            return string.Format("{0}CommentList.aspx?ModuleID={1}&RecordID={2}&CommentTheme={3}"
                , JcGlobalMessage.GetMessage().RootPath, ModuleID, RecordID, sTheme);
        }

        /// <summary>
        /// 获取评论发表区HTML，根据模板和指定的标记值
        /// </summary>
        /// <returns></returns>
        protected string GetCommentPostHtml()
        {
            string _sHtml = GetSingleHtml();

            // The empty action posts the form back to the current URL, which is how GetRenderHtml
            // sees its fields on the next request.
            _sHtml = string.Format("<form method=\"post\" action=\"\">{1}</form>", JcGlobalMessage.GetMessage().RootPath, _sHtml);
            return _sHtml;
        }
    }
}
