/*
 * Shows a member registration form and, on postback, creates the member account. GetRenderHtml
 * checks for the posted form field, runs RegisterMember, and emits a script that alerts the
 * outcome and on success redirects; the form itself is always appended, produced through
 * GetCacheHtml from GetCommentPostHtml. InitTagList fills the template's input and button tags,
 * and the hidden post field added by GetCommentPostHtml marks a submission.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;
using Just.Web;
using Just.DataBase;
using Just.Security;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.Cache;
namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 会员注册表单控件
    /// </summary>
    [ToolboxData("<{0}:JcCommentPost runat=server></{0}:JcCommentPost>")]
    public class JcRegisterPost : JcCmsControlBase
    {
        //需要初始化的变量
        string sSingleInputCssClass = "";
        /// <summary>
        /// Set-only; when left empty the inputs get no class attribute.
        /// </summary>
        [Category("Appearance"), Description("设置单行文本框样式名")]
        public string SingleInputCssClass { set { sSingleInputCssClass = value; } }

        string sMultiInputCssClass = "";
        [Category("Appearance"), Description("设置多行文本框样式名")]
        public string MultiInputCssClass { set { sMultiInputCssClass = value; } }

        /// <summary>
        /// An empty value renders an ordinary submit button; a set value renders an image input
        /// whose {JustTag:网站路径} is replaced by the site root.
        /// </summary>
        private string sSubmitImage = "";
        [Category("Appearance"), Description("设置提交按钮成为图片按钮,图片地址,如果不设置就是普通按扭")]
        public string SubmitImage{set{sSubmitImage = value;}}

        private string sSuccessMessage = "注册成功";
        /// <summary>
        /// 注册成功后的消息提示
        /// </summary>
        [Category("Appearance"), Description("获取或设置成功发表留言后的消息提示")]
        public string SuccessMessage { get { return sSuccessMessage; } set { sSuccessMessage = value; } }

        /// <summary>
        /// Read from the global message object when the control is constructed.
        /// </summary>
        private string sSuccessRedirect = JcGlobalMessage.GetMessage().RootPath + "Member/Default.aspx";
        /// <summary>
        /// 注册成功后转向地址,默认转向会员中心首页
        /// </summary>
        [Category("Appearance"), Description("获取或设置成功发表留言后转向地址,默认为不转向")]
        public string SuccessRedirect { get { return sSuccessRedirect; } set { sSuccessRedirect = value; } }

        public JcRegisterPost()
        {
            this.TemplateName = "RegisterPost";
        }

        public override string GetRenderHtml()
        {
            string sOutput = "";

            if (Page.Request.Form["Post"] != null)
            {
                string errMessage;
                // errMessage is filled on both paths, empty on success.
                if (RegisterMember(out errMessage))
                {
                    // Messages are escaped by JsStringEncode and get a trailing '!' before alert
                    // shows them; on success the script then navigates to sSuccessRedirect.
                    sOutput = "<script type=\"text/javascript\">alert('" + JsStringEncode(sSuccessMessage) + "!');window.location.href=' " + sSuccessRedirect + " ';</script>";
                }
                else
                {
                    sOutput = "<script type=\"text/javascript\">alert('" + JsStringEncode(errMessage) + "!');</script>";
                }
            }
            // The form is appended after the script whether or not a post happened, so a failed
            // registration shows the alert above a fresh form.
            return sOutput + GetCacheHtml(GetCommentPostHtml);
        }

        private static string JsStringEncode(string sValue)
        {
            if (sValue == null)
            {
                return "";
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder(sValue.Length);
            foreach (char c in sValue)
            {
                if (c < 0x20 || c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                {
                    sb.AppendFormat("\\u{0:x4}", (int)c);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        protected string GetCommentPostHtml()
        {
            string sHtml = GetSingleHtml();
            // Format argument {0} is never referenced; the form posts back to the current URL and
            // carries the hidden post=true field.
            sHtml = String.Format("<form method=\"post\" action=\"\" style=\"margin:0;\">" +
                            "<input type=\"hidden\" name=\"post\" value=\"true\">{1}</form>", JcGlobalMessage.GetMessage().RootPath, sHtml);
            return sHtml;


        }
        /// <summary>
        /// 注册会员
        /// </summary>
        /// <param name="sErrMessage">错误信息</param>
        /// <returns></returns>
        bool RegisterMember(out string sErrMessage)
        {
            try
            {
                sErrMessage = "";
                // The record is keyed by the submitted member ID; FillTable loads it, and EOF
                // means no such member exists yet.
                JcMemberRecord pMemberRecord = new JcMemberRecord(GetRequestFormStr("txtMemberID", ""));
                pMemberRecord.FillTable();
                if (pMemberRecord.EOF)
                {
                    //如果输入用户名不存在就会增加一条记录
                    pMemberRecord["MemberID"] = GetRequestFormStr("txtMemberID", ""); //用户名
                    // MemberPass and AdminPass receive the same MD5 value of the submitted
                    // password, and the security answer is stored hashed as well.
                    pMemberRecord["MemberPass"] = JcStringEncode.MD5(GetRequestFormStr("txtPassword", ""));   //会员密码
                    pMemberRecord["AdminPass"] = JcStringEncode.MD5(GetRequestFormStr("txtPassword", ""));   //会员密码
                    pMemberRecord["Mail"] = GetRequestFormStr("txtMail", "");   //会员邮箱
                    pMemberRecord["Question"] = GetRequestFormStr("txtPassQuestion", "");   //密码提示问题
                    pMemberRecord["Answer"] = JcStringEncode.MD5(GetRequestFormStr("txtPassAnswer", ""));  //密码提示问题答案   
                    pMemberRecord["RealName"] = GetRequestFormStr("txtRealName", "");   //真实姓名
                    // A non-numeric ckbSex makes Convert.ToInt32 throw; the catch turns that into
                    // a false return carrying the exception message.
                    pMemberRecord["Sex"] = Convert.ToInt32(GetRequestFormStr("ckbSex", "0"));  //性别
                    pMemberRecord["HomeWeb"] = GetRequestFormStr("txtHomeWeb", "");    //个人主页
                    pMemberRecord["QQ"] = GetRequestFormStr("txtQQ", "");  //QQ号码
                    pMemberRecord["MSN"] = GetRequestFormStr("txtMSN", ""); //MSN
                    pMemberRecord["Tel"] = GetRequestFormStr("txtTel", "");  //联系电话
                    pMemberRecord["Mobile"] = GetRequestFormStr("txMobile", "");  //手机号码
                    pMemberRecord["Address"] = GetRequestFormStr("txtAddress", ""); //通讯地址
                    pMemberRecord["Head"] = GetRequestFormStr("txtHead", "");   //头像     
                    pMemberRecord["HeadWidth"] = GetRequestFormStr("txtHeadWidth", "");   //头像     
                    pMemberRecord["HeadHeight"] = GetRequestFormStr("txtHeadHeight", "");   //头像  
                    pMemberRecord["Info"] = GetRequestFormStr("txtInfo", ""); //备注
                    pMemberRecord["MemberGroup"] = 38; //所属组别ID,普通会员为38
                    // New members start unlocked, with zero points and funds and one login, and
                    // the current time also serves as last login and unlock time.
                    pMemberRecord["Cent"] = 0;  //会员点数
                    pMemberRecord["JMoney"] = 0; //会员资金
                    pMemberRecord["Honor"] = ""; //会员头衔
                    pMemberRecord["isLocked"] = 0; //是否封锁
                    pMemberRecord["unLockTime"] = DateTime.Now;  //解除封锁时间
                    pMemberRecord["LoginTimes"] = 1;  //登录次数
                    pMemberRecord["RegIP"] = JcWeb.GetIP();  //注册IP
                    pMemberRecord["LastLoginIP"] = JcWeb.GetIP();  //最后登录IP
                    pMemberRecord["LastLoginTime"] = DateTime.Now;  //最后登录时间
                    pMemberRecord["RegTime"] = DateTime.Now;  //注册时间
                    // The counters on the global message object change only after Insert returns,
                    // so an insert that throws leaves them unchanged.
                    pMemberRecord.Insert();
                    JcGlobalMessage.GetMessage().SiteMemberSum++;
                    JcGlobalMessage.GetMessage().LastRegMember = GetRequestFormStr("txtMemberID", "");
                    //注册成功，保留用户登录信息
                    JcWeb.SetSession("MemberLoginInfo", new JcMemberLoginInfo(GetRequestFormStr("txtMemberID", "")));
                    return true;
                }
                else
                {
                    // An existing member ID returns false without touching the record.
                    sErrMessage = "会员注册失败，该用户名已经被注册";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, from loading, conversion or Insert, becomes a false return with
                // its message.
                sErrMessage = ex.Message;
                return false;
            }



        }

        protected override void InitTagList()
        {
            // The template is taken from TemplateHtml before base.InitTagList runs, and the tags
            // below are added after it.
            sTemplate = this.TemplateHtml;
            base.InitTagList();
            string sInputClass = "";
            string sTextareaClass = "";
            if (sSingleInputCssClass.Length > 0)
            {
                sInputClass = "class=\"" + this.sSingleInputCssClass + "\" ";
            }
            if (sMultiInputCssClass.Length > 0)
            {
                sTextareaClass = "class=\"" + this.sMultiInputCssClass + "\" ";
            }
            // The doubled braces leave a literal {JustForm:Width} in each input for later tag
            // parsing; with SingleInputCssClass set to ipt the first input starts <input
            // class="ipt" type="text".
            htCommonTags.Add("会员帐号", String.Format("<input {0}type=\"text\" name=\"txtMemberID\" id=\"txtMemberID\"{{JustForm:Width}}/>", sInputClass));
            htCommonTags.Add("会员密码", String.Format("<input {0}type=\"password\" name=\"txtPassword\" id=\"txtPassword\"{{JustForm:Width}}/>", sInputClass));
            htCommonTags.Add("确认密码", String.Format("<input {0}type=\"password\" name=\"txtCheckPassword\" id=\"txtCheckPassword\"{{JustForm:Width}}/>", sInputClass));
            htCommonTags.Add("会员邮箱", String.Format("<input {0}type=\"text\" name=\"txtMail\" id=\"txtMail\"{{JustForm:Width}}/>", sInputClass));

            if (sSubmitImage.Length > 0)
            {
                // The onclick returns the result of CheckRegisterMember(), so a false return
                // cancels the submission in the browser.
                htCommonTags.Add("注册按钮", "<input type=\"image\" name=\"imageField\" src=\""+sSubmitImage.Replace("{JustTag:网站路径}",JcGlobalMessage.GetMessage().RootPath )+"\" onclick=\"return CheckRegisterMember();\" />");
            }
            else
            {
                htCommonTags.Add("注册按钮", "<input type=\"submit\" value=\"立即注册\" onclick=\"return CheckRegisterMember();\" />");
            }
            
        }

    }
}
