/*
 * Renders a guest book post form from the GuestBookPost template and stores submitted posts.
 * InitTagList fills template tags with the form inputs, avatar picker and submit button, shaped by
 * the HeadNum, HeadStyle, CSS class and SubmitImage settings. GetRenderHtml looks for the hidden
 * Post field. When the field is present and the member's post interval allows it, it writes a
 * guest book record from the form and resets the interval. It then returns an alert script
 * followed by the cached form, wrapped so that it posts to GuestBook.aspx.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web.UI;
using Just;
using Just.Utility;
using Just.Web;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 留言板发表标签
    /// </summary>
    [ToolboxData("<{0}:JcGuestBookPost runat=server></{0}:JcGuestBookPost>")]
    public class JcGuestBookPost : JcCmsControlBase
    {
        /// <summary>
        /// 头像的样式
        /// </summary>
        public enum HeadStyleOption
        {
            /// <summary>
            /// 下拉列表
            /// </summary>
            Select,
            /// <summary>
            /// 单选选项
            /// </summary>
            Radio
        }
        /// <summary>
        /// This is the number of avatar choices, loaded as 1.gif up to N.gif from skin/just/head/;
        /// a value of 0 or less gives an empty picker.
        /// </summary>
        private int iHeadNum = 10;                                            // 头像数量
        private HeadStyleOption headStyle = HeadStyleOption.Select;           // 头像样式
        private string sSingleInputCssClass = "";                             // 单行文本框样式名
        private string sMultiInputCssClass = "";                              // 多行文本框样式名
        private string sSubmitImage = "";                                     // 提交按钮图片地址
        /// <summary>
        /// This text is placed inside a JavaScript alert string delimited by single quotes.
        /// </summary>
        private string sSuccessMessage = "发表留言成功";                       // 成功发表留言后提示消息
        private string sSuccessRedirect = "";                                 // 成功发表留言后转向到地址
 

        public JcGuestBookPost()
        {
            TemplateName = "GuestBookPost";
        }

        /// <summary>
        /// 获取留言板html
        /// </summary>
        /// <returns>返回留言板html代码</returns>
        protected string GetGuestBookPostHtml()
        {
            string sGuestBookHtml;
            sGuestBookHtml = GetSingleHtml();
            // Wraps the rendered template in a form that posts to RootPath + 'GuestBook.aspx'.
            sGuestBookHtml = string.Format("<form method=\"post\" id=\"frmGuestBook\" action=\"{1}GuestBook.aspx\">{0}</form>", sGuestBookHtml, JcGlobalMessage.GetMessage().RootPath);
            return sGuestBookHtml;
        }

        /// <summary>
        /// 获取要输出的字符串
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            string sMessage = "";
            // The hidden 'Post' input written with the nickname tag marks a submission; its value
            // is the control ID, but only its presence is tested.
            if (Page.Request.Form["Post"] != null)
            {
                try
                {
                    // CheckPostTime limits how often a member can post; when it fails, the alert
                    // reports the remaining seconds from NextPostNeedTime.
                    if (DAL.Member.JcMemberRecord.GetLoginInfo().CheckPostTime())
                    {
                        DAL.GuestBook.JcGuestBookRecord record = new DAL.GuestBook.JcGuestBookRecord(0);
                        record.FillTable();
                        // Each text field falls back to a default when absent and is cut to a
                        // fixed length: 20 for the name, 50 for the home page and 11 for QQ. For
                        // example, a missing nickname is stored as '匿名'.
                        record["PosterName"] = JcString.LeftWithoutHtml(GetRequestFormStr("txtPosterName","匿名"),20);
                        record["Sex"] = GetRequestFormStr("sltSex","男");
                        record["HomeWeb"] = JcString.LeftWithoutHtml(GetRequestFormStr("txtHomeWeb","http://www.site.example"),50);
                        record["QQ"] = JcString.LeftWithoutHtml(GetRequestFormStr("txtQQ",""),11);
                        // Mail and content are HTML-encoded but not truncated here.
                        record["Mail"] = JcString.EncodeHtml(GetRequestFormStr("txtMail",""));
                        // A ticked checkbox submits 'true' and an unticked one submits nothing, so
                        // the fallback 'false' stores false.
                        record["IsHide"] = GetRequestFormStr("ckbIsHide","false").Equals("true");
                        record["Content"] = JcString.EncodeHtml(GetRequestFormStr("txtContent","无内容"));
                        record["Head"] = GetRequestFormInt("sltHead",1);
                        record["PosterIP"] = JcWeb.GetIP();
                        // MemberID is read from the login info even for guests; IsMember is what
                        // tells member posts apart.
                        record["IsMember"]=DAL.Member.JcMemberRecord.IsLogin() ? 1 : 0;
                        record["MemberID"]=DAL.Member.JcMemberRecord.GetLoginInfo().MemberID;
                        record["BookType"] = 0; // 留言类型 0：留言 1:问答下的提问 2：问答下评论
                        record["AddTime"] = DateTime.Now;
                        record.Insert();
                        // 发表留言成功，以js提示
                        sMessage = string.Format("<script type=\"text/javascript\">alert('{0}');window.location.href=window.location.href;</script>", sSuccessMessage, sSuccessRedirect);
                        // 更新时间
                        DAL.Member.JcMemberRecord.GetLoginInfo().ResetPostTime();
                    }
                    else
                    {
                        sMessage = string.Format("<script type=\"text/javascript\">alert('{0}');</script>", "您需要等待[" + DAL.Member.JcMemberRecord.GetLoginInfo().NextPostNeedTime.ToString() + "]秒后才能发表留言！");
                    }
                }
                catch (Exception e)
                {
                    // Any exception becomes a generic alert and a level-3 log entry, so the form
                    // still renders below the message.
                    sMessage = string.Format("<script type=\"text/javascript\">alert('{0}');</script>", "发表留言失败，请稍后重试。该错误操作已记录日志中。");
                    WriteLog("发表留言失败:" + e.Message,3);
                }
            }
            // The form is returned after the message whether or not a post was attempted.
            return sMessage + GetCacheHtml(new OnRenderHtml(GetGuestBookPostHtml));
        }

        protected override void InitTagList()
        {
            // Template HTML is set before base processing; the tags below are added to
            // htCommonTags after base.InitTagList has run.
            sTemplate = TemplateHtml;
            base.InitTagList();

            string sSingleClass = "";
            string sMultiClass = "";
            // Each class attribute carries a trailing space so it can sit directly before 'type='
            // or 'name='; an empty setting adds nothing.
            if (sSingleInputCssClass.Length > 0)
            {
                sSingleClass = "class=\"" + sSingleInputCssClass + "\" ";
            }
            if (sMultiInputCssClass.Length > 0)
            {
                sMultiClass = "class=\"" + sMultiInputCssClass + "\" ";
            }

            // The nickname tag also carries the hidden Post field that GetRenderHtml checks for,
            // so a template without this tag never triggers a save.
            htCommonTags.Add("妮称", "<input type=\"hidden\" name=\"Post\" value=\"" + this.ID + "\" /><input " + sSingleClass + "type=\"text\" name=\"txtPosterName\" id=\"txtPosterName\"{JustForm:Width}/>");
            htCommonTags.Add("性别", "<select name=\"sltSex\" id=\"sltSex\" {JustForm:Width}/><option value=\"男\">男</option><option value=\"女\">女</option></select>");
            htCommonTags.Add("个人主页", "<input " + sSingleClass + "type=\"text\" value=\"http://\" name=\"txtHomeWeb\" id=\"txtHomeWeb\"{JustForm:Width}/>");
            htCommonTags.Add("QQ", "<input " + sSingleClass + "type=\"text\" name=\"txtQQ\" id=\"txtQQ\"{JustForm:Width}/>");
            htCommonTags.Add("邮箱", "<input " + sSingleClass + "type=\"text\" name=\"txtMail\" id=\"txtMail\"{JustForm:Width}/>");
            htCommonTags.Add("留言保密", "<input type=\"checkbox\" name=\"ckbIsHide\" id=\"ckbIsHide\" value=\"true\" />");
            htCommonTags.Add("留言内容", "<textarea " + sMultiClass + "name=\"txtContent\" id=\"txtContent\" rows=\"8\"{JustForm:Width}></textarea>");
            StringBuilder sb = new StringBuilder();
            if (headStyle == HeadStyleOption.Select)
            {
                // The select's onchange points imgDisplayHead at
                // '<RootPath>skin/just/head/<n>.gif', the same image set used by the preview tag
                // below.
                sb.Append("<select name=\"sltHead\" id=\"sltHead\" \\{JustForm:Width\\} onchange=\"document.getElementById('imgDisplayHead').src = '" + JcGlobalMessage.GetMessage().RootPath + "skin/just/head/' + this.options[this.selectedIndex].value + '.gif';\" />");
                for (int i = 1; i <= iHeadNum; i++)
                {
                    sb.AppendFormat("<option value=\"{0}\">头像{0}</option>", i);
                }
                sb.Append("</select>");
            }
            else
            {
                sb.Append("<ul class=\"GuestBookHeadImg\">");
                // Radio style lists every avatar with its image and checks the first, which
                // matches the preview image 1.gif and the form fallback of 1.
                for (int i = 1; i <= iHeadNum; i++)
                {
                    sb.AppendFormat("<li><input type=\"radio\" name=\"sltHead\" value=\"{0}\" {2} /><img src=\"{1}{0}.gif\" alt=\"{0}\" /></li>", i, JcGlobalMessage.GetMessage().RootPath + "skin/just/head/", i == 1 ? "checked" : "");
                }
                sb.Append("</ul>");
            }
            htCommonTags.Add("头像选项", sb);
            htCommonTags.Add("头像显示区域", "<img id=\"imgDisplayHead\" alt=\"头像\" src=\"" + JcGlobalMessage.GetMessage().RootPath + "skin/just/head/1.gif\"/>");
            if (sSubmitImage.Length > 0)
            {
                // A {JustTag:网站路径} token in SubmitImage becomes RootPath. Both button forms call
                // CheckGuestBookPost() and submit only when it returns true.
                htCommonTags.Add("留言按钮", "<input type=\"image\" name=\"imageField\" src=\"" + sSubmitImage.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath) + "\" onclick=\"return CheckGuestBookPost();\" />");
            }
            else
            {
                htCommonTags.Add("留言按钮", "<input type=\"submit\" value=\"发表留言\" onclick=\"return CheckGuestBookPost();\" />");
            }


        }

        /// <summary>
        /// 设置头像个数
        /// </summary>
        [Description("设置头像个数"), Category("Appearance")]
        public int HeadNum
        {
            // These settings are write-only and take effect when InitTagList next builds the tags.
            set { iHeadNum = value; }
        }

        /// <summary>
        /// 设置头像样式
        /// </summary>
        [Category("Appearance"), Description("设置头像样式")]
        public HeadStyleOption HeadStyle
        {
            set { headStyle = value; }
        }

        /// <summary>
        /// 设置单行文本框样式名
        /// </summary>
        [Description("设置单行文本框样式名"), Category("Appearance")]
        public string SingleInputCssClass
        {
            set { sSingleInputCssClass = value; }
        }

        /// <summary>
        /// 设置多行文本框样式名
        /// </summary>
        [Description("设置多行文本框样式名"), Category("Appearance")]
        public string MultiInputCssClass
        {
            set { sMultiInputCssClass = value; }
        }

        /// <summary>
        /// 设置提交按钮图片地址
        /// </summary>
        [Category("Appearance"), Description("设置多行文本框样式名")]
        public string SubmitImage
        {
            set { sSubmitImage = value; }
        }

        /// <summary>
        /// 成功发表留言后提示消息
        /// </summary>
        [Category("Appearance"), Description("获取或设置成功发表留言后的消息提示")]
        public string SuccessMessage
        {
            get { return sSuccessMessage; }
            set { sSuccessMessage = value; }
        }

        /// <summary>
        /// 成功发表留言后转向到地址
        /// </summary>
        [Category("Appearance"), Description("获取或设置成功发表留言后转向地址,默认为不转向")]
        public string SuccessRedirect
        {
            get { return sSuccessRedirect; }
            set { sSuccessRedirect = value; }
        }
    }
}
